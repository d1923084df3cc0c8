/*
 * Follows a hidden chest through its life: when the ballista is destroyed, when the chest itself
 * is destroyed, under wear, and across a scene reload. The tests read the link through the
 * ballista's and the chest's ZDO keys mb_chest, mb_link and s_targets. Reloads go through
 * ZNetScene's Unload and CreateObject, which keep each ZDO and hand it to the next object that
 * registers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Mitenor.MultiTargetBallista.Tests
{
    public class ChestLifeTests
    {
        [Fact]
        public void DestroyedBallistaBreaksItsChestWhereTheBallistaStood()
        {
            // The chest is first moved 20 units down, so drops found within 0.01 of the old centre
            // prove that items fall where the ballista stood, not where the chest is.
            Turret turret = Host.LinkedBallista(out Container chest, out Player player);
            Vector3 centre = turret.transform.position;
            Host.Put(player, chest, "TurretBoltWood", 30, 0, 0);
            Host.Put(player, chest, "TrophyDeer", 1, 1, 0);
            chest.transform.position = centre + new Vector3(0f, -20f, 0f);
            turret.GetComponent<WearNTear>().Remove();
            Assert.False(turret);
            Assert.False(chest);
            var dropped = Object.FindObjectsOfType<ItemDrop>().Where(drop => Vector3.Distance(drop.transform.position, centre) < 0.01f)
                .Select(drop => (drop.name, drop.m_itemData.m_stack));
            // Equal compares in sequence, so the 30 bolts must be found before the single trophy,
            // each with its full stack.
            Assert.Equal(new[] { ("TurretBoltWood(Clone)", 30), ("TrophyDeer(Clone)", 1) }, dropped);
        }

        [Fact]
        public void DestroyedChestIsForgottenByItsBallista()
        {
            Turret turret = Host.LinkedBallista(out Container chest, out Player player);
            Host.Put(player, chest, "TrophyDeer", 1, 0, 0);
            // After one update, the deer trophy gives one target. Removing the chest must clear
            // both the chest id and that count, and the hover then shows the ballista targeting
            // everything.
            Host.Update(turret);
            Assert.Equal(1, Host.Zdo(turret).GetInt(ZDOVars.s_targets));
            chest.GetComponent<WearNTear>().Remove();
            Assert.Equal(ZDOID.None, Host.Zdo(turret).GetZDOID("mb_chest"));
            Assert.Equal(0, Host.Zdo(turret).GetInt(ZDOVars.s_targets));
            Assert.Contains("$piece_turret_target_everything", turret.GetHoverText());
        }

        [Fact]
        public void HiddenChestIsHeldAtFullSupport()
        {
            Turret turret = Host.LinkedBallista(out Container chest, out _);
            // The same wear update leaves the hidden chest standing but destroys an ordinary chest
            // 50 units away.
            chest.GetComponent<WearNTear>().UpdateWear();
            Assert.True(chest);
            Container ordinary = Host.Spawn<Container>("piece_chest", turret.transform.position + new Vector3(0f, 0f, 50f));
            ordinary.GetComponent<WearNTear>().UpdateWear();
            Assert.False(ordinary);
        }

        /// <summary>
        /// The three cases cover the chest loading first, the ballista loading first, and the
        /// ballista loading first after the chest's mb_link was zeroed.
        /// </summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, false)]
        [InlineData(false, true)]
        public void AfterAReloadTheChestIsHiddenAndTheBallistaOpensItAgain(bool chestFirst, bool linkLost)
        {
            Turret turret = Host.LinkedBallista(out Container chest, out Player player);
            ZDOID turretId = Host.Zdo(turret).m_uid, chestId = Host.Zdo(chest).m_uid;
            long link = Host.Zdo(turret).GetLong("mb_link");
            if (linkLost) Host.Zdo(chest).Set("mb_link", 0L);
            Host.Scene.Unload(turret.gameObject);
            Host.Scene.Unload(chest.gameObject);
            // The ids come from the ZDOs saved before the unload, and the same order flag later
            // tells which new object is the ballista and which is the chest.
            GameObject first = Host.Scene.CreateObject(chestFirst ? chestId : turretId);
            GameObject second = Host.Scene.CreateObject(chestFirst ? turretId : chestId);
            turret = (chestFirst ? second : first).GetComponent<Turret>();
            chest = (chestFirst ? first : second).GetComponent<Container>();

            // The hidden state is rebuilt from the saved data: zero scale, a disabled collider,
            // the original link even where it was zeroed, wood refused, and the ballista still
            // opens the chest.
            Assert.Equal(Vector3.zero, chest.transform.localScale);
            Assert.False(chest.GetComponent<Collider>().enabled);
            Assert.Equal(link, Host.Zdo(chest).GetLong("mb_link"));
            Assert.False(chest.GetInventory().AddItem(Host.Item("Wood", 1)));
            Assert.True(turret.Interact(player, false, false));
            Assert.True(chest.IsInUse());
        }
    }
}
