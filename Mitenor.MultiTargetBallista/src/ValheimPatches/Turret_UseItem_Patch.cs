/*
 * On a linked ballista, using ammo, a trophy or a boss trophy returns true without running the
 * game's UseItem, so nothing is loaded directly. Other items behave as normal.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;
using Mitenor.MultiTargetBallista.Rules;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Turret), "UseItem")]
  internal static class Turret_UseItem_Patch
  {
    private static bool Prefix(Turret __instance, ItemDrop.ItemData item, ref bool __result)
    {
      if (!HiddenChestLink.HasLink(__instance) || item == null)
        return true;
      ItemCategory category = ItemClassifier.Categorize(__instance, item);
      if (category != ItemCategory.Ammo && category != ItemCategory.Trophy && category != ItemCategory.BossTrophy)
        return true;
      __result = true;
      return false;
    }
  }
}
