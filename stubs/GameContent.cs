// Stand-in for the game's content, which ZNetScene.Awake puts in its prefab list: plain values,
// no art. The ballista, the six chests, a ward, an offering bowl, items and two creatures.
using System.Collections.Generic;
using UnityEngine;
using ItemType = ItemDrop.ItemData.ItemType;

internal static class GameContent
{
    internal static void Build(List<GameObject> prefabs)
    {
        GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.MarkPrefab();
            prefabs.Add(prefab);
            return prefab;
        }
        ItemDrop Item(string name, string sharedName, ItemType type, int maxStackSize)
        {
            ItemDrop item = Prefab(name).AddComponent<ItemDrop>();
            item.m_itemData.m_shared = new ItemDrop.ItemData.SharedData { m_name = sharedName, m_itemType = type, m_maxStackSize = maxStackSize };
            return item;
        }
        Character Creature(string name)
        {
            GameObject creature = Prefab(name);
            creature.AddComponent<ZNetView>();
            Character character = creature.AddComponent<Character>();
            character.m_name = name;
            return character;
        }
        GameObject BuildPiece(string name)
        {
            GameObject piece = Prefab(name);
            piece.AddComponent<ZNetView>();
            piece.AddComponent<Piece>();
            piece.AddComponent<WearNTear>();
            return piece;
        }

        ItemDrop bolt = Item("TurretBolt", "$item_turretbolt", ItemType.Ammo, 100);
        ItemDrop woodBolt = Item("TurretBoltWood", "$item_turretboltwood", ItemType.Ammo, 100);
        ItemDrop trophyDeer = Item("TrophyDeer", "$item_trophy_deer", ItemType.Trophy, 20);
        ItemDrop trophyBoar = Item("TrophyBoar", "$item_trophy_boar", ItemType.Trophy, 20);
        ItemDrop trophyBoss = Item("TrophyEikthyr", "$item_trophy_eikthyr", ItemType.Trophy, 20);
        Item("Wood", "$item_wood", ItemType.Material, 50);

        GameObject turretPiece = BuildPiece("piece_turret");
        Turret turret = turretPiece.AddComponent<Turret>();
        turret.m_name = "Ballista";
        turret.m_maxAmmo = 40;
        turret.m_allowedAmmo.Add(new Turret.AmmoType { m_ammo = bolt });
        turret.m_allowedAmmo.Add(new Turret.AmmoType { m_ammo = woodBolt });
        turret.m_configTargets.Add(new Turret.TrophyTarget { m_item = trophyDeer, m_targets = { Creature("Deer") } });
        turret.m_configTargets.Add(new Turret.TrophyTarget { m_item = trophyBoar, m_targets = { Creature("Boar") } });
        turretPiece.AddComponent<Collider>();

        foreach (string name in new[] { "piece_chest_wood", "piece_chest", "piece_chest_private", "piece_chest_blackmetal", "piece_chest_grausten", "piece_chest_barrel" })
        {
            GameObject chest = BuildPiece(name);
            // Every chest keeps the stub's default 5 by 2 grid, unlike the game, where the
            // reinforced and black metal chests are larger.
            Container container = chest.AddComponent<Container>();
            if (name == "piece_chest_private") container.m_privacy = Container.PrivacySetting.Private;
            chest.AddComponent<Collider>().size = Vector3.one;
            chest.AddComponent<Renderer>();
        }

        BuildPiece("guard_stone").AddComponent<PrivateArea>();
        Prefab("offeraltar_eikthyr").AddComponent<OfferingBowl>().m_bossItem = trophyBoss;
    }
}
