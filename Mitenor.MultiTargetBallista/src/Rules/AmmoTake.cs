/*
 * Describes one planned withdrawal from a chest slot, as built by BallistaRules.PlanAmmoPull. A
 * null prefab name becomes empty, so readers never see null.
 */
namespace Mitenor.MultiTargetBallista.Rules
{
    internal readonly struct AmmoTake
    {
        internal AmmoTake(int slotIndex, string prefabName, int amount)
        {
            SlotIndex = slotIndex;
            PrefabName = prefabName ?? "";
            Amount = amount;
        }

        internal int SlotIndex { get; }
        internal string PrefabName { get; }
        internal int Amount { get; }
    }
}
