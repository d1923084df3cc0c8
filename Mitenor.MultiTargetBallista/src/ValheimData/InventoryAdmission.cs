/*
 * Decides whether an item may enter an inventory, for the Harmony prefixes on Inventory. Evaluate
 * stops with false only when the inventory belongs to a registered hidden chest, that chest's
 * turret is found, and ItemClassifier rejects the item. Apply writes that result and returns
 * whether the original method runs.
 */
namespace Mitenor.MultiTargetBallista.ValheimData
{
  internal static class InventoryAdmission
  {
    internal readonly struct Decision
    {
      private Decision(bool runOriginal, bool result)
      {
        RunOriginal = runOriginal;
        Result = result;
      }
      internal bool RunOriginal { get; }
      internal bool Result { get; }
      internal static Decision Continue()
      {
        // Result is ignored whenever RunOriginal is true.
        return new Decision(true, false);
      }
      internal static Decision Stop(bool result)
      {
        return new Decision(false, result);
      }
    }
    internal static bool Apply(Decision decision, ref bool result)
    {
      if (!decision.RunOriginal)
        result = decision.Result;
      return decision.RunOriginal;
    }
    internal static Decision Evaluate(Inventory inventory, ItemDrop.ItemData item)
    {
      Container container = HiddenChestLink.FindByInventory(inventory);
      if (container == null)
        return Decision.Continue();
      Turret target = HiddenChestLink.FindTurret(container);
      if (target != null && !ItemClassifier.IsAllowed(target, item))
        return Decision.Stop(false);
      return Decision.Continue();
    }
  }
}
