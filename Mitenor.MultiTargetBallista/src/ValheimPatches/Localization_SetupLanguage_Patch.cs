/*
 * Adds this plugin's translations to the game's Localization after SetupLanguage and on each
 * language change. It passes the plugin's own folder and "mb" to LanguageFiles.Apply.
 */
using HarmonyLib;
using Mitenor.Utils.Localization;
using System.IO;
using System.Reflection;

namespace Mitenor.MultiTargetBallista.ValheimPatches
{
  [HarmonyPatch(typeof(Localization), "SetupLanguage")]
  internal static class Localization_SetupLanguage_Patch
  {
    private static void Postfix(Localization __instance)
    {
      // Unsubscribing first stops repeated SetupLanguage calls from adding the handler more than
      // once.
      Localization.OnLanguageChange -= OnLanguageChanged;
      Localization.OnLanguageChange += OnLanguageChanged;
      Apply(__instance, __instance.GetSelectedLanguage());
    }
    private static void OnLanguageChanged()
    {
      if (Localization.instance != null)
        Apply(Localization.instance, Localization.instance.GetSelectedLanguage());
    }
    private static void Apply(Localization localization, string language)
    {
      string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      LanguageFiles.Apply(localization, language, directory, "mb");
    }
  }
}
