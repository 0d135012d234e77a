/*
 * Clones each configured building piece once, registers the clone with the scene and the hammer's
 * piece table, and rebuilds the clone's meshes from the vanilla ones: triangles on one side of a z
 * plane are kept and mirrored across it. RebuildAll and Dump see copies only after TrySetup has
 * made them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SymmetricalBuildingPieces;

internal static class PieceRegistry
{
    /// <summary>
    /// Filled only by TrySetup, so each prefab is cloned once.
    /// </summary>
    static readonly Dictionary<string, (GameObject vanilla, GameObject copy)> Copies = new();

    /// <summary>
    /// "a:+, b" gives ["a","+"] and ["b"]; entries with an empty name are dropped.
    /// </summary>
    static IEnumerable<string[]> Entries() =>
        Plugin.PieceList.Value.Split(',').Select(e => e.Split(':').Select(s => s.Trim()).ToArray()).Where(e => e[0] != "");

    static PieceTable Hammer() =>
        ObjectDB.instance?.GetItemPrefab("Hammer")?.GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces;

    static MeshFilter[] Meshes(GameObject o) => o.GetComponentsInChildren<MeshFilter>(true);

    public static void TrySetup()
    {
        var scene = ZNetScene.instance;
        var table = Hammer();
        // Does nothing until the scene and the hammer both exist, so callers may retry later.
        if (scene == null || table == null) return;
        foreach (var e in Entries())
        {
            var prefab = scene.GetPrefab(e[0]);
            if (prefab == null)
            {
                Plugin.Log.LogWarning($"No prefab '{e[0]}' to copy");
                continue;
            }
            if (!Copies.TryGetValue(e[0], out var c))
            {
                Copies[e[0]] = c = (prefab, Object.Instantiate(prefab));
                c.copy.name = e[0] + "_symmetrical";
                c.copy.GetComponent<Piece>().m_name += Plugin.NameSuffix.Value;
                // Otherwise the copy shares mesh objects with the vanilla prefab, and Rebuild
                // would overwrite them.
                foreach (var f in Meshes(c.copy)) f.sharedMesh = new Mesh();
                Rebuild(e);
            }
            foreach (var list in new[] { scene.m_prefabs, table.m_pieces })
                if (!list.Contains(c.copy)) list.Add(c.copy);
        }
    }

    public static void RebuildAll()
    {
        foreach (var e in Entries()) Rebuild(e);
    }

    // The vanilla triangles on one side of a plane across z (the thickness) and their mirror images.
    static void Rebuild(string[] e)
    {
        if (!Copies.TryGetValue(e[0], out var c)) return;
        var side = e.ElementAtOrDefault(1);
        foreach (var (from, to) in Meshes(c.vanilla).Zip(Meshes(c.copy)))
        {
            var v = from.sharedMesh.vertices;
            float p = Plugin.PlaneOffset.Value + (Plugin.Plane.Value == PlaneMode.BoundsCenter ? (v.Min(a => a.z) + v.Max(a => a.z)) / 2 : 0);
            // This is the depth range of the vertices strictly on one side of the plane, or 0 if
            // there are none. For the host's walls with p 0, "+" gives 0 and "-" gives 0.2, so
            // auto keeps "+".
            float Spread(int sign) { var d = v.Select(a => (a.z - p) * sign).Where(x => x > 0).DefaultIfEmpty(); return d.Max() - d.Min(); }
            // Auto keeps the flatter side, "+" on a tie.
            bool plus = side == "+" || side != "-" && Spread(1) <= Spread(-1) != (side == "flip");
            // The mirror of vertex i is at index i + v.Length.
            to.sharedMesh.vertices = v.Concat(v.Select(a => new Vector3(a.x, a.y, 2 * p - a.z))).ToArray();
            // Keeps the triangles whose centroid lies on the chosen side. Each mirror lists
            // corners 0,2,1 because reflection reverses the winding. For the host's walls,
            // triangle 0,1,2 (sum 0.3) stays and 3,5,4 (sum -0.5) is dropped.
            to.sharedMesh.triangles = from.sharedMesh.triangles.Chunk(3).Where(k => k.Sum(i => v[i].z) > 3 * p == plus)
                .SelectMany(k => k.Concat(new[] { k[0], k[2], k[1] }.Select(i => i + v.Length))).ToArray();
        }
    }

    public static int Dump(string filter)
    {
        var pieces = Hammer()?.m_pieces.Where(p => p.name.Contains(filter) || p.GetComponent<Piece>().m_name.Contains(filter)).ToList() ?? new();
        foreach (var p in pieces)
            foreach (var mesh in Meshes(p).Select(f => f.sharedMesh))
            {
                var z = mesh.triangles.Select(i => mesh.vertices[i].z).DefaultIfEmpty();
                Plugin.Log.LogInfo($"{p.name} ({p.GetComponent<Piece>().m_name}): {mesh.triangles.Length / 3} triangles, z {z.Min():0.00} to {z.Max():0.00}");
            }
        return pieces.Count;
    }
}
