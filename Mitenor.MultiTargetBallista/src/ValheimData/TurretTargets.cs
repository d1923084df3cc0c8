/*
 * Stores a turret's target list in its ZDO as the game's targets count, indexed "target" entries
 * and the HasTrophies flag, then has the turret re-read them through reflection. It also lists the
 * item names the turret's config maps as targets, and builds the hover line showing ammo, targets
 * and the inventory key.
 */
using System;
using System.Collections.Generic;
using Mitenor.MultiTargetBallista.Configuration;

namespace Mitenor.MultiTargetBallista.ValheimData
{
    internal static class TurretTargets
    {
        /// <summary>
        /// Sets the count to zero and the flag to false, reloads the targets, and tells every
        /// client to drop the current target. It does nothing for a missing turret or an invalid
        /// view.
        /// </summary>
        internal static void Clear(Turret turret)
        {
            ZNetView view = turret != null ? turret.GetComponent<ZNetView>() : null;
            if (view == null || !view.IsValid()) return;
            view.GetZDO().Set(ZDOVars.s_targets, 0);
            view.GetZDO().Set(ZdoKeys.HasTrophies, false);
            if (ValheimMembers.ReadTargets != null) ValheimMembers.ReadTargets.Invoke(turret, null);
            view.InvokeRPC(ZNetView.Everybody, "RPC_SetTarget", new object[] { ZDOID.None });
        }

        internal static void Write(Turret turret, IReadOnlyList<string> names, bool hasTrophies)
        {
            ZNetView view = turret.GetComponent<ZNetView>();
            if (view == null || !view.IsValid()) return;

            ZDO zdo = view.GetZDO();
            // Only the count limits how many names apply. Entries left over from a longer list are
            // not erased.
            zdo.Set(ZDOVars.s_targets, names.Count);
            zdo.Set(ZdoKeys.HasTrophies, hasTrophies);
            for (int i = 0; i < names.Count; i++) zdo.Set("target" + i, names[i]);
            // Calls the reflected target reader, so the new ZDO values take effect on this
            // instance.
            if (ValheimMembers.ReadTargets != null) ValheimMembers.ReadTargets.Invoke(turret, null);
        }

        /// <summary>
        /// Collects the shared m_name of each configured target item. Entries without a prefab,
        /// item data or name are skipped.
        /// </summary>
        internal static HashSet<string> MappedNames(Turret turret)
        {
            var mapped = new HashSet<string>(StringComparer.Ordinal);
            if (turret.m_configTargets == null) return mapped;
            for (int i = 0; i < turret.m_configTargets.Count; i++)
            {
                ItemDrop.ItemData itemData;
                ItemDrop prefab = turret.m_configTargets[i].m_item;
                if (prefab != null && (itemData = prefab.m_itemData) != null
                                   && itemData.m_shared != null && itemData.m_shared.m_name != null)
                    mapped.Add(itemData.m_shared.m_name);
            }
            return mapped;
        }

        internal static string HoverLine(Turret turret)
        {
            ZNetView view = turret.GetComponent<ZNetView>();
            if (view == null || !view.IsValid()) return null;
            // Shows loaded and maximum ammo, for example "name (3 / 20)", or the no-ammo token
            // when the turret has none.
            string line = turret.HasAmmo()
                ? turret.m_name + " (" + turret.GetAmmo() + " / " + turret.m_maxAmmo + ")"
                : turret.m_name + " ($piece_turret_noammo)";
            // Without the trophy flag, the line always says the turret targets everything,
            // whatever targets text it holds.
            if (!view.GetZDO().GetBool(ZdoKeys.HasTrophies, false))
                return Localization.instance.Localize(
                    line + " $piece_turret_target $piece_turret_target_everything\n"
                    + "[<color=yellow><b>$KEY_Use</b></color>] " + ModText.HoverInventory);

            // Otherwise appends the turret's own targets text, read by reflection, when that text
            // is not empty.
            string targets = ValheimMembers.TargetsText != null
                ? ValheimMembers.TargetsText.GetValue(turret) as string : null;
            if (!string.IsNullOrEmpty(targets))
                line += " $piece_turret_target " + targets;
            return Localization.instance.Localize(line + "\n[<color=yellow><b>$KEY_Use</b></color>] " + ModText.HoverInventory);
        }
    }
}
