/*
 * Keeps the pairing between ballistas and their hidden chests. Each pair shares one random nonzero
 * long under ZdoKeys.Link in both ZDOs. Three static tables map an inventory to its chest, map a
 * link to its chest, and list the tracked hidden chests. A lookup tries the link table first, then
 * the stored chest ZDO id, and finally rebinds to the nearest hidden chest within PairDistance
 * when the turret still shows a link. Bind, TrackLoadedChest and TrackLoadedTurret fill the tables
 * as objects load, and Unregister removes entries.
 */
using System.Collections.Generic;
using Mitenor.MultiTargetBallista.Configuration;

namespace Mitenor.MultiTargetBallista.ValheimData
{
  internal static class HiddenChestLink
  {
    private static readonly Dictionary<Inventory, Container> ByInventory = new Dictionary<Inventory, Container>();
    private static readonly Dictionary<long, Container> ByLink = new Dictionary<long, Container>();
    private static readonly List<Container> Hidden = new List<Container>();
    /// <summary>
    /// Radius in world units for matching a chest and a turret by position; ChestAttacher spawns
    /// the chest at the turret's position, so a real pair sits at about zero distance.
    /// </summary>
    private const float PairDistance = 0.5f;
    internal static bool IsHidden(ZNetView view)
    {
      // True only for a live view whose ZDO carries the hidden flag.
      return view != null && view.IsValid() && view.GetZDO() != null && view.GetZDO().GetBool(ZdoKeys.Hidden);
    }
    internal static void Register(Container container)
    {
      if (container == null)
        return;
      Inventory inventory = container.GetInventory();
      if (inventory != null)
        ByInventory[inventory] = container;
    }
    internal static void Unregister(Container container)
    {
      if (container == null)
        return;
      Inventory inventory = container.GetInventory();
      if (inventory != null)
        ByInventory.Remove(inventory);
      // The link entry is removed by key, whichever container it currently points to.
      long link = ReadLink(container);
      if (link != 0L)
        ByLink.Remove(link);
      Hidden.Remove(container);
    }
    internal static Container FindByInventory(Inventory inventory)
    {
      if (inventory == null)
        return null;
      return ByInventory.TryGetValue(inventory, out Container container) ? container : null;
    }
    internal static bool HasLink(Turret turret)
    {
      ZNetView turretView = ViewOf(turret);
      if (turretView == null)
        return false;
      ZDO turretZdo = turretView.GetZDO();
      // A turret counts as linked when it has either a link value or a stored chest id.
      return turretZdo.GetLong(ZdoKeys.Link) != 0L || turretZdo.GetZDOID(ZdoKeys.Chest) != ZDOID.None;
    }
    internal static void Bind(Turret turret, Container container)
    {
      ZNetView turretView = ViewOf(turret);
      ZNetView chestView = container != null ? container.GetComponent<ZNetView>() : null;
      if (turretView == null || chestView == null || !chestView.IsValid())
        return;
      // Reuses the turret's link, else the chest's, and only then makes a new one, so rebinding an
      // existing pair keeps its value.
      long link = turretView.GetZDO().GetLong(ZdoKeys.Link);
      if (link == 0L)
        link = chestView.GetZDO().GetLong(ZdoKeys.Link);
      if (link == 0L)
        link = NewLink();
      turretView.GetZDO().Set(ZdoKeys.Link, link);
      chestView.GetZDO().Set(ZdoKeys.Link, link);
      chestView.GetZDO().Set(ZdoKeys.Hidden, true);
      Track(container);
      ByLink[link] = container;
      Register(container);
    }
    internal static void TrackLoadedChest(Container container)
    {
      if (!IsHidden(container.GetComponent<ZNetView>()))
        return;
      Track(container);
      long link = ReadLink(container);
      // A chest that already has a link just re-enters the link table; a chest without one is
      // paired with the nearest turret that shows a link.
      if (link != 0L)
      {
        ByLink[link] = container;
        return;
      }
      Turret turret = NearestTurret(container.transform.position);
      if (turret != null && HasLink(turret))
        Bind(turret, container);
    }
    internal static void TrackLoadedTurret(Turret turret)
    {
      if (!HasLink(turret))
        return;
      ZNetView view = ViewOf(turret);
      long link = view.GetZDO().GetLong(ZdoKeys.Link);
      // Skips turrets whose link is already in the table; otherwise it looks for a tracked hidden
      // chest at the turret's position, which covers a chest tracked before this turret woke.
      if (link != 0L && ByLink.ContainsKey(link))
        return;
      Container container = NearestHidden(turret.transform.position);
      if (container != null)
        Bind(turret, container);
    }
    internal static Container FindChest(Turret turret)
    {
      ZNetView view = ViewOf(turret);
      if (view == null)
        return null;
      long link = view.GetZDO().GetLong(ZdoKeys.Link);
      // The byLink test uses Unity's destroyed-object check, so a destroyed chest still in the
      // table falls through to the next lookup.
      if (link != 0L && ByLink.TryGetValue(link, out Container byLink) && byLink)
        return byLink;
      if (ZNetScene.instance != null)
      {
        ZDOID chestId = view.GetZDO().GetZDOID(ZdoKeys.Chest);
        if (chestId != ZDOID.None)
        {
          UnityEngine.GameObject instance = ZNetScene.instance.FindInstance(chestId);
          if (instance)
            return instance.GetComponent<Container>();
        }
      }
      if (!HasLink(turret))
        return null;
      // Recover a pair whose ballista object lost its in-memory reference.
      Container nearby = NearestHidden(turret.transform.position);
      if (nearby == null)
        return null;
      Bind(turret, nearby);
      return nearby;
    }
    internal static Turret FindTurret(Container container)
    {
      ZNetView view = container != null ? container.GetComponent<ZNetView>() : null;
      if (view == null || !view.IsValid() || ZNetScene.instance == null)
        return null;
      long link = view.GetZDO().GetLong(ZdoKeys.Link);
      if (link != 0L)
      {
        // Only the nearest turret within PairDistance whose own link equals the chest's is
        // accepted; otherwise the stored turret ZDO id decides.
        Turret linked = NearestTurret(container.transform.position);
        if (linked != null)
        {
          ZNetView linkedView = ViewOf(linked);
          if (linkedView != null && linkedView.GetZDO().GetLong(ZdoKeys.Link) == link)
            return linked;
        }
      }
      UnityEngine.GameObject instance = ZNetScene.instance.FindInstance(view.GetZDO().GetZDOID(ZdoKeys.Turret));
      return instance ? instance.GetComponent<Turret>() : null;
    }
    internal static bool CanUse(Container container, Humanoid user)
    {
      // Valheim's own container access rules.
      if (container == null || user == null || ValheimMembers.CheckAccess == null)
        return false;
      Player player = user as Player;
      // Users that are not players are checked as player id 0.
      long playerId = player != null ? player.GetPlayerID() : 0L;
      // Calls the game's access check through reflection with the player id as its only argument.
      return (bool)ValheimMembers.CheckAccess.Invoke(container, new object[] { playerId });
    }
    private static void Track(Container container)
    {
      if (container != null && !Hidden.Contains(container))
        Hidden.Add(container);
    }
    private static long ReadLink(Container container)
    {
      ZNetView view = container != null ? container.GetComponent<ZNetView>() : null;
      return view != null && view.IsValid() ? view.GetZDO().GetLong(ZdoKeys.Link) : 0L;
    }
    private static long NewLink()
    {
      long link;
      do
      {
        // Unity's int Range excludes the upper bound, so each half lies from 1 to int.MaxValue -
        // 1, and the value is positive and nonzero; the loop draws again on a clash with a link
        // already in the table.
        link = ((long)UnityEngine.Random.Range(1, int.MaxValue) << 32) | ((long)UnityEngine.Random.Range(1, int.MaxValue));
      }
      while (link == 0L || ByLink.ContainsKey(link));
      return link;
    }
    private static Container NearestHidden(UnityEngine.Vector3 position)
    {
      Container found = null;
      float nearest = PairDistance;
      // Walks backwards so destroyed entries can be removed in place without skipping any.
      for (int i = Hidden.Count - 1; i >= 0; i--)
      {
        Container candidate = Hidden[i];
        if (!candidate)
        {
          Hidden.RemoveAt(i);
          continue;
        }
        float distance = UnityEngine.Vector3.Distance(candidate.transform.position, position);
        // The comparison is strict, so a candidate exactly 0.5 away is never chosen and the
        // closest one under it wins.
        if (distance < nearest)
        {
          nearest = distance;
          found = candidate;
        }
      }
      return found;
    }
    private static Turret NearestTurret(UnityEngine.Vector3 position)
    {
      // Candidates come from colliders touching the sphere, then are filtered by the distance to
      // the turret's own position.
      UnityEngine.Collider[] colliders = UnityEngine.Physics.OverlapSphere(position, PairDistance);
      Turret found = null;
      float nearest = PairDistance;
      for (int i = 0; i < colliders.Length; i++)
      {
        Turret candidate = colliders[i].GetComponentInParent<Turret>();
        if (candidate == null)
          continue;
        float distance = UnityEngine.Vector3.Distance(candidate.transform.position, position);
        if (distance < nearest)
        {
          nearest = distance;
          found = candidate;
        }
      }
      return found;
    }
    private static ZNetView ViewOf(Turret turret)
    {
      if (turret == null)
        return null;
      ZNetView view = turret.GetComponent<ZNetView>();
      // Returns null for a missing or invalid view, so callers can read its ZDO without further
      // checks.
      return view != null && view.IsValid() ? view : null;
    }
  }
}
