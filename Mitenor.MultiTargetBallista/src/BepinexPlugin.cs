/*
 * Entry point. Awake loads settings through ModConfig.Load and, only when that returns true,
 * applies all Harmony patches in this assembly under the plugin Guid.
 */
using BepInEx;
using Mitenor.MultiTargetBallista.Configuration;

namespace Mitenor.MultiTargetBallista
{
  [BepInPlugin(Guid, "Multi Target Ballista", "1.0.8")]
  public sealed class BepinexPlugin : BaseUnityPlugin
  {
    public const string Guid = "mitenor.multitargetballista";
    private void Awake()
    {
      if (!ModConfig.Load(Config))
      {
        Logger.LogInfo("Multi Target Ballista is disabled.");
        return;
      }
      new HarmonyLib.Harmony(Guid).PatchAll();
      Logger.LogInfo("Multi Target Ballista loaded.");
    }
  }
}
