/*
 * Lists the item classes the rules tell apart. Other is never allowed by any config word.
 */
namespace Mitenor.MultiTargetBallista.Rules
{
    internal enum ItemCategory
    {
        Ammo,
        Trophy,
        BossTrophy,
        Other
    }
}
