/*
 * Runs per turret instead of, or before, the game's target search, but only when the turret has a
 * linked chest. It refreshes the turret's targets from the chest at most every half second per
 * instance and pulls ammo when the magazine is empty. It also suppresses the vanilla search while
 * trophies are set and no characters are in the target list.
 */
using System.Collections.Generic;
using Mitenor.MultiTargetBallista.Configuration;
using Mitenor.MultiTargetBallista.Rules;
using UnityEngine;

namespace Mitenor.MultiTargetBallista.ValheimData
{
    internal static class TurretMaintenance
    {
        private const float SyncIntervalSeconds = 0.5f;

        /// <summary>
        /// Maps each Unity instance id to the next Time.time at which that turret may resync.
        /// </summary>
        private static readonly Dictionary<int, float> NextSync = new Dictionary<int, float>();

        // Returns false to skip the vanilla target search.
        internal static bool AllowVanillaTargetSearch(Turret turret)
        {
            if (!HiddenChestLink.HasLink(turret)) return true;

            ZNetView view = turret.GetComponent<ZNetView>();
            if (view == null || !view.IsValid()) return true;

            // A missing entry syncs at once. For example, a call at time 10.2 stores 10.7 and
            // skips syncing until then.
            if (!NextSync.TryGetValue(turret.GetInstanceID(), out float due) || Time.time >= due)
            {
                NextSync[turret.GetInstanceID()] = Time.time + SyncIntervalSeconds;
                SyncTargets(turret);
            }
            // Pulls ammo only at zero, so this path never tops up a partly loaded magazine.
            if (turret.GetAmmo() == 0) PullFromChest(turret);

            bool hasTrophies = view.GetZDO().GetBool(ZdoKeys.HasTrophies, false);
            var aimed = ValheimMembers.TargetCharacters != null
                ? ValheimMembers.TargetCharacters.GetValue(turret) as List<Character> : null;
            // Lets the vanilla search run when the turret has no trophies, or when its reflected
            // target-character list is not empty.
            if (!hasTrophies || (aimed != null && aimed.Count > 0)) return true;

            // Otherwise clears the current target on every client and skips the search, so a
            // trophy-limited turret with no characters listed stays idle.
            if (ValheimMembers.HaveTarget != null && (bool)ValheimMembers.HaveTarget.GetValue(turret))
                view.InvokeRPC(ZNetView.Everybody, "RPC_SetTarget",
                               new object[] { ZDOID.None });
            return false;
        }

        /// <summary>
        /// Reads the chest, notes whether any trophy stack is present, and writes the mapped trophy
        /// names. A chest with only ammo writes zero names and turns the flag off.
        /// </summary>
        private static void SyncTargets(Turret turret)
        {
            Container chest = HiddenChestLink.FindChest(turret);
            if (chest == null) return;

            List<SlotItem> slots = ChestInventory.ReadSlots(chest, turret);
            bool hasTrophies = !BallistaRules.TargetsEverything(slots);
            List<string> names = BallistaRules.TrophyTargetNames(slots,
                                                                 TurretTargets.MappedNames(turret));
            TurretTargets.Write(turret, names, hasTrophies);
        }

        private static void PullFromChest(Turret turret)
        {
            Container chest = HiddenChestLink.FindChest(turret);
            if (chest == null) return;
            List<SlotItem> slots = ChestInventory.ReadSlots(chest, turret);
            ChestInventory.PullAmmo(turret, chest, slots);
        }
    }
}
