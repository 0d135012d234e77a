/*
 * Sets up a BepInEx plugin that binds four config entries, hooks changes to three of them to
 * PieceRegistry.RebuildAll, and then applies every Harmony patch in this assembly. Postfixes on
 * ZNetScene.Awake and ObjectDB.Awake both call PieceRegistry.TrySetup, so setup is attempted after
 * each of the two, whichever runs first. A Terminal.InitTerminal postfix adds two console
 * commands: one dumps matching pieces, and one reloads the config file and rebuilds.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace SymmetricalBuildingPieces
{
    [BepInPlugin(Guid, Name, Version)]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "mivitix.symmetricalbuildingpieces";
        public const string Name = "Symmetrical Building Pieces";
        public const string Version = "1.0.0";

        /// <summary>
        /// Static so the patch classes and registry can reach them without a plugin instance; they
        /// are assigned in Awake.
        /// </summary>
        internal static ManualLogSource Log;
        internal static string PluginPath;

        internal static ConfigEntry<string> PieceList;
        internal static ConfigEntry<string> NameSuffix;
        internal static ConfigEntry<PlaneMode> Plane;
        internal static ConfigEntry<float> PlaneOffset;

        /// <summary>
        /// Entries are split by commas; the ':flip' suffix picks the face opposite to the automatic
        /// choice, as the Pieces description explains.
        /// </summary>
        private const string DefaultPieces =
            "woodwall, wood_wall_half, wood_wall_quarter, " +
            "scale_wall_2x2, scale_halfwall_1x2, scale_quarterwall_1x1, " +
            "scale_wall_roof_26:flip, scale_wall_roof_45:flip, scale_wall_roof_67, " +
            "scale_wall_roof_26_upsidedown_flipped, scale_wall_roof_45_upsidedown_flipped, scale_wall_roof_67_upsidedown_flipped, " +
            "ashwood_quarterwall_1x1:flip, ashwood_halfwall_1x2, ashwood_wall_2x2, stave_wall_2x2";

        void Awake()
        {
            Log = Logger;
            PluginPath = Info.Location;

            PieceList = Config.Bind("General", "Pieces", DefaultPieces,
                "Comma-separated vanilla prefab names to make symmetrical copies of.\n" +
                "Add ':+' or ':-' to force which face is kept, or ':flip' for the opposite of auto (default 'auto' keeps the flatter face).\n" +
                "Example: woodwall:+, wood_wall_half:-\n" +
                "Changing a side rebuilds placed pieces live; newly added names apply on next world load.");
            NameSuffix = Config.Bind("General", "NameSuffix", " (Symmetrical)",
                "Text added after the vanilla name in the build menu. Takes effect on restart.");
            Plane = Config.Bind("Advanced", "MirrorPlane", PlaneMode.Pivot,
                "Where the mirror plane sits. Pivot = piece origin. BoundsCenter = middle of the thickness.");
            PlaneOffset = Config.Bind("Advanced", "MirrorPlaneOffset", 0f,
                "Extra offset (metres) of the mirror plane along the wall's thickness axis.");

            // Each of these three changes triggers a full rebuild; NameSuffix has no handler,
            // which matches its note that it applies on restart.
            PieceList.SettingChanged += (_, __) => PieceRegistry.RebuildAll();
            Plane.SettingChanged += (_, __) => PieceRegistry.RebuildAll();
            PlaneOffset.SettingChanged += (_, __) => PieceRegistry.RebuildAll();

            // Patching comes last, so no postfix can run before Log and the config entries are
            // assigned.
            new Harmony(Guid).PatchAll();
        }
    }

    [HarmonyPatch(typeof(ZNetScene), nameof(ZNetScene.Awake))]
    internal static class ZNetSceneAwakePatch
    {
        /// <summary>
        /// Priority.Last runs this postfix after other postfixes on the same method.
        /// </summary>
        [HarmonyPriority(Priority.Last)]
        static void Postfix() => PieceRegistry.TrySetup();
    }

    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
    internal static class ObjectDBAwakePatch
    {
        [HarmonyPriority(Priority.Last)]
        static void Postfix() => PieceRegistry.TrySetup();
    }

    [HarmonyPatch(typeof(Terminal), nameof(Terminal.InitTerminal))]
    internal static class TerminalPatch
    {
        static void Postfix()
        {
            new Terminal.ConsoleCommand("sbp_dump", "[filter] - log Hammer pieces whose prefab or display name contains filter (default 'wall'), with mesh info",
                args =>
                {
                    // args[0] is the command word itself, so "sbp_dump roof" gives the filter
                    // "roof"; any further words are ignored.
                    string filter = args.Length > 1 ? args[1] : "wall";
                    int count = PieceRegistry.Dump(filter);
                    // Context can be null, and then no reply is printed.
                    args.Context?.AddString($"SBP: {count} pieces written to BepInEx/LogOutput.log");
                });
            new Terminal.ConsoleCommand("sbp_rebuild", "- re-read the SBP config and rebuild all symmetrical meshes",
                args =>
                {
                    // Re-reads the file from disk first, so hand edits made while the game runs
                    // are picked up before the rebuild.
                    Plugin.PieceList.ConfigFile.Reload();
                    PieceRegistry.RebuildAll();
                    args.Context?.AddString("SBP: rebuilt");
                });
        }
    }
}
