/*
 * Guards both MoveItemToThis overloads with the admission rule. The overload with amount and
 * coordinates returns false when blocked. The two-argument overload takes no result parameter
 * here, so a blocked move just skips the original.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Inventory), nameof(Inventory.MoveItemToThis), new System.Type[] { typeof(Inventory), typeof(ItemDrop.ItemData), typeof(int), typeof(int), typeof(int) })]
  internal static class Inventory_MoveItemAmount_Patch
  {
    private static bool Prefix(Inventory __instance, ItemDrop.ItemData item, ref bool __result)
    {
      return InventoryAdmission.Apply(InventoryAdmission.Evaluate(__instance, item), ref __result);
    }
  }
  [HarmonyPatch(typeof(Inventory), nameof(Inventory.MoveItemToThis), new System.Type[] { typeof(Inventory), typeof(ItemDrop.ItemData) })]
  internal static class Inventory_MoveItem_Patch
  {
    private static bool Prefix(Inventory __instance, ItemDrop.ItemData item)
    {
      return InventoryAdmission.Evaluate(__instance, item).RunOriginal;
    }
  }
}
