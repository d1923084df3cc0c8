using System;
using System.IO;
using BepInEx;
using Mitenor.MultiTargetBallista;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mitenor.MultiTargetBallista.Tests
{
    /// <summary>
    /// Plays the loader's and the game's part once a run: the plugin is started, as BepInEx starts
    /// it, before any test touches a patched method; each test builds its own objects at its own
    /// spot, far from the others.
    /// </summary>
    internal static class Host
    {
        internal static readonly string ConfigFile = Path.Combine(Path.GetTempPath(), "mb-tests-" + Guid.NewGuid().ToString("N"), BepinexPlugin.Guid + ".cfg");
        internal static readonly string StartOutput;
        internal static readonly ZNetScene Scene;
        private static int s_spots;

        static Host()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            File.WriteAllText(ConfigFile, "[General]\nEnable = true\nEnabled_chests = piece_chest_iron, \"piece_chest_private\"\n");
            Paths.ConfigPath = Path.GetDirectoryName(ConfigFile);
            StartOutput = Capture(() => new GameObject("BepInEx").AddComponent<BepinexPlugin>());
            Scene = new GameObject("_ZNetScene").AddComponent<ZNetScene>();
            new GameObject("Main Camera").AddComponent<GameCamera>();
        }

        internal static string Capture(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        /// <summary>A new place in the world, far from the others.</summary>
        internal static Vector3 Spot() => new Vector3(1000f * ++s_spots, 0f, 0f);

        /// <summary>A new place, with a player standing 4 units before it and aiming at it.</summary>
        internal static Player PlayerAt(out Vector3 spot, long playerID = 1L)
        {
            spot = Spot();
            Player player = new GameObject("Player").AddComponent<Player>();
            player.m_playerID = playerID;
            player.transform.position = GameCamera.instance.transform.position = spot + new Vector3(0f, 0f, -4f);
            GameCamera.instance.transform.forward = new Vector3(0f, 0f, 1f);
            return player;
        }

        internal static T Spawn<T>(string prefab, Vector3 at) where T : Component =>
            UnityEngine.Object.Instantiate(Scene.GetPrefab(prefab), at, Quaternion.identity).GetComponent<T>();

        internal static Piece PiecePrefab(string name) => Scene.GetPrefab(name).GetComponent<Piece>();

        /// <summary>A ballista at a new spot, with an iron chest placed on it by its player.</summary>
        internal static Turret LinkedBallista(out Container chest, out Player player)
        {
            player = PlayerAt(out Vector3 spot);
            Turret turret = Spawn<Turret>("piece_turret", spot);
            Assert.True(player.TryPlacePiece(PiecePrefab("piece_chest")));
            chest = ChestOf(turret);
            return turret;
        }

        internal static Container ChestOf(Turret turret)
        {
            GameObject found = Scene.FindInstance(Zdo(turret).GetZDOID("mb_chest"));
            return found ? found.GetComponent<Container>() : null;
        }

        internal static ZDO Zdo(Component component) => component.GetComponent<ZNetView>().GetZDO();

        internal static ItemDrop.ItemData Item(string prefab, int stack)
        {
            GameObject drop = Scene.GetPrefab(prefab);
            ItemDrop.ItemData item = drop.GetComponent<ItemDrop>().m_itemData.Clone();
            item.m_stack = stack;
            item.m_dropPrefab = drop;
            return item;
        }

        /// <summary>Moves a new stack from the player's inventory into a slot of the chest, as the game's inventory screen does.</summary>
        internal static bool Put(Player player, Container chest, string prefab, int stack, int x, int y)
        {
            ItemDrop.ItemData item = Item(prefab, stack);
            player.GetInventory().AddItem(item);
            return chest.GetInventory().MoveItemToThis(player.GetInventory(), item, stack, x, y);
        }

        /// <summary>Game time goes on past the ballista's 0.5 s sync, and the ballista updates.</summary>
        internal static void Update(Turret turret)
        {
            UnityEngine.Time.time += 1f;
            turret.UpdateTarget(1f);
        }
    }
}
