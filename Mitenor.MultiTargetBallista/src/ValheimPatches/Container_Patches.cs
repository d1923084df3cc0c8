/*
 * Hooks the container lifecycle. After Awake, a chest flagged hidden is tracked, made invisible
 * and registered by its inventory. After OnDestroyed, every container is passed to
 * LinkedChestBreak.Detach.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Container), "Awake")]
  internal static class Container_Awake_Patch
  {
    private static void Postfix(Container __instance)
    {
      ZNetView view = __instance.GetComponent<ZNetView>();
      if (!HiddenChestLink.IsHidden(view))
        return;
      HiddenChestLink.TrackLoadedChest(__instance);
      HiddenChestAppearance.Apply(__instance.gameObject);
      HiddenChestLink.Register(__instance);
    }
  }
  [HarmonyPatch(typeof(Container), "OnDestroyed")]
  internal static class Container_OnDestroyed_Patch
  {
    private static void Postfix(Container __instance)
    {
      LinkedChestBreak.Detach(__instance);
    }
  }
}
