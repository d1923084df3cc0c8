/*
 * Applies the admission rule to both CanAddItem overloads, by item data and by prefab, so
 * disallowed items report false for a hidden ballista chest.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Inventory), nameof(Inventory.CanAddItem), new System.Type[] { typeof(ItemDrop.ItemData), typeof(int) })]
  internal static class Inventory_CanAddItem_Item_Patch
  {
    private static bool Prefix(Inventory __instance, ItemDrop.ItemData item, ref bool __result)
    {
      return InventoryAdmission.Apply(InventoryAdmission.Evaluate(__instance, item), ref __result);
    }
  }
  [HarmonyPatch(typeof(Inventory), nameof(Inventory.CanAddItem), new System.Type[] { typeof(UnityEngine.GameObject), typeof(int) })]
  internal static class Inventory_CanAddItem_Prefab_Patch
  {
    private static bool Prefix(Inventory __instance, UnityEngine.GameObject prefab, ref bool __result)
    {
      // A missing prefab, or one without an ItemDrop, falls back to the game's own check.
      if (!prefab)
        return true;
      ItemDrop drop = prefab.GetComponent<ItemDrop>();
      if (drop == null)
        return true;
      ItemDrop.ItemData data = drop.m_itemData;
      // When the drop prefab is unset, this writes the prefab into the prefab's own ItemData so
      // that the evaluated item carries it.
      if (data != null && data.m_dropPrefab == null)
        data.m_dropPrefab = prefab;
      return InventoryAdmission.Apply(InventoryAdmission.Evaluate(__instance, data), ref __result);
    }
  }
}
