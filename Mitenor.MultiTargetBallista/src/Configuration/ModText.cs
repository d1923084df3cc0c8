/*
 * Holds the localization tokens used in messages and hover text. TurretTargets.HoverLine passes
 * HoverInventory through Localization.instance.Localize along with the game's own tokens.
 */
namespace Mitenor.MultiTargetBallista.Configuration
{
    internal static class ModText
    {
        internal const string AlreadyHasInventory = "$mb_1";
        internal const string InventoryFull = "$mb_2";
        internal const string WardOwner = "$mb_3";
        internal const string HoverInventory = "$mb_4";
        internal const string RejectedItem = "$mb_5";
        internal const string CannotOpen = "$msg_cantopen";
        /// <summary>
        /// Ends in a space, so text can be appended to it without a separator.
        /// </summary>
        internal const string AddedPrefix = "$msg_added ";
    }
}
