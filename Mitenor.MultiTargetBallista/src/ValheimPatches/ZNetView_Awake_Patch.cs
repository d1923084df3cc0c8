/*
 * Applies the hidden look as soon as a flagged object's network view wakes, and tracks the object
 * when it has a Container, apart from the Container Awake hook.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(ZNetView), "Awake")]
  internal static class ZNetView_Awake_Patch
  {
    private static void Postfix(ZNetView __instance)
    {
      if (__instance == null || !HiddenChestLink.IsHidden(__instance))
        return;
      HiddenChestAppearance.Apply(__instance.gameObject);
      Container container = __instance.GetComponent<Container>();
      if (container != null)
        HiddenChestLink.TrackLoadedChest(container);
    }
  }
}
