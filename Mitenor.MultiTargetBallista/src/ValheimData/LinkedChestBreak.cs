/*
 * Keeps a turret and its linked hidden chest in step when either one goes away. When the turret's
 * owner breaks the turret, the chest's ZDO gets a break flag and a position at the turret's
 * collider centre, and the chest is then removed there. MoveToStoredPosition applies that stored
 * position to a flagged hidden chest. Detach clears the turret's chest link and its targets when a
 * chest is removed.
 */
using Mitenor.MultiTargetBallista.Configuration;
using UnityEngine;

namespace Mitenor.MultiTargetBallista.ValheimData
{
    internal static class LinkedChestBreak
    {
        /// <summary>
        /// Acts only on the turret's owner and only when ZNetScene exists. If the turret has no
        /// linked chest, or the chest instance is not loaded, nothing happens.
        /// </summary>
        internal static void BreakWithTurret(Turret turret)
        {
            ZNetView view = turret.GetComponent<ZNetView>();
            if (view == null || !view.IsValid() || !view.IsOwner()
                || ZNetScene.instance == null) return;

            ZDOID chestId = view.GetZDO().GetZDOID(ZdoKeys.Chest);
            if (chestId == ZDOID.None) return;
            GameObject chestObject = ZNetScene.instance.FindInstance(chestId);
            if (!chestObject) return;
            Vector3 drop = CenterOf(turret);
            ZNetView chestView = chestObject.GetComponent<ZNetView>();
            if (chestView != null && chestView.IsValid())
            {
                // Claims chest ownership before writing its ZDO. The break flag and position are
                // set before removal, so they are part of the chest's data when it goes.
                if (!chestView.IsOwner()) chestView.ClaimOwnership();
                chestView.GetZDO().Set(ZdoKeys.Break, true);
                chestView.GetZDO().Set(ZdoKeys.BreakPosition, drop);
                chestView.GetZDO().SetPosition(drop);
            }
            // Moves the transform as well as the ZDO position, so the local instance sits at the
            // drop point when it is removed.
            chestObject.transform.position = drop;

            // Removes pieces that have WearNTear through that component; anything else is
            // destroyed through ZNetScene directly.
            WearNTear wear = chestObject.GetComponent<WearNTear>();
            if (wear != null) wear.Remove(false);
            else ZNetScene.instance.Destroy(chestObject);
        }

        /// <summary>
        /// Acts only on hidden chests whose break flag is set. If the position key is absent, the
        /// current position is kept.
        /// </summary>
        internal static void MoveToStoredPosition(WearNTear wear)
        {
            ZNetView view = wear.GetComponent<ZNetView>();
            if (!HiddenChestLink.IsHidden(view)) return;
            ZDO zdo = view.GetZDO();
            if (!zdo.GetBool(ZdoKeys.Break, false)) return;
            Vector3 at = zdo.GetVec3(ZdoKeys.BreakPosition, wear.transform.position);
            wear.transform.position = at;
            zdo.SetPosition(at);
        }

        /// <summary>
        /// Unregisters the chest first, so it leaves HiddenChestLink even if a later check returns
        /// early. It then sets the turret's Chest id to None and clears its targets.
        /// </summary>
        internal static void Detach(Container container)
        {
            HiddenChestLink.Unregister(container);
            ZNetView view = container.GetComponent<ZNetView>();
            if (view == null || view.GetZDO() == null || ZNetScene.instance == null) return;
            ZDOID turretId = view.GetZDO().GetZDOID(ZdoKeys.Turret);
            if (turretId == ZDOID.None) return;
            GameObject turretObject = ZNetScene.instance.FindInstance(turretId);
            if (!turretObject) return;
            ZNetView turretView = turretObject.GetComponent<ZNetView>();
            if (turretView == null || !turretView.IsValid()) return;
            if (!turretView.IsOwner()) turretView.ClaimOwnership();
            turretView.GetZDO().Set(ZdoKeys.Chest, ZDOID.None);
            Turret turret = turretObject.GetComponent<Turret>();
            if (turret != null) TurretTargets.Clear(turret);
        }

        /// <summary>
        /// Merges the bounds of all child colliders into one box and returns its centre. Null
        /// entries after the first are skipped. With no colliders, the turret's own position is
        /// used.
        /// </summary>
        private static Vector3 CenterOf(Turret turret)
        {
            Collider[] colliders = turret.GetComponentsInChildren<Collider>();
            if (colliders == null || colliders.Length == 0) return turret.transform.position;
            Bounds bounds = colliders[0].bounds;
            for (int i = 1; i < colliders.Length; i++)
            {
                if (colliders[i] != null) bounds.Encapsulate(colliders[i].bounds);
            }
            return bounds.center;
        }
    }
}
