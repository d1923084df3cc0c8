/*
 * Links a chest inventory to a ballista. ReadSlots flattens the chest grid into SlotItem values,
 * each carrying the category that ItemClassifier assigns. PullAmmo passes that list to
 * BallistaRules.PlanAmmoPull, removes the planned amounts from the chest and adds them to the ammo
 * count in the turret's ZDO.
 */
using System.Collections.Generic;
using Mitenor.MultiTargetBallista.Configuration;
using Mitenor.MultiTargetBallista.Rules;

namespace Mitenor.MultiTargetBallista.ValheimData
{
  internal static class ChestInventory
  {
    // Row-major, y as the outer loop: index = x + y * width.
    internal static List<SlotItem> ReadSlots(Container container, Turret turret)
    {
      List<SlotItem> result = new List<SlotItem>();
      Inventory inventory = container != null ? container.GetInventory() : null;
      if (inventory == null)
        return result;
      int width = inventory.GetWidth();
      int height = inventory.GetHeight();
      for (int y = 0; y < height; y++)
      {
        for (int x = 0; x < width; x++)
        {
          ItemDrop.ItemData data = inventory.GetItemAt(x, y);
          if (data == null)
          {
            // Empty cells keep their place, so list positions stay equal to the slot indexes that
            // PullAmmo turns back into x and y.
            result.Add(SlotItem.Empty);
            continue;
          }
          ItemCategory category = ItemClassifier.Categorize(turret, data);
          // Ammo is named by its drop prefab, matching the prefab name PullAmmo writes as the
          // turret ammo type; other items, and ammo without a drop prefab, use the shared name
          // token.
          string name = category == ItemCategory.Ammo && data.m_dropPrefab
            ? data.m_dropPrefab.name : data.m_shared.m_name;
          result.Add(new SlotItem(name, category, data.m_stack));
        }
      }
      return result;
    }
    internal static void PullAmmo(Turret turret, Container container, IReadOnlyList<SlotItem> slots)
    {
      // Top up only when the ballista is completely empty.
      if (turret.m_maxAmmo <= 0 || turret.GetAmmo() != 0)
        return;
      ZNetView chestView = container.GetComponent<ZNetView>();
      if (chestView == null || !chestView.IsValid())
        return;
      // Only the owner edits the chest ZDO, so claim the chest and pull on a later call.
      if (!chestView.IsOwner())
      {
        chestView.ClaimOwnership();
        return;
      }
      string loadedType = turret.GetAmmo() > 0 ? turret.GetAmmoType() : "";
      List<AmmoTake> takes = BallistaRules.PlanAmmoPull(slots, turret.GetAmmo(), turret.m_maxAmmo, loadedType, ModConfig.AmmoFromFirstSlotOnly);
      if (takes.Count == 0)
        return;
      Inventory inventory = container.GetInventory();
      int width = inventory.GetWidth();
      // A zero-width grid would make the slot division below throw, so the pull stops here.
      if (width <= 0)
        return;
      int moved = 0;
      // The first planned take decides the ammo type written to the turret.
      string ammoType = takes[0].PrefabName;
      for (int i = 0; i < takes.Count; i++)
      {
        // Example: with width 8, slot index 13 maps to x 5, y 1.
        ItemDrop.ItemData item = inventory.GetItemAt(takes[i].SlotIndex % width, takes[i].SlotIndex / width);
        if (item == null)
          continue;
        // Clamped to the current stack, so a stack smaller than planned gives only what it holds.
        int take = takes[i].Amount < item.m_stack ? takes[i].Amount : item.m_stack;
        if (take <= 0)
          continue;
        inventory.RemoveItem(item, take);
        moved += take;
      }
      if (moved <= 0)
        return;
      ZDO zdo = turret.GetComponent<ZNetView>().GetZDO();
      // Adds to the stored count rather than overwriting it.
      zdo.Set(ZDOVars.s_ammo, zdo.GetInt(ZDOVars.s_ammo, 0) + moved);
      zdo.Set(ZDOVars.s_ammoType, ammoType);
      if (turret.m_addAmmoEffect != null)
        turret.m_addAmmoEffect.Create(turret.transform.position, turret.transform.rotation);
    }
  }
}
