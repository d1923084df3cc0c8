/*
 * For linked ballistas, replaces the whole hover text with TurretTargets.HoverLine when that is
 * non-null; unlinked ballistas keep the game's text.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Turret), nameof(Turret.GetHoverText))]
  internal static class Turret_GetHoverText_Patch
  {
    private static void Postfix(Turret __instance, ref string __result)
    {
      if (!HiddenChestLink.HasLink(__instance))
        return;
      string line = TurretTargets.HoverLine(__instance);
      if (line != null)
        __result = line;
    }
  }
}
