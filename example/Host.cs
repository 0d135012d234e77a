#:project ../src/SymmetricalBuildingPieces.csproj
#:property PublishAot=false
// The host's part: starts the plug-in, loads a world, runs typed console commands.
using System.Reflection;
using SymmetricalBuildingPieces;
using UnityEngine;

typeof(Plugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(new GameObject().AddComponent<Plugin>(), null);

// Walls: a flat face at z 0.1, a sloped one behind from -0.1 to -0.3.
var mesh = new Mesh { vertices = [new(0, 0, .1f), new(1, 0, .1f), new(0, 1, .1f), new(0, 0, -.1f), new(1, 0, -.1f), new(0, 1, -.3f)], triangles = [0, 1, 2, 3, 5, 4] };
var scene = new ZNetScene();
foreach (var name in new[] { "woodwall", "scale_wall_roof_26" })
{
    var wall = new GameObject { name = name };
    wall.AddComponent<Piece>().m_name = name;
    wall.AddComponent<MeshFilter>().sharedMesh = mesh;
    scene.m_prefabs.Add(wall);
}
var hammer = new GameObject { name = "Hammer" };
hammer.AddComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces = new() { m_pieces = [.. scene.m_prefabs] };
scene.Awake();
new ObjectDB { m_items = [hammer] }.Awake();
var terminal = new Terminal();
terminal.InitTerminal();
while (Console.ReadLine() is string line) terminal.TryRunCommand(line);
