/*
 * Collects the boss item names of the OfferingBowl prefabs in ZNetScene into one set, which
 * Contains then checks by exact, case-sensitive name.
 */
using System;
using System.Collections.Generic;

namespace Mitenor.MultiTargetBallista.ValheimData
{
  internal static class BossTrophyCatalog
  {
    private static readonly HashSet<string> Names = new HashSet<string>(StringComparer.Ordinal);
    internal static void Remember()
    {
      if (ZNetScene.instance == null || ZNetScene.instance.m_prefabs == null)
        return;
      List<UnityEngine.GameObject> prefabs = ZNetScene.instance.m_prefabs;
      for (int i = 0; i < prefabs.Count; i++)
      {
        UnityEngine.GameObject prefab = prefabs[i];
        if (!prefab)
          continue;
        OfferingBowl bowl = prefab.GetComponent<OfferingBowl>();
        if (bowl == null || bowl.m_bossItem == null)
          continue;
        // Both the prefab name and the shared name token are stored, so a lookup matches either
        // form.
        Names.Add(bowl.m_bossItem.name);
        if (bowl.m_bossItem.m_itemData != null && bowl.m_bossItem.m_itemData.m_shared != null)
          Names.Add(bowl.m_bossItem.m_itemData.m_shared.m_name);
      }
    }
    internal static bool Contains(string name)
    {
      // Before Remember has run, or if the scene had no prefabs, this is false for every name.
      return name != null && Names.Contains(name);
    }
  }
}
