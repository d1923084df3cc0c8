/*
 * Checks which items may enter a ballista's hidden chest, what using an item on a ballista does,
 * and how items are sorted into categories. Each test builds its own ballista through Host at a
 * fresh spot far from the others, so the tests share only the scene and the config that Host loads
 * once. The last two tests call BallistaRules and ItemClassifier directly, with no placement at
 * all.
 */
using Mitenor.MultiTargetBallista.Rules;
using Mitenor.MultiTargetBallista.ValheimData;
using UnityEngine;
using Xunit;

namespace Mitenor.MultiTargetBallista.Tests
{
    public class AdmissionTests
    {
        [Fact]
        public void HiddenChestAdmitsOnlyAmmoAndTrophiesAndAnOrdinaryChestAnything()
        {
            // Wood stands for an item that is neither ammo nor a trophy; it sits in the player's
            // first slot so the refused moves have a source.
            Turret turret = Host.LinkedBallista(out Container chest, out Player player);
            Inventory inventory = chest.GetInventory(), own = player.GetInventory();
            ItemDrop.ItemData wood = Host.Item("Wood", 5);
            own.AddItem(wood);
            // Every way into the chest is tried and must refuse the wood: a direct add, the
            // can-add checks by item and by prefab, and a move into slot 0,0.
            Assert.False(inventory.AddItem(Host.Item("Wood", 5)));
            Assert.False(inventory.CanAddItem(wood));
            Assert.False(inventory.CanAddItem(Host.Scene.GetPrefab("Wood")));
            Assert.False(inventory.MoveItemToThis(own, wood, 5, 0, 0));
            // This move returns nothing to assert on, so its refusal shows only in the chest
            // staying empty and the very same wood object staying in the player's first slot.
            inventory.MoveItemToThis(own, wood);
            Assert.Empty(inventory.GetAllItems());
            Assert.Same(wood, own.GetItemAt(0, 0));

            // Each allowed kind gets in by a different route. Four stacks end up inside:
            // TurretBolt, TrophyDeer, TrophyBoar and TrophyEikthyr. The CanAddItem check for
            // TurretBoltWood adds nothing.
            Assert.True(inventory.AddItem(Host.Item("TurretBolt", 20)));
            Assert.True(inventory.CanAddItem(Host.Scene.GetPrefab("TurretBoltWood")));
            Assert.True(Host.Put(player, chest, "TrophyDeer", 1, 1, 0));
            ItemDrop.ItemData boar = Host.Item("TrophyBoar", 1);
            own.AddItem(boar);
            inventory.MoveItemToThis(own, boar);
            Assert.True(inventory.AddItem(Host.Item("TrophyEikthyr", 1)));
            Assert.Equal(4, inventory.GetAllItems().Count);

            // An ordinary chest 50 units away, not placed on the ballista, takes the wood, so the
            // limit holds only for the hidden chest.
            Container ordinary = Host.Spawn<Container>("piece_chest", turret.transform.position + new Vector3(0f, 0f, 50f));
            Assert.True(ordinary.GetInventory().AddItem(Host.Item("Wood", 5)));
        }

        [Fact]
        public void AmmoOrATrophyUsedOnALinkedBallistaIsTakenWithoutLoadingIt()
        {
            // On a linked ballista, using bolts or a trophy returns true, but the magazine stays
            // at 0 and the bolt stack keeps all 10. Wood is refused.
            Turret linked = Host.LinkedBallista(out _, out Player player);
            ItemDrop.ItemData bolts = Host.Item("TurretBolt", 10), trophy = Host.Item("TrophyDeer", 1);
            player.GetInventory().AddItem(bolts);
            player.GetInventory().AddItem(trophy);
            Assert.True(linked.UseItem(player, bolts));
            Assert.True(linked.UseItem(player, trophy));
            Assert.False(linked.UseItem(player, Host.Item("Wood", 1)));
            Assert.Equal(0, linked.GetAmmo());
            Assert.Equal(10, bolts.m_stack);

            // A plain ballista 50 units away has no chest, so it refuses the trophy and loads the
            // bolts. It takes all 10, which empties the player's first slot, the slot the bolts
            // filled.
            Turret plain = Host.Spawn<Turret>("piece_turret", linked.transform.position + new Vector3(0f, 0f, 50f));
            Assert.False(plain.UseItem(player, trophy));
            Assert.True(plain.UseItem(player, bolts));
            Assert.Equal((10, "TurretBolt"), (plain.GetAmmo(), plain.GetAmmoType()));
            Assert.Null(player.GetInventory().GetItemAt(0, 0));
        }

        [Fact]
        public void CategoryIsAllowedOnlyByItsOwnToken()
        {
            // Each category passes only with its own token. Other fails even with all three
            // tokens, "trophies" does not admit boss trophies, "AMMO" matches regardless of case,
            // and a null list admits nothing.
            var all = BallistaRules.ParseList("ammo, trophies, boss_trophies");
            Assert.True(BallistaRules.CategoryAllowed(ItemCategory.Ammo, all));
            Assert.True(BallistaRules.CategoryAllowed(ItemCategory.Trophy, all));
            Assert.True(BallistaRules.CategoryAllowed(ItemCategory.BossTrophy, all));
            Assert.False(BallistaRules.CategoryAllowed(ItemCategory.Other, all));
            var ammo = BallistaRules.ParseList("AMMO, other");
            Assert.True(BallistaRules.CategoryAllowed(ItemCategory.Ammo, ammo));
            Assert.False(BallistaRules.CategoryAllowed(ItemCategory.Trophy, ammo));
            Assert.False(BallistaRules.CategoryAllowed(ItemCategory.BossTrophy, BallistaRules.ParseList("trophies")));
            Assert.False(BallistaRules.CategoryAllowed(ItemCategory.Ammo, null));
        }

        [Fact]
        public void ItemsAreCategorizedForTheirBallista()
        {
            // The category follows what this ballista accepts, not the item's shared data. A bolt
            // relabelled as a deer trophy still counts as Ammo, while the same bolt with no
            // ballista is Other. An item with only its drop prefab set is Other even though that
            // prefab is a bolt.
            Turret turret = Host.Spawn<Turret>("piece_turret", Host.Spot());
            ItemDrop.ItemData accepted = Host.Item("TurretBolt", 1);
            accepted.m_shared = new ItemDrop.ItemData.SharedData { m_name = "$item_trophy_deer", m_itemType = ItemDrop.ItemData.ItemType.Trophy };
            Assert.Equal(ItemCategory.Ammo, ItemClassifier.Categorize(turret, accepted));
            Assert.Equal(ItemCategory.Other, ItemClassifier.Categorize(null, Host.Item("TurretBolt", 1)));
            Assert.Equal(ItemCategory.BossTrophy, ItemClassifier.Categorize(turret, Host.Item("TrophyEikthyr", 1)));
            Assert.Equal(ItemCategory.Trophy, ItemClassifier.Categorize(turret, Host.Item("TrophyDeer", 1)));
            Assert.Equal(ItemCategory.Other, ItemClassifier.Categorize(turret, Host.Item("Wood", 1)));
            Assert.Equal(ItemCategory.Other, ItemClassifier.Categorize(turret, new ItemDrop.ItemData { m_dropPrefab = Host.Scene.GetPrefab("TurretBolt") }));
        }
    }
}
