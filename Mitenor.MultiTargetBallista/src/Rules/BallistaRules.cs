/*
 * Holds the decision logic for a linked chest, with no game objects involved. It parses the config
 * csv lists, matches chest piece names, and gates item categories and ward ownership. It also
 * derives a turret's trophy targets from slot snapshots and plans how much ammo to pull. Callers
 * turn a chest into a SupportItem-free list of SlotItem values and pass it in, so every rule here
 * works only on plain strings, sets and counts.
 */
using System;
using System.Collections.Generic;

namespace Mitenor.MultiTargetBallista.Rules
{
    internal static class BallistaRules
    {
        /// <summary>
        /// Trims whitespace, a trailing "(Clone)" and surrounding quotes, so "
        /// piece_chest_wood(Clone) " becomes "piece_chest_wood". The suffix check is
        /// case-sensitive. piece_chest_iron is mapped to piece_chest in any letter case, so that
        /// config value and a runtime piece_chest name normalize to the same string.
        /// </summary>
        internal static string NormalizePieceName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return "";
            name = name.Trim();
            if (name.EndsWith("(Clone)", StringComparison.Ordinal))
                name = name.Substring(0, name.Length - "(Clone)".Length);
            name = name.Trim().Trim('"');
            if (name.Equals("piece_chest_iron", StringComparison.OrdinalIgnoreCase))
                return "piece_chest";
            return name;
        }

        /// <summary>
        /// Splits on commas and normalizes each part into a case-insensitive set, dropping empty
        /// parts. For example, "\"ammo, Trophies,,\"" yields {ammo, Trophies}. Outer quotes are
        /// trimmed once from the whole string before splitting. Null or blank input gives an empty
        /// set, which later allows nothing.
        /// </summary>
        internal static HashSet<string> ParseList(string csv)
        {
            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(csv)) return set;
            csv = csv.Trim().Trim('"');
            string[] parts = csv.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string value = NormalizePieceName(parts[i]);
                if (value.Length > 0) set.Add(value);
            }
            return set;
        }

        /// <summary>
        /// Normalizes the runtime name before the lookup, so an instance named with "(Clone)"
        /// matches its config entry. A null set allows no chest.
        /// </summary>
        internal static bool IsEnabledChest(string pieceName, ISet<string> enabledChests)
        {
            if (enabledChests == null) return false;
            return enabledChests.Contains(NormalizePieceName(pieceName));
        }

        /// <summary>
        /// Maps each category to its fixed config word. Other is never allowed, and a null set
        /// allows nothing.
        /// </summary>
        internal static bool CategoryAllowed(ItemCategory category, ISet<string> contents)
        {
            if (contents == null) return false;
            switch (category)
            {
                case ItemCategory.Ammo: return contents.Contains("ammo");
                case ItemCategory.Trophy: return contents.Contains("trophies");
                case ItemCategory.BossTrophy: return contents.Contains("boss_trophies");
                default: return false;
            }
        }

        /// <summary>
        /// Allows attaching when no ward covers the point, or when every covering ward belongs to
        /// this player. A single foreign owner id in the list denies it.
        /// </summary>
        internal static bool PlayerMayAttach(IReadOnlyCollection<long> coveringWardOwnerIds, long playerId)
        {
            if (coveringWardOwnerIds == null || coveringWardOwnerIds.Count == 0) return true;
            foreach (long owner in coveringWardOwnerIds)
            {
                if (owner != playerId) return false;
            }
            return true;
        }

        /// <summary>
        /// Skips stacks of zero or less, so a chest holding only ammo, or nothing at all, leaves
        /// the turret aiming at everything. A null list counts the same as an empty one.
        /// </summary>
        internal static bool TargetsEverything(IReadOnlyList<SlotItem> slots)
        {
            if (slots == null) return true;
            for (int i = 0; i < slots.Count; i++)
            {
                SlotItem slot = slots[i];
                if (slot.Stack <= 0) continue;
                if (slot.Category == ItemCategory.Trophy || slot.Category == ItemCategory.BossTrophy)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Collects distinct trophy prefab names in slot order, keeping only those found in the
        /// mapped set by ordinal comparison. Two slots holding the same trophy give one entry. A
        /// null list or null set gives an empty result.
        /// </summary>
        internal static List<string> TrophyTargetNames(IReadOnlyList<SlotItem> slots,
                                                       ISet<string> mappedTrophyNames)
        {
            var names = new List<string>();
            if (slots == null || mappedTrophyNames == null) return names;
            var seen = new HashSet<string>(StringComparer.Ordinal);
            for (int i = 0; i < slots.Count; i++)
            {
                SlotItem slot = slots[i];
                if (slot.Stack <= 0) continue;
                if (slot.Category != ItemCategory.Trophy && slot.Category != ItemCategory.BossTrophy)
                    continue;
                if (!mappedTrophyNames.Contains(slot.PrefabName)) continue;
                if (!seen.Add(slot.PrefabName)) continue;
                names.Add(slot.PrefabName);
            }
            return names;
        }

        /// <summary>
        /// Plans withdrawals that top up the magazine with a single ammo kind. With rounds already
        /// loaded, only the loaded prefab may be added. With an empty magazine, the first non-empty
        /// ammo slot within the limit sets the kind. Trace with max 20, count 5 and slots [wood 4,
        /// stone 10, wood 30]: need is 15. Slot 0 gives 4, leaving 11. Slot 1 is skipped. Slot 2
        /// gives 11, so the plan is (0,4) and (2,11).
        /// </summary>
        internal static List<AmmoTake> PlanAmmoPull(IReadOnlyList<SlotItem> slots, int magazineCount,
                                                    int magazineMax, string loadedPrefab,
                                                    bool firstSlotOnly)
        {
            var takes = new List<AmmoTake>();
            // Returns no takes when the magazine is full, the max is not positive, the count is
            // negative, or there are no slots.
            if (slots == null || slots.Count == 0 || magazineMax <= 0 || magazineCount < 0
                || magazineCount >= magazineMax) return takes;

            // With firstSlotOnly, both the kind search and the withdrawals look only at slot 0.
            int limit = firstSlotOnly ? 1 : slots.Count;
            if (limit > slots.Count) limit = slots.Count;

            string kind = null;
            if (magazineCount > 0)
            {
                // If the magazine is loaded but its prefab is unknown, no kind can be matched, so
                // nothing is taken.
                if (string.IsNullOrEmpty(loadedPrefab)) return takes;
                kind = loadedPrefab;
            }
            else
            {
                for (int i = 0; i < limit; i++)
                {
                    SlotItem slot = slots[i];
                    if (slot.Stack <= 0 || slot.Category != ItemCategory.Ammo
                        || slot.PrefabName.Length == 0) continue;
                    kind = slot.PrefabName;
                    break;
                }
                if (kind == null) return takes;
            }

            int need = magazineMax - magazineCount;
            // Each take is capped at the remaining need, so the total never exceeds magazineMax
            // minus magazineCount. The loop stops once need reaches zero.
            for (int i = 0; i < limit && need > 0; i++)
            {
                SlotItem slot = slots[i];
                if (slot.Stack <= 0 || slot.Category != ItemCategory.Ammo) continue;
                if (!string.Equals(slot.PrefabName, kind, StringComparison.Ordinal)) continue;
                int take = slot.Stack < need ? slot.Stack : need;
                takes.Add(new AmmoTake(i, kind, take));
                need -= take;
            }
            return takes;
        }

        /// <summary>
        /// Returns how many rounds from a stack fit. For max 20, count 18 and stack 5, that is 2. A
        /// rejected type, an empty stack or a full magazine gives 0.
        /// </summary>
        internal static int MagazineLoadAmount(int magazineCount, int magazineMax, int stack,
                                               bool acceptedType)
        {
            if (!acceptedType || stack <= 0 || magazineMax <= 0 || magazineCount < 0
                || magazineCount >= magazineMax) return 0;
            int count = magazineMax - magazineCount;
            return stack < count ? stack : count;
        }
    }
}
