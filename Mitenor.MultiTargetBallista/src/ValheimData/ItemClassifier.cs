/*
 * Turns a game item into an ItemCategory for a given turret and checks that category against the
 * Inventory_contents setting. Ammo the turret accepts takes priority. After that, only items of
 * the Trophy type count as trophies, and BossTrophyCatalog splits them into boss and ordinary
 * trophies.
 */
using Mitenor.MultiTargetBallista.Configuration;
using Mitenor.MultiTargetBallista.Rules;

namespace Mitenor.MultiTargetBallista.ValheimData
{
    internal static class ItemClassifier
    {
        /// <summary>
        /// An item without a drop prefab gets an empty name, which never matches allowed ammo, so
        /// it can only be a trophy or Other.
        /// </summary>
        internal static ItemCategory Categorize(Turret turret, ItemDrop.ItemData item)
        {
            if (item == null || item.m_shared == null) return ItemCategory.Other;
            string prefab = item.m_dropPrefab ? item.m_dropPrefab.name : "";

            // Ammo the turret accepts wins over the item's own type.
            if (IsBallistaAmmo(turret, prefab))
                return ItemCategory.Ammo;

            if (item.m_shared.m_itemType != ItemDrop.ItemData.ItemType.Trophy)
                return ItemCategory.Other;

            // Remember runs before each lookup. The catalog is checked against both the prefab
            // name and the shared m_name.
            BossTrophyCatalog.Remember();
            if (BossTrophyCatalog.Contains(prefab) || BossTrophyCatalog.Contains(item.m_shared.m_name))
                return ItemCategory.BossTrophy;
            return ItemCategory.Trophy;
        }

        /// <summary>
        /// Re-parses the csv setting on every call, so the current ModConfig.InventoryContents
        /// value is always the one applied.
        /// </summary>
        internal static bool IsAllowed(Turret turret, ItemDrop.ItemData item) =>
            BallistaRules.CategoryAllowed(Categorize(turret, item),
                                          BallistaRules.ParseList(ModConfig.InventoryContents));

        private static bool IsBallistaAmmo(Turret turret, string prefabName)
        {
            if (turret == null || turret.m_allowedAmmo == null || prefabName.Length == 0) return false;
            for (int i = 0; i < turret.m_allowedAmmo.Count; i++)
            {
                ItemDrop ammo = turret.m_allowedAmmo[i].m_ammo;
                if (ammo != null && ammo.name == prefabName) return true;
            }
            return false;
        }
    }
}
