// Stand-in for the game's items and inventories: ItemDrop with its ItemData, and Inventory, a
// grid of items.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    public class ItemData
    {
        public SharedData m_shared;
        public int m_stack = 1;
        public GameObject m_dropPrefab;

        public ItemData Clone() => (ItemData)MemberwiseClone();

        public enum ItemType
        {
            None,
            Material,
            Consumable,
            Ammo,
            Trophy
        }

        public class SharedData
        {
            public string m_name = "";
            public ItemType m_itemType;
            public int m_maxStackSize = 1;
        }
    }
}

public class Inventory
{
    private readonly int m_width, m_height;
    private readonly ItemDrop.ItemData[] m_slots;

    public Inventory(int width, int height)
    {
        m_width = width;
        m_height = height;
        m_slots = new ItemDrop.ItemData[width * height];
    }

    public int GetWidth() => m_width;
    public int GetHeight() => m_height;
    public ItemDrop.ItemData GetItemAt(int x, int y) => SlotAt(x, y) >= 0 ? m_slots[SlotAt(x, y)] : null;
    public List<ItemDrop.ItemData> GetAllItems() => m_slots.Where(item => item != null).ToList();

    /// <summary>Onto a stack of the same item that has room, else into the first free slot.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddItem(ItemDrop.ItemData item)
    {
        // The whole stack goes onto one existing stack or into one free slot, or is refused. The
        // game's Inventory instead spreads a stack over partial stacks and free slots.
        int slot = FindSlot(item, item.m_stack);
        if (slot < 0) return false;
        if (m_slots[slot] == null) m_slots[slot] = item;
        else m_slots[slot].m_stack += item.m_stack;
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanAddItem(ItemDrop.ItemData item, int stack = -1) => FindSlot(item, stack < 0 ? item.m_stack : stack) >= 0;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanAddItem(GameObject prefab, int stack = -1) => CanAddItem(prefab.GetComponent<ItemDrop>().m_itemData, stack);

    /// <summary>Moves amount of the item into slot (x, y): empty, or a stack of the same item with room.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool MoveItemToThis(Inventory fromInventory, ItemDrop.ItemData item, int amount, int x, int y)
    {
        int slot = SlotAt(x, y);
        ItemDrop.ItemData there = GetItemAt(x, y);
        amount = System.Math.Min(amount, item.m_stack);
        if (slot < 0 || amount <= 0 || there != null && (!SameItem(there, item) || there.m_stack + amount > item.m_shared.m_maxStackSize)) return false;
        fromInventory.RemoveItem(item, amount);
        if (there != null) there.m_stack += amount;
        else
        {
            m_slots[slot] = item.Clone();
            m_slots[slot].m_stack = amount;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MoveItemToThis(Inventory fromInventory, ItemDrop.ItemData item)
    {
        if (AddItem(item.Clone())) fromInventory.RemoveItem(item, item.m_stack);
    }

    public bool RemoveItem(ItemDrop.ItemData item, int amount)
    {
        int slot = System.Array.IndexOf(m_slots, item);
        if (slot < 0) return false;
        item.m_stack -= amount;
        if (item.m_stack <= 0) m_slots[slot] = null;
        return true;
    }

    private int SlotAt(int x, int y) => x >= 0 && x < m_width && y >= 0 && y < m_height ? x + y * m_width : -1;

    private static bool SameItem(ItemDrop.ItemData a, ItemDrop.ItemData b) => a.m_shared.m_name == b.m_shared.m_name;

    private int FindSlot(ItemDrop.ItemData item, int stack)
    {
        int free = System.Array.IndexOf(m_slots, null);
        for (int i = 0; i < m_slots.Length; i++)
            if (m_slots[i] != null && SameItem(m_slots[i], item) && m_slots[i].m_stack + stack <= item.m_shared.m_maxStackSize) return i;
        return free;
    }
}
