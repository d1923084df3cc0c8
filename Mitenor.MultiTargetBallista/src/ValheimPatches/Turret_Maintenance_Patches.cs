/*
 * Hooks turret destruction and target updates: a destroyed turret hands itself to
 * LinkedChestBreak, and before each target update TurretMaintenance decides whether the vanilla
 * search runs.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Turret), "OnDestroyed")]
  internal static class Turret_OnDestroyed_Patch
  {
    /// <summary>
    /// Runs after every turret destruction, whether the turret is linked to a chest or not.
    /// </summary>
    private static void Postfix(Turret __instance)
    {
      LinkedChestBreak.BreakWithTurret(__instance);
    }
  }
  [HarmonyPatch(typeof(Turret), "UpdateTarget")]
  internal static class Turret_UpdateTarget_Patch
  {
    private static bool Prefix(Turret __instance)
    {
      // Returning false skips the vanilla target search for this update.
      return TurretMaintenance.AllowVanillaTargetSearch(__instance);
    }
  }
}
