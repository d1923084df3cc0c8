/*
 * Fills the boss trophy name set once ZNetScene has woken and its prefab list exists.
 */
using HarmonyLib;
using Mitenor.MultiTargetBallista.ValheimData;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(ZNetScene), "Awake")]
  internal static class ZNetScene_Awake_Patch
  {
    private static void Postfix()
    {
      BossTrophyCatalog.Remember();
    }
  }
}
