/*
 * Checks that a chest placed while aiming at a ballista is hidden inside it and linked to it, what
 * refuses that placement, and the BallistaRules name, list and ward checks behind it.
 * Host.PlayerAt stands the player 4 units before a fresh spot, aiming along +z at it, and
 * TryPlacePiece runs with the plugin's patch applied. Host's config lists piece_chest_iron, which
 * normalizes to piece_chest, so the plain piece_chest placed here counts as enabled while
 * piece_chest_wood does not.
 */
using System.Linq;
using Mitenor.MultiTargetBallista.Rules;
using UnityEngine;
using Xunit;

namespace Mitenor.MultiTargetBallista.Tests
{
    public class PlacementTests
    {
        [Fact]
        public void EnabledChestPlacedOnABallistaIsHiddenInItAndLinked()
        {
            // The hidden chest keeps its clone name and sits exactly at the ballista's position at
            // zero scale, with every collider and renderer off. It records the placing player as
            // creator, and both ZDOs point at each other and carry the same nonzero mb_link.
            Turret turret = Host.LinkedBallista(out Container chest, out Player player);
            ZDO turretZdo = Host.Zdo(turret), chestZdo = Host.Zdo(chest);
            Assert.Equal("piece_chest(Clone)", chest.name);
            Assert.Equal(turret.transform.position, chest.transform.position);
            Assert.Equal(Vector3.zero, chest.transform.localScale);
            Assert.All(chest.GetComponentsInChildren<Collider>(), collider => Assert.False(collider.enabled));
            Assert.All(chest.GetComponentsInChildren<Renderer>(), renderer => Assert.False(renderer.enabled));
            Assert.Equal(player.GetPlayerID(), chest.GetComponent<Piece>().GetCreator());
            Assert.True(chestZdo.GetBool("mb_hidden"));
            Assert.Equal(turretZdo.m_uid, chestZdo.GetZDOID("mb_turret"));
            Assert.NotEqual(0L, turretZdo.GetLong("mb_link"));
            Assert.Equal(turretZdo.GetLong("mb_link"), chestZdo.GetLong("mb_link"));

            // A second enabled chest on the same ballista is refused with a message, and the
            // unchanged container count shows nothing was created for it.
            int containers = Object.FindObjectsOfType<Container>().Length;
            Assert.False(player.TryPlacePiece(Host.PiecePrefab("piece_chest_private")));
            Assert.Equal("This ballista already has a chest.", player.m_lastMessage);
            Assert.Equal(containers, Object.FindObjectsOfType<Container>().Length);
        }

        [Fact]
        public void WardOfAnotherPlayerRefusesTheChestAndThePlayersOwnLetsItThrough()
        {
            Player player = Host.PlayerAt(out Vector3 spot);
            Turret turret = Host.Spawn<Turret>("piece_turret", spot);
            // A ward 10 units away made by player 2 blocks the chest. Setting the same ward's
            // creator to this player lets an identical placement link.
            Piece ward = Host.Spawn<Piece>("guard_stone", spot + new Vector3(10f, 0f, 0f));
            ward.SetCreator(2L, default);
            Assert.False(player.TryPlacePiece(Host.PiecePrefab("piece_chest")));
            Assert.Equal("A ward of another player protects this ballista.", player.m_lastMessage);
            Assert.Null(Host.ChestOf(turret));

            ward.SetCreator(player.GetPlayerID(), default);
            Assert.True(player.TryPlacePiece(Host.PiecePrefab("piece_chest")));
            Assert.NotNull(Host.ChestOf(turret));
        }

        [Fact]
        public void ChestNotEnabledOrNotAimedAtABallistaIsPlacedAsTheGamePlacesIt()
        {
            Player player = Host.PlayerAt(out Vector3 spot);
            Turret turret = Host.Spawn<Turret>("piece_turret", spot);
            // The wood chest is not enabled, so the game places it normally: at z -1, three units
            // along the aim from the player at z -4, at full scale and unlinked.
            Assert.True(player.TryPlacePiece(Host.PiecePrefab("piece_chest_wood")));
            Container placed = Object.FindObjectsOfType<Container>().Last();
            Assert.Equal(new Vector3(spot.x, 0f, -1f), placed.transform.position);
            Assert.Equal(Vector3.one, placed.transform.localScale);
            Assert.Null(Host.ChestOf(turret));

            // Aiming straight up misses the ballista, so even an enabled chest is placed normally
            // at height 8, left at the player's z, with mb_hidden false.
            GameCamera.instance.transform.forward = new Vector3(0f, 1f, 0f);
            Assert.True(player.TryPlacePiece(Host.PiecePrefab("piece_chest")));
            placed = Object.FindObjectsOfType<Container>().Last();
            Assert.Equal(new Vector3(spot.x, 8f, -4f), placed.transform.position);
            Assert.False(Host.Zdo(placed).GetBool("mb_hidden"));
            Assert.Null(Host.ChestOf(turret));
        }

        [Fact]
        public void UsingALinkedBallistaOpensItsChestAndItsHoverShowsAmmoTargetsAndTheUseKey()
        {
            Turret turret = Host.LinkedBallista(out Container chest, out Player player);
            // Before anything is loaded, the hover shows no ammo, targeting everything, and a
            // use-key line for opening the chest. An alternate-use interact opens nothing; a plain
            // interact opens the chest.
            Assert.Equal("Ballista ($piece_turret_noammo) $piece_turret_target $piece_turret_target_everything\n"
                + "[<color=yellow><b>$KEY_Use</b></color>] Open chest", turret.GetHoverText());
            Assert.False(turret.Interact(player, true, false));
            Assert.False(chest.IsInUse());
            Assert.True(turret.Interact(player, false, false));
            Assert.True(chest.IsInUse());

            // After a deer trophy, 10 bolts and one update, the hover shows 10 of the magazine's
            // 40 and Deer as the target.
            Host.Put(player, chest, "TrophyDeer", 1, 0, 0);
            Host.Put(player, chest, "TurretBolt", 10, 1, 0);
            Host.Update(turret);
            Assert.Equal("Ballista (10 / 40) $piece_turret_target Deer\n[<color=yellow><b>$KEY_Use</b></color>] Open chest", turret.GetHoverText());
        }

        [Fact]
        public void PieceNamesAndListsAreNormalized()
        {
            // Normalizing a name strips quotes, spaces and the (Clone) suffix, lowercases the
            // name, and maps the iron chest to piece_chest. ParseList also strips the outer
            // quotes, drops empty items, and keeps each item's case; its Contains still matches
            // "AMMO" to "ammo".
            Assert.Equal("piece_chest", BallistaRules.NormalizePieceName(" \"piece_chest_iron\"(Clone) "));
            Assert.Equal("piece_chest", BallistaRules.NormalizePieceName("PIECE_CHEST_IRON"));
            Assert.Equal("piece_chest_wood", BallistaRules.NormalizePieceName("piece_chest_wood(Clone)"));
            Assert.Equal("", BallistaRules.NormalizePieceName("  "));
            Assert.Equal(new[] { "Ammo", "trophies", "piece_chest" }, BallistaRules.ParseList("\"Ammo, ,trophies,piece_chest_iron,\""));
            Assert.Contains("AMMO", BallistaRules.ParseList("ammo"));
            Assert.Empty(BallistaRules.ParseList(null));
            Assert.True(BallistaRules.IsEnabledChest("piece_chest(Clone)", BallistaRules.ParseList("piece_chest_iron")));
        }

        [Fact]
        public void PlayerMayAttachOnlyWhereEveryCoveringWardIsTheirs()
        {
            // An empty or null ward list allows attaching, and so do repeats of the player's own
            // id. A single other id refuses.
            Assert.True(BallistaRules.PlayerMayAttach(new long[0], 1L));
            Assert.True(BallistaRules.PlayerMayAttach(null, 1L));
            Assert.True(BallistaRules.PlayerMayAttach(new[] { 1L, 1L }, 1L));
            Assert.False(BallistaRules.PlayerMayAttach(new[] { 1L, 2L }, 1L));
        }
    }
}
