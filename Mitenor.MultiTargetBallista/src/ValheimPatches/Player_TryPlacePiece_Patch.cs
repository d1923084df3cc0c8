/*
 * Intercepts piece placement. When the piece is an enabled chest type and PieceAim yields a
 * targeted turret, the chest is attached to that ballista instead of being placed normally.
 * Placement is refused with a centre message if the turret is already linked or the ward owners do
 * not allow this player. Other pieces, or no target, fall through to the game's placement.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.Configuration;
using Mitenor.MultiTargetBallista.Rules;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Player), "TryPlacePiece")]
  internal static class Player_TryPlacePiece_Patch
  {
    private static bool Prefix(Player __instance, Piece piece, ref bool __result)
    {
      if (piece == null)
        return true;
      // The enabled list is parsed from config on each placement attempt.
      System.Collections.Generic.HashSet<string> enabled = BallistaRules.ParseList(ModConfig.EnabledChests);
      if (!BallistaRules.IsEnabledChest(piece.gameObject.name, enabled))
        return true;
      if (!PieceAim.TryGetTurret(__instance, out Turret target))
        return true;
      if (HiddenChestLink.HasLink(target))
      {
        __instance.Message(MessageHud.MessageType.Center, Localization.instance.Localize(ModText.AlreadyHasInventory), 0, null, false);
        __result = false;
        return false;
      }
      if (!BallistaRules.PlayerMayAttach(WardCoverage.OwnerIds(target.transform.position), __instance.GetPlayerID()))
      {
        __instance.Message(MessageHud.MessageType.Center, Localization.instance.Localize(ModText.WardOwner), 0, null, false);
        __result = false;
        return false;
      }
      __result = ChestAttacher.TryAttach(__instance, piece, target);
      return false;
    }
  }
}
