/*
 * Prefix on Inventory.AddItem(ItemData): when InventoryAdmission rejects an item for a hidden
 * ballista chest, AddItem returns false without running.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Inventory), nameof(Inventory.AddItem), new System.Type[] { typeof(ItemDrop.ItemData) })]
  internal static class Inventory_AddItem_Patch
  {
    private static bool Prefix(Inventory __instance, ItemDrop.ItemData item, ref bool __result)
    {
      return InventoryAdmission.Apply(InventoryAdmission.Evaluate(__instance, item), ref __result);
    }
  }
}
