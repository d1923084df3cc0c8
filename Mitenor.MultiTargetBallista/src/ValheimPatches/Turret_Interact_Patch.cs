/*
 * On a linked ballista, interacting opens the linked chest instead of running the game's handler.
 * Hold presses and a missing chest report false; unlinked ballistas use the game's handler
 * unchanged.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Turret), nameof(Turret.Interact))]
  internal static class Turret_Interact_Patch
  {
    private static bool Prefix(Turret __instance, Humanoid character, bool hold, ref bool __result)
    {
      if (!HiddenChestLink.HasLink(__instance))
        return true;
      if (hold)
      {
        __result = false;
        return false;
      }
      Container chest = HiddenChestLink.FindChest(__instance);
      if (chest == null)
      {
        __result = false;
        return false;
      }
      __result = chest.Interact(character, false, false);
      return false;
    }
  }
}
