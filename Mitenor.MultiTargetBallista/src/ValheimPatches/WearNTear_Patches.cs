/*
 * Before a WearNTear is destroyed it is passed to LinkedChestBreak.MoveToStoredPosition. After
 * each support update, hidden chests have their support set back to the maximum.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(WearNTear), "Destroy")]
  internal static class WearNTear_Destroy_Patch
  {
    private static void Prefix(WearNTear __instance)
    {
      LinkedChestBreak.MoveToStoredPosition(__instance);
    }
  }
  [HarmonyPatch(typeof(WearNTear), "UpdateSupport")]
  internal static class WearNTear_UpdateSupport_Patch
  {
    private static void Postfix(WearNTear __instance)
    {
      ZNetView view = __instance.GetComponent<ZNetView>();
      if (HiddenChestLink.IsHidden(view))
        HiddenChestAppearance.HoldFullSupport(__instance);
    }
  }
}
