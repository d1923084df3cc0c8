/*
 * Checks the plugin's start, its config and its localization. Host starts the plugin once, with
 * Enable = true, before any test, and StartOutput keeps what that start printed. The disabled case
 * starts a second plugin from another folder and afterwards must restore the config path and
 * ModConfig, because tests run one at a time and share that state. The language tests write csv
 * files, either next to the plugin assembly or to a temp file, and delete them afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using Mitenor.MultiTargetBallista.Configuration;
using Mitenor.Utils.Localization;
using UnityEngine;
using Xunit;

namespace Mitenor.MultiTargetBallista.Tests
{
    public class StartTests
    {
        /// <summary>
        /// This method is patched by the plugin, so its Harmony patch info shows whether the
        /// patches were applied.
        /// </summary>
        private static readonly MethodBase TryPlacePiece = AccessTools.Method(typeof(Player), "TryPlacePiece");

        [Fact]
        public void EnabledPluginAppliesItsPatchesAndReadsItsConfig()
        {
            Assert.Contains("[Info   :Multi Target Ballista] Multi Target Ballista loaded.", Host.StartOutput);
            Assert.Contains(BepinexPlugin.Guid, Harmony.GetPatchInfo(TryPlacePiece).Owners);
            Assert.Equal("piece_chest_iron, \"piece_chest_private\"", ModConfig.EnabledChests);
        }

        [Fact]
        public void DisabledPluginAppliesNoPatchesAndStillReadsTheOtherSettings()
        {
            string folder = Path.GetDirectoryName(Host.ConfigFile) + "-disabled";
            // The prefix count is taken before the disabled start, so any prefix that start added
            // would show up as a difference.
            int prefixes = Harmony.GetPatchInfo(TryPlacePiece).Prefixes.Count;
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, BepinexPlugin.Guid + ".cfg"),
                "[General]\nEnable = false\nEnabled_chests = piece_chest_wood\nAmmo_from_first_slot_only = true\nInventory_contents = trophies\n");
            Paths.ConfigPath = folder;
            try
            {
                string output = Host.Capture(() => new GameObject("BepInEx").AddComponent<BepinexPlugin>());
                Assert.Contains("[Info   :Multi Target Ballista] Multi Target Ballista is disabled.", output);
                Assert.DoesNotContain("loaded.", output);
                Assert.Equal(prefixes, Harmony.GetPatchInfo(TryPlacePiece).Prefixes.Count);
                // Even with Enable off, the other three settings are read from the new file.
                Assert.Equal(("piece_chest_wood", true, "trophies"), (ModConfig.EnabledChests, ModConfig.AmmoFromFirstSlotOnly, ModConfig.InventoryContents));
            }
            finally
            {
                // Restores the folder and the settings from Host's file, which the remaining tests
                // rely on.
                Paths.ConfigPath = Path.GetDirectoryName(Host.ConfigFile);
                ModConfig.Load(new ConfigFile(Host.ConfigFile));
            }
        }

        [Fact]
        public void PluginWordsComeFromTheSelectedLanguagesFileElseEnglish()
        {
            // Reading Host.Scene runs Host's static setup, which starts the plugin before
            // Localization.instance is used.
            Assert.NotNull(Host.Scene);
            Localization localization = Localization.instance;
            string testish = Path.Combine(Path.GetDirectoryName(typeof(BepinexPlugin).Assembly.Location), "Testish.csv");
            File.WriteAllText(testish, "4=Kiste öffnen\n");
            try
            {
                // The Testish file defines only id 4, so within one string $mb_1 is left as is
                // while $mb_4 is translated. An unknown language gives English throughout.
                Assert.Equal("This ballista already has a chest.", localization.Localize("$mb_1"));
                localization.SetLanguage("Testish");
                Assert.Equal("Kiste öffnen, $mb_1", localization.Localize("$mb_4, $mb_1"));
                localization.SetLanguage("Klingon");
                Assert.Equal("Open chest", localization.Localize("$mb_4"));
            }
            finally
            {
                File.Delete(testish);
                localization.SetLanguage("English");
            }
        }

        [Fact]
        public void LanguageFileLinesGiveTheirIdsAndTexts()
        {
            string file = Path.GetTempFileName();
            // Dropped lines: a comment, a line with no id, a line with no '=', and a non-number
            // id. Spaces around the id and text are trimmed. A quoted text loses its outer quotes
            // and doubled quotes become one. Text after the first '=' is kept whole. A repeated id
            // stays as its own entry, and an unclosed quote is kept as written.
            File.WriteAllText(file, "# comment\n=no id\nno split\nx=no number\n 7 = \"a \"\"b\"\"\" \n8=a=b\n7=again\n9=\"lone\n");
            var expected = new[]
            {
                new KeyValuePair<int, string>(7, "a \"b\""), new KeyValuePair<int, string>(8, "a=b"),
                new KeyValuePair<int, string>(7, "again"), new KeyValuePair<int, string>(9, "\"lone")
            };
            Assert.Equal(expected, LanguageFiles.Read(file));
            File.Delete(file);
        }
    }
}
