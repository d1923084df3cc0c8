/*
 * After a ballista wakes, restores its chest pairing through HiddenChestLink.TrackLoadedTurret.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Turret), "Awake")]
  internal static class Turret_Awake_Patch
  {
    private static void Postfix(Turret __instance)
    {
      HiddenChestLink.TrackLoadedTurret(__instance);
    }
  }
}
