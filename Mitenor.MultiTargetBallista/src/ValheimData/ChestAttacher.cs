/*
 * Attaches a chest to a ballista by spawning a copy of the chosen chest piece at the turret's
 * exact position and rotation. It then links the two through ZDO keys and HiddenChestLink and
 * hides the chest with HiddenChestAppearance. It returns false and builds nothing when the turret
 * has no valid network view. It destroys the spawned copy when that copy lacks a ZNetView, a ZDO
 * or a Piece.
 */
using Mitenor.MultiTargetBallista.Configuration;
using Splatform;

namespace Mitenor.MultiTargetBallista.ValheimData
{
  internal static class ChestAttacher
  {
    internal static bool TryAttach(Player player, Piece piece, Turret turret)
    {
      ZNetView turretView = turret.GetComponent<ZNetView>();
      if (turretView == null || !turretView.IsValid())
        return false;
      UnityEngine.Vector3 position = turret.transform.position;
      UnityEngine.Quaternion rotation = turret.transform.rotation;
      UnityEngine.GameObject chestObject = UnityEngine.Object.Instantiate(piece.gameObject, position, rotation);
      ZNetView chestView = chestObject.GetComponent<ZNetView>();
      Piece chestPiece = chestObject.GetComponent<Piece>();
      if (chestView == null || chestView.GetZDO() == null || chestPiece == null)
      {
        UnityEngine.Object.Destroy(chestObject);
        return false;
      }
      // The placing player becomes the creator; without a distribution platform or local user, the
      // platform ID is the default value.
      chestPiece.SetCreator(player.GetPlayerID(), LocalPlatformUser());
      WearNTear wear = chestObject.GetComponent<WearNTear>();
      if (wear != null)
        wear.OnPlaced();
      ZDO chestZdo = chestView.GetZDO();
      // The chest stores the turret's ZDO id and the turret stores the chest's, so either side can
      // find the other after a reload.
      chestZdo.Set(ZdoKeys.Hidden, true);
      chestZdo.Set(ZdoKeys.Turret, turretView.GetZDO().m_uid);
      turretView.GetZDO().Set(ZdoKeys.Chest, chestZdo.m_uid);
      HiddenChestLink.Bind(turret, chestObject.GetComponent<Container>());
      if (player.PlacementCostDisabled)
        chestZdo.Set(ZDOVars.s_cheated, true);
      HiddenChestAppearance.Apply(chestObject);
      TurretTargets.Clear(turret);
      if (piece.m_placeEffect != null)
        piece.m_placeEffect.Create(position, rotation, chestObject.transform, 1f, -1, player.GetZDOID());
      return true;
    }
    private static PlatformUserID LocalPlatformUser()
    {
      if (PlatformManager.DistributionPlatform == null || PlatformManager.DistributionPlatform.LocalUser == null)
        return default(PlatformUserID);
      return PlatformManager.DistributionPlatform.LocalUser.PlatformUserID;
    }
  }
}
