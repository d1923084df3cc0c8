// Stand-in for the game's characters and what the player sees: Character, Humanoid, Player,
// MessageHud and GameCamera (whose transform the host points).
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Character : MonoBehaviour
{
    public string m_name = "";
    private Transform m_eye;

    public ZDOID GetZDOID()
    {
        ZNetView view = GetComponent<ZNetView>();
        return view != null && view.IsValid() ? view.GetZDO().m_uid : ZDOID.None;
    }

    /// <summary>Shows a message: the stand-in prints it and keeps the last one.</summary>
    public void Message(MessageHud.MessageType type, string msg, int amount = 0, Sprite icon = null, bool priority = false)
    {
        m_lastMessage = Localization.instance.Localize(msg);
        Console.WriteLine("[" + type + "] " + m_lastMessage);
    }

    /// <summary>The last message shown; public for the host to see.</summary>
    public string m_lastMessage;
}

public class Humanoid : Character
{
    private readonly Inventory m_inventory = new Inventory(8, 4);

    public Inventory GetInventory() => m_inventory;
}

public class Player : Humanoid
{
    /// <summary>Set by the host, as the game sets it from the player's profile.</summary>
    public long m_playerID;
    public float m_maxPlaceDistance = 8f;
    private int m_placeRayMask = ~0;

    public bool PlacementCostDisabled { get; set; }

    public long GetPlayerID() => m_playerID;

    /// <summary>Places a copy of the piece where the player aims. Public for the host, which plays the build input.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryPlacePiece(Piece piece)
    {
        Transform eye = GameCamera.instance.transform;
        Vector3 at = Physics.Raycast(eye.position, eye.forward, out RaycastHit hit, 50f, m_placeRayMask) ? hit.point : eye.position + eye.forward * m_maxPlaceDistance;
        Instantiate(piece.gameObject, at, Quaternion.identity).GetComponent<Piece>().SetCreator(GetPlayerID(), default);
        return true;
    }
}

public class MessageHud
{
    public enum MessageType
    {
        TopLeft = 1,
        Center = 2
    }
}

public class GameCamera : MonoBehaviour
{
    public static GameCamera instance;

    private void Awake() => instance = this;
}
