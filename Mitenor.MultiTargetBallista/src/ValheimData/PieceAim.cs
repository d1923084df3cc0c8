/*
 * Finds the turret a player is looking at, using the placement ray mask read from the player. The
 * ray starts at the camera, but reach is measured from the player's eye, or from the body position
 * when no eye is found.
 */
using UnityEngine;

namespace Mitenor.MultiTargetBallista.ValheimData
{
    internal static class PieceAim
    {
        /// <summary>
        /// Casts the ray at most 50 units. A hit at or beyond m_maxPlaceDistance from the eye
        /// counts as a miss. The turret is looked up on the hit collider and its parents.
        /// </summary>
        internal static bool TryGetTurret(Player player, out Turret turret)
        {
            turret = null;
            if (!player || GameCamera.instance == null || ValheimMembers.PlaceRayMask == null) return false;

            int mask = (int)ValheimMembers.PlaceRayMask.GetValue(player);
            Transform eye = ValheimMembers.Eye != null
                ? ValheimMembers.Eye.GetValue(player) as Transform : null;
            Vector3 origin = eye != null ? eye.position : player.transform.position;
            if (!Physics.Raycast(GameCamera.instance.transform.position,
                                 GameCamera.instance.transform.forward, out RaycastHit hit, 50f, mask))
                return false;
            if (Vector3.Distance(origin, hit.point) >= player.m_maxPlaceDistance
                || hit.collider == null) return false;
            turret = hit.collider.GetComponentInParent<Turret>();
            return turret != null;
        }
    }
}
