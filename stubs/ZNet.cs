// Stand-in for the game's network objects: ZDOID, ZDO (the saved state of an object), ZDOVars,
// ZNetView and ZNetScene. One peer, this one, owns everything.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public struct ZDOID
{
    private readonly long m_id;

    public ZDOID(long id) => m_id = id;

    public static ZDOID None => default;
    public static bool operator ==(ZDOID a, ZDOID b) => a.m_id == b.m_id;
    public static bool operator !=(ZDOID a, ZDOID b) => a.m_id != b.m_id;
    public override bool Equals(object obj) => obj is ZDOID other && other == this;
    public override int GetHashCode() => m_id.GetHashCode();
}

public static class ZDOVars
{
    public static readonly string s_ammo = "ammo";
    public static readonly string s_ammoType = "ammoType";
    public static readonly string s_targets = "targets";
    public static readonly string s_cheated = "cheated";
}

public class ZDO
{
    private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
    public ZDOID m_uid;
    /// <summary>The prefab it was made for, and its pose: what a reload recreates it from.</summary>
    public string m_prefab;
    public Vector3 m_position;
    public Quaternion m_rotation;

    /// <summary>Takes the bool, int, long, string, Vector3 and ZDOID values that the callers set.</summary>
    public void Set(string name, object value) => m_values[name] = value;
    public void SetPosition(Vector3 position) => m_position = position;

    private T Get<T>(string name, T defaultValue) => m_values.TryGetValue(name, out object value) && value is T typed ? typed : defaultValue;
    public bool GetBool(string name, bool defaultValue = false) => Get(name, defaultValue);
    public int GetInt(string name, int defaultValue = 0) => Get(name, defaultValue);
    public long GetLong(string name, long defaultValue = 0L) => Get(name, defaultValue);
    public string GetString(string name, string defaultValue = "") => Get(name, defaultValue);
    public Vector3 GetVec3(string name, Vector3 defaultValue) => Get(name, defaultValue);
    public ZDOID GetZDOID(string name) => Get(name, ZDOID.None);
}

public class ZNetView : MonoBehaviour
{
    public static long Everybody = 0L;
    private ZDO m_zdo;

    /// <summary>Takes the saved ZDO that the scene hands on, else makes a new one.</summary>
    private void Awake()
    {
        m_zdo = ZNetScene.instance.Register(this);
    }

    public bool IsValid() => m_zdo != null;
    public ZDO GetZDO() => m_zdo;
    public bool IsOwner() => IsValid();
    public void ClaimOwnership()
    {
    }

    /// <summary>Calls the method of that name on the object's components, sender id first.</summary>
    public void InvokeRPC(long target, string method, params object[] parameters)
    {
        object[] arguments = new object[] { 0L }.Concat(parameters).ToArray();
        foreach (Component component in GetComponentsInChildren<Component>())
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, arguments);
    }

    public void SetLocalScale(Vector3 scale) => transform.localScale = scale;
}

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance;
    public List<GameObject> m_prefabs = new List<GameObject>();
    private readonly Dictionary<ZDOID, ZDO> m_zdos = new Dictionary<ZDOID, ZDO>();
    private readonly Dictionary<ZDOID, GameObject> m_instances = new Dictionary<ZDOID, GameObject>();
    private ZDO m_handOn;
    private long m_nextID;

    private void Awake()
    {
        instance = this;
        GameContent.Build(m_prefabs);
    }

    public GameObject GetPrefab(string name) => m_prefabs.Find(prefab => prefab.name == name);

    public GameObject FindInstance(ZDOID id) => m_instances.TryGetValue(id, out GameObject found) && found ? found : null;

    /// <summary>Gone, with its ZDO.</summary>
    public void Destroy(GameObject go)
    {
        ZNetView view = go.GetComponent<ZNetView>();
        if (view != null && view.IsValid()) m_zdos.Remove(view.GetZDO().m_uid);
        Unload(go);
    }

    /// <summary>For a reload: the object goes, its ZDO stays.</summary>
    public void Unload(GameObject go)
    {
        ZNetView view = go.GetComponent<ZNetView>();
        if (view != null && view.IsValid()) m_instances.Remove(view.GetZDO().m_uid);
        Object.Destroy(go);
    }

    /// <summary>For a reload: the object again, from its saved ZDO.</summary>
    public GameObject CreateObject(ZDOID id)
    {
        m_handOn = m_zdos[id];
        return Instantiate(GetPrefab(m_handOn.m_prefab), m_handOn.m_position, m_handOn.m_rotation);
    }

    internal ZDO Register(ZNetView view)
    {
        ZDO zdo = m_handOn ?? new ZDO
        {
            m_uid = new ZDOID(++m_nextID),
            m_prefab = view.name.Replace("(Clone)", ""),
            m_position = view.transform.position,
            m_rotation = view.transform.rotation
        };
        m_handOn = null;
        m_zdos[zdo.m_uid] = zdo;
        m_instances[zdo.m_uid] = view.gameObject;
        return zdo;
    }
}
