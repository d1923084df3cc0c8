/*
 * Checks how the ballista picks targets from the trophies in its chest and pulls ammo from it,
 * each step after one update past the sync, along with the BallistaRules functions that plan both.
 * In the pure tests, SlotItem lists stand for the chest's slots, and a slot's list index is the
 * SlotIndex that an AmmoTake reports. The first-slot test loads another config and must load
 * Host's back, since all tests share ModConfig.
 */
using System.Collections.Generic;
using System.IO;
using BepInEx.Configuration;
using Mitenor.MultiTargetBallista.Configuration;
using Mitenor.MultiTargetBallista.Rules;
using UnityEngine;
using Xunit;

namespace Mitenor.MultiTargetBallista.Tests
{
    public class TargetingTests
    {
        [Fact]
        public void BallistaAimsAtWhatTheTrophiesInItsChestName()
        {
            Turret turret = Host.LinkedBallista(out Container chest, out Player player);
            // The boar stands nearer, at 10 units, so picking the deer at 20 shows that the trophy
            // decides the target, not the distance.
            Character deer = Host.Spawn<Character>("Deer", turret.transform.position + new Vector3(0f, 0f, 20f));
            Character boar = Host.Spawn<Character>("Boar", turret.transform.position + new Vector3(0f, 0f, 10f));
            Host.Put(player, chest, "TrophyDeer", 1, 3, 1);
            Host.Update(turret);
            Assert.Same(deer, turret.m_target);

            // With the trophy gone the chest holds nothing that names a target, so the ballista
            // falls back to the nearest creature, the boar.
            chest.GetInventory().RemoveItem(chest.GetInventory().GetItemAt(3, 1), 1);
            Host.Scene.Destroy(deer.gameObject);
            Host.Update(turret);
            Assert.Same(boar, turret.m_target);

            // The boss trophy names a target that is not present here, so the boar is no longer
            // taken and no target is found over two updates.
            Host.Put(player, chest, "TrophyEikthyr", 1, 0, 0);
            Host.Update(turret);
            Assert.Null(turret.m_target);
            Host.Update(turret);
            Assert.Null(turret.m_target);
        }

        [Fact]
        public void EmptyBallistaReloadsOneKindOfAmmoFromItsChest()
        {
            Turret turret = Host.LinkedBallista(out Container chest, out Player player);
            // Trace with a magazine of 40: the empty magazine takes all 30 from the first
            // TurretBolt stack, skips the wood bolts as another kind, then takes 10 from the later
            // TurretBolt stack, leaving 15 there.
            Host.Put(player, chest, "TurretBolt", 30, 0, 0);
            Host.Put(player, chest, "TurretBoltWood", 10, 1, 0);
            Host.Put(player, chest, "TurretBolt", 25, 2, 1);
            Host.Update(turret);
            Assert.Equal((40, "TurretBolt"), (turret.GetAmmo(), turret.GetAmmoType()));
            Assert.Null(chest.GetInventory().GetItemAt(0, 0));
            Assert.Equal(10, chest.GetInventory().GetItemAt(1, 0).m_stack);
            Assert.Equal(15, chest.GetInventory().GetItemAt(2, 1).m_stack);
        }

        [Fact]
        public void FromTheFirstSlotOnlyAPartFilledMagazineIsNotToppedUp()
        {
            string settings = Path.GetTempFileName();
            // The setting is appended to a copy of Host's config, so the enabled chests stay the
            // same.
            File.WriteAllText(settings, File.ReadAllText(Host.ConfigFile) + "Ammo_from_first_slot_only = true\n");
            ModConfig.Load(new ConfigFile(settings));
            try
            {
                Turret turret = Host.LinkedBallista(out Container chest, out Player player);
                Host.Put(player, chest, "TurretBoltWood", 30, 0, 0);
                Host.Put(player, chest, "TurretBoltWood", 25, 1, 0);
                // Only slot 0 is read: its 30 load and slot 1's 25 stay. When 5 more go into the
                // now empty slot 0, a magazine already at 30 is not topped up, and the 5 stay.
                Host.Update(turret);
                Assert.Equal((30, "TurretBoltWood"), (turret.GetAmmo(), turret.GetAmmoType()));
                Host.Put(player, chest, "TurretBoltWood", 5, 0, 0);
                Host.Update(turret);
                Assert.Equal(30, turret.GetAmmo());
                Assert.Equal(5, chest.GetInventory().GetItemAt(0, 0).m_stack);
                Assert.Equal(25, chest.GetInventory().GetItemAt(1, 0).m_stack);
            }
            finally
            {
                ModConfig.Load(new ConfigFile(Host.ConfigFile));
                File.Delete(settings);
            }
        }

        [Fact]
        public void AmmoPullsArePlannedForOneKindWithinTheLimit()
        {
            var slots = new List<SlotItem>
            {
                SlotItem.Empty, new SlotItem("$item_trophy_deer", ItemCategory.Trophy, 1), new SlotItem("TurretBoltWood", ItemCategory.Ammo, 30),
                new SlotItem("TurretBolt", ItemCategory.Ammo, 20), new SlotItem("TurretBoltWood", ItemCategory.Ammo, 25)
            };
            // From empty, the first ammo kind found, TurretBoltWood, gives 30 from slot 2 and then
            // 10 from slot 4 to reach 40, skipping TurretBolt in slot 3. At 35 of TurretBolt, 5
            // come from slot 3. A part-filled magazine with no type, or a full one, gets nothing.
            // First-slot-only gives nothing while slot 0 is empty, and takes 40 of the 50 bolts
            // once they are there.
            Assert.Equal(new[] { (2, "TurretBoltWood", 30), (4, "TurretBoltWood", 10) }, Takes(BallistaRules.PlanAmmoPull(slots, 0, 40, "", false)));
            Assert.Equal(new[] { (3, "TurretBolt", 5) }, Takes(BallistaRules.PlanAmmoPull(slots, 35, 40, "TurretBolt", false)));
            Assert.Empty(BallistaRules.PlanAmmoPull(slots, 10, 40, "", false));
            Assert.Empty(BallistaRules.PlanAmmoPull(slots, 40, 40, "TurretBolt", false));
            Assert.Empty(BallistaRules.PlanAmmoPull(slots, 0, 40, "", true));
            slots[0] = new SlotItem("TurretBolt", ItemCategory.Ammo, 50);
            Assert.Equal(new[] { (0, "TurretBolt", 40) }, Takes(BallistaRules.PlanAmmoPull(slots, 0, 40, "", true)));
        }

        [Fact]
        public void TrophiesNameTheTargetsOrLeaveEverything()
        {
            var mapped = new HashSet<string> { "$item_trophy_deer", "$item_trophy_boar", "$item_trophy_eikthyr" };
            var slots = new List<SlotItem>
            {
                new SlotItem("$item_trophy_boar", ItemCategory.Trophy, 0), new SlotItem("TurretBolt", ItemCategory.Ammo, 10),
                new SlotItem("$item_trophy_deer", ItemCategory.Trophy, 1), new SlotItem("$item_trophy_neck", ItemCategory.Trophy, 1),
                new SlotItem("$item_trophy_eikthyr", ItemCategory.BossTrophy, 1), new SlotItem("$item_trophy_deer", ItemCategory.Trophy, 2),
                new SlotItem("$item_trophy_boar", ItemCategory.Other, 1)
            };
            // Named are the mapped trophies with a count above zero, in slot order, each once. The
            // boar at count 0 and the boar with the Other category are left out, the neck trophy
            // is unmapped, and the second deer repeats the first.
            Assert.Equal(new[] { "$item_trophy_deer", "$item_trophy_eikthyr" }, BallistaRules.TrophyTargetNames(slots, mapped));
            // Everything is targeted when no trophy with a count is present, including for a null
            // list. The deer, or a boss trophy alone, ends that.
            Assert.False(BallistaRules.TargetsEverything(slots));
            Assert.True(BallistaRules.TargetsEverything(slots.GetRange(0, 2)));
            Assert.False(BallistaRules.TargetsEverything(slots.GetRange(4, 1)));
            Assert.True(BallistaRules.TargetsEverything(null));
        }

        /// <summary>
        /// Turns the takes into tuples so that xUnit compares them by value.
        /// </summary>
        private static (int, string, int)[] Takes(List<AmmoTake> takes) =>
            takes.ConvertAll(take => (take.SlotIndex, take.PrefabName, take.Amount)).ToArray();
    }
}
