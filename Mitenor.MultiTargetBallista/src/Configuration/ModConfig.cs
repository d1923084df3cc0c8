/*
 * Reads four settings from the General section of a BepInEx config file and keeps three of them in
 * static properties that other code reads later. Load must run before those properties are used,
 * because until then they hold empty strings and false.
 */
using BepInEx.Configuration;

namespace Mitenor.MultiTargetBallista.Configuration
{
    internal static class ModConfig
    {
        internal static string EnabledChests { get; private set; } = "";
        internal static bool AmmoFromFirstSlotOnly { get; private set; }
        internal static string InventoryContents { get; private set; } = "";

        /// <summary>
        /// Returns the Enable setting instead of storing it, so the caller decides whether to go
        /// on. The inventory csv string is kept raw, and ItemClassifier.IsAllowed parses it on each
        /// use.
        /// </summary>
        internal static bool Load(ConfigFile config)
        {
            bool enabled = config.Bind("General", "Enable", true,
                "Enables or disables this mod (requires game/server restart)").Value;
            EnabledChests = config.Bind("General", "Enabled_chests", "piece_chest_private, piece_chest_grausten", "Types of containers that may be used. Accepted values (in csv format): \"piece_chest_private\", \"piece_chest_wood\", \"piece_chest_iron\", \"piece_chest_blackmetal\", \"piece_chest_grausten\", \"piece_chest_barrel\"").Value;
            AmmoFromFirstSlotOnly = config.Bind("General", "Ammo_from_first_slot_only", false, "Makes the ballista pull ammo only from the first slot of the container. false to pull from any slots.").Value;
            InventoryContents = config.Bind("General", "Inventory_contents", "ammo, trophies, boss_trophies", "What may be placed inside the containers. Accepted values (in csv format): \"ammo, trophies, boss_trophies\"").Value;
            return enabled;
        }
    }
}
