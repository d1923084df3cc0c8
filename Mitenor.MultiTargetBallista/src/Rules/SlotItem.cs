/*
 * Holds an immutable snapshot of one chest slot for the rules. Empty stands for a vacant slot.
 * Every slot-reading rule in BallistaRules skips a Stack of zero or less.
 */
namespace Mitenor.MultiTargetBallista.Rules
{
    internal readonly struct SlotItem
    {
        internal SlotItem(string prefabName, ItemCategory category, int stack)
        {
            PrefabName = prefabName ?? "";
            Category = category;
            Stack = stack;
        }

        internal string PrefabName { get; }
        internal ItemCategory Category { get; }
        internal int Stack { get; }

        internal static SlotItem Empty => new SlotItem("", ItemCategory.Other, 0);
    }
}
