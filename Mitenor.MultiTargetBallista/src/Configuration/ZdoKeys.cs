/*
 * Names the custom ZDO fields that link a turret to its chest and carry break and target state.
 * Writers and readers share these keys, so changing one means it no longer finds values stored
 * under the old name.
 */
namespace Mitenor.MultiTargetBallista.Configuration
{
    internal static class ZdoKeys
    {
        internal const string Link = "mb_link";
        internal const string Chest = "mb_chest";
        internal const string Turret = "mb_turret";
        internal const string Hidden = "mb_hidden";
        internal const string Break = "mb_break";
        internal const string BreakPosition = "mb_breakPos";
        internal const string HasTrophies = "mb_hasTrophies";
    }
}
