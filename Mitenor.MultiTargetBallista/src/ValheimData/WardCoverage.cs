/*
 * Lists the creator ids of every enabled ward whose area contains a point, using reflected game
 * members.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mitenor.MultiTargetBallista.ValheimData
{
    internal static class WardCoverage
    {
        /// <summary>
        /// Returns an empty list, the same result as no ward, when any reflected member is missing.
        /// Each area is tested with the point and 0f, and a ward without a Piece adds no id.
        /// </summary>
        internal static List<long> OwnerIds(Vector3 point)
        {
            var owners = new List<long>();
            var areas = ValheimMembers.AllAreas != null
                ? ValheimMembers.AllAreas.GetValue(null) as List<PrivateArea> : null;
            if (areas == null || ValheimMembers.AreaEnabled == null || ValheimMembers.AreaInside == null)
                return owners;
            for (int i = 0; i < areas.Count; i++)
            {
                PrivateArea area = areas[i];
                if (area == null || !(bool)ValheimMembers.AreaEnabled.Invoke(area, null)
                                 || !(bool)ValheimMembers.AreaInside.Invoke(area, new object[] { point, 0f }))
                    continue;
                Piece piece = area.GetComponent<Piece>();
                if (piece != null) owners.Add(piece.GetCreator());
            }
            return owners;
        }
    }
}
