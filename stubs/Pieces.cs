// Stand-in for the game's build pieces: Piece, EffectList (shows nothing: no renderer here),
// WearNTear, Container, Turret (the ballista), OfferingBowl and PrivateArea (a ward).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Splatform;
using UnityEngine;

public class Piece : MonoBehaviour
{
    public EffectList m_placeEffect = new EffectList();
    private long m_creator;

    public void SetCreator(long uid, PlatformUserID platformUserID) => m_creator = uid;
    public long GetCreator() => m_creator;
}

public class EffectList
{
    /// <summary>
    /// Creates nothing and returns nothing; the game's EffectList.Create spawns its listed effect
    /// prefabs at the given place and returns them.
    /// </summary>
    public void Create(Vector3 basePos, Quaternion baseRot, Transform baseParent = null, float scale = 1f, int variant = -1, ZDOID spawnedBy = default)
    {
    }
}

public class WearNTear : MonoBehaviour
{
    private const float MinSupport = 10f;
    public bool m_noSupportWear = true;
    public bool m_noRoofWear = true;
    public bool m_ashDamageImmune;
    public bool m_snowDamageImmune;
    public bool m_burnable = true;
    public Action m_onDestroyed;
    private float m_support = 100f;

    public void OnPlaced()
    {
    }

    public void Remove(bool blockDrop = false) => Destroy(blockDrop);

    /// <summary>The host's wear update: a piece whose support is under its minimum comes down.</summary>
    public void UpdateWear()
    {
        UpdateSupport();
        if (m_support < MinSupport) Remove();
    }

    /// <summary>
    /// A fixed 100 here; the game takes the maximum support from the piece's material, so stone or
    /// iron pieces hold more.
    /// </summary>
    private float GetMaxSupport() => 100f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Destroy(bool blockDrop)
    {
        m_onDestroyed?.Invoke();
        ZNetScene.instance.Destroy(gameObject);
    }

    /// <summary>The stand-in builds no structure, so it finds no support under a piece.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateSupport() => m_support = 0f;
}

public class Container : MonoBehaviour
{
    public enum PrivacySetting
    {
        Private,
        Public
    }

    public PrivacySetting m_privacy = PrivacySetting.Public;
    public int m_width = 5;
    public int m_height = 2;
    public bool m_autoDestroyEmpty;
    private Inventory m_inventory;
    private bool m_inUse;

    private void Awake()
    {
        m_inventory = new Inventory(m_width, m_height);
        WearNTear wear = GetComponent<WearNTear>();
        if (wear != null) wear.m_onDestroyed += OnDestroyed;
    }

    public Inventory GetInventory() => m_inventory;
    public bool IsInUse() => m_inUse;

    public bool Interact(Humanoid character, bool hold, bool alt)
    {
        if (hold) return false;
        Player player = character as Player;
        if (!CheckAccess(player != null ? player.GetPlayerID() : 0L))
        {
            character.Message(MessageHud.MessageType.Center, "$msg_cantopen");
            return true;
        }
        m_inUse = true;
        return true;
    }

    /// <summary>A private chest lets in its creator alone.</summary>
    private bool CheckAccess(long playerID) => m_privacy != PrivacySetting.Private || GetComponent<Piece>().GetCreator() == playerID;

    /// <summary>Drops its items where it stands, as item drops in the world, and empties it.</summary>
    private void OnDestroyed()
    {
        foreach (ItemDrop.ItemData item in m_inventory.GetAllItems())
        {
            Instantiate(item.m_dropPrefab, transform.position, transform.rotation).GetComponent<ItemDrop>().m_itemData = item.Clone();
            m_inventory.RemoveItem(item, item.m_stack);
        }
    }
}

public class Turret : MonoBehaviour
{
    public string m_name = "";
    public int m_maxAmmo;
    public List<AmmoType> m_allowedAmmo = new List<AmmoType>();
    public List<TrophyTarget> m_configTargets = new List<TrophyTarget>();
    public EffectList m_addAmmoEffect = new EffectList();
    /// <summary>What it aims at; public for the host to see.</summary>
    public Character m_target;
    private ZNetView m_nview;
    private List<Character> m_targetCharacters = new List<Character>();
    private string m_targetsText = "";
    private bool m_haveTarget;

    public class AmmoType
    {
        public ItemDrop m_ammo;
    }

    public class TrophyTarget
    {
        public ItemDrop m_item;
        public List<Character> m_targets = new List<Character>();
    }

    private void Awake()
    {
        m_nview = GetComponent<ZNetView>();
        GetComponent<WearNTear>().m_onDestroyed += OnDestroyed;
        ReadTargets();
    }

    public int GetAmmo() => m_nview.GetZDO().GetInt(ZDOVars.s_ammo);
    public string GetAmmoType() => m_nview.GetZDO().GetString(ZDOVars.s_ammoType);
    public bool HasAmmo() => GetAmmo() > 0;

    /// <summary>The trophies named in the ZDO pick the characters to aim at.</summary>
    private void ReadTargets()
    {
        ZDO zdo = m_nview.GetZDO();
        int count = zdo.GetInt(ZDOVars.s_targets);
        List<TrophyTarget> named = Enumerable.Range(0, count).Select(i => zdo.GetString("target" + i))
            .SelectMany(trophy => m_configTargets.Where(target => target.m_item.m_itemData.m_shared.m_name == trophy)).ToList();
        m_targetCharacters = named.SelectMany(target => target.m_targets).ToList();
        m_targetsText = string.Join(", ", m_targetCharacters.Select(character => character.m_name));
    }

    /// <summary>With no target, aims at the nearest live character (of those it targets, when it names any).</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateTarget(float dt)
    {
        if (m_target) return;
        Character nearest = FindObjectsOfType<Character>()
            .Where(character => !(character is Player) && (m_targetCharacters.Count == 0 || m_targetCharacters.Any(target => target.m_name == character.m_name)))
            .OrderBy(character => Vector3.Distance(character.transform.position, transform.position)).FirstOrDefault();
        if (nearest != null) m_nview.InvokeRPC(ZNetView.Everybody, "RPC_SetTarget", nearest.GetZDOID());
    }

    public void RPC_SetTarget(long sender, ZDOID characterID)
    {
        GameObject found = characterID == ZDOID.None ? null : ZNetScene.instance.FindInstance(characterID);
        m_target = found ? found.GetComponent<Character>() : null;
        m_haveTarget = m_target != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetHoverText() => Localization.instance.Localize(m_name + " (" + GetAmmo() + " / " + m_maxAmmo + ")");

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Interact(Humanoid character, bool hold, bool alt) => false;

    /// <summary>Loads allowed ammo from the user's inventory into the magazine.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UseItem(Humanoid user, ItemDrop.ItemData item)
    {
        AmmoType ammo = m_allowedAmmo.Find(allowed => allowed.m_ammo.m_itemData.m_shared.m_name == item.m_shared.m_name);
        int count = GetAmmo(), load = Math.Min(item.m_stack, m_maxAmmo - count);
        if (ammo == null || load <= 0 || count > 0 && GetAmmoType() != ammo.m_ammo.name) return false;
        user.GetInventory().RemoveItem(item, load);
        m_nview.GetZDO().Set(ZDOVars.s_ammo, count + load);
        m_nview.GetZDO().Set(ZDOVars.s_ammoType, ammo.m_ammo.name);
        return true;
    }

    private void OnDestroyed()
    {
    }
}

public class OfferingBowl : MonoBehaviour
{
    public ItemDrop m_bossItem;
}

public class PrivateArea : MonoBehaviour
{
    private static readonly List<PrivateArea> m_allAreas = new List<PrivateArea>();
    public float m_radius = 32f;

    private void Awake() => m_allAreas.Add(this);

    /// <summary>
    /// Reads the component's enabled flag; the game's ward reads an enabled state kept in its
    /// network object instead.
    /// </summary>
    private bool IsEnabled() => enabled;

    private bool IsInside(Vector3 point, float radius) => Vector3.Distance(transform.position, point) < m_radius + radius;
}
