// Plain stand-ins for the game, Unity and BepInEx, which can't be had here: only what is called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityEngine
{
    public struct Vector3(float x, float y, float z) { public float x = x, y = y, z = z; }
    public class Object
    {
        public string name;
        /// <summary>
        /// Clones keep the source name here, whereas Unity's Instantiate appends "(Clone)".
        /// </summary>
        public static GameObject Instantiate(GameObject o) => new() { name = o.name, components = o.components.Select(c => (Component)c.MemberwiseClone()).ToList() };
    }
    public class GameObject : Object
    {
        internal List<Component> components = new();
        public T AddComponent<T>() where T : Component, new() { var c = new T(); components.Add(c); return c; }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Searches only the object's own components, whereas Unity also searches its children.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => components.OfType<T>().ToArray();
    }
    public class Component : Object { }
    public class MonoBehaviour : Component { }
    public class MeshFilter : Component { public Mesh sharedMesh; }
    public class Mesh : Object { public Vector3[] vertices; public int[] triangles; }
}

namespace BepInEx
{
    public class BepInPlugin : Attribute { public BepInPlugin(string guid, string name, string version) { } }
    public class BaseUnityPlugin : MonoBehaviour { protected Logging.ManualLogSource Logger = new(); protected Configuration.ConfigFile Config = new(); protected System.Reflection.Assembly Info => GetType().Assembly; }
}

namespace BepInEx.Logging
{
    public class ManualLogSource { public void LogInfo(object o) => Console.WriteLine(o); public void LogWarning(object o) => Console.WriteLine("Warning: " + o); }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        readonly Dictionary<string, Action<string>> entries = new();
        public ConfigEntry<T> Bind<T>(string section, string key, T value, string description)
        {
            var e = new ConfigEntry<T> { ConfigFile = this, Value = value };
            entries[key] = s => e.Value = (T)System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(s);
            return e;
        }
        public void Reload()
        {
            const string path = "BepInEx/config/plugin.cfg";
            foreach (var p in File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)) : [])
                if (p.Length == 2 && entries.TryGetValue(p[0].Trim(), out var set)) set(p[1].Trim());
        }
    }
    public class ConfigEntry<T>
    {
        T value;
        public ConfigFile ConfigFile;
        public event EventHandler SettingChanged;
        public T Value { get => value; set { if (!Equals(this.value, value)) { this.value = value; SettingChanged?.Invoke(this, null); } } }
    }
}

public class ZNetScene : MonoBehaviour { public static ZNetScene instance; public List<GameObject> m_prefabs = new(); public void Awake() => instance = this; public GameObject GetPrefab(string name) => m_prefabs.Find(p => p.name == name); }
public class ObjectDB : MonoBehaviour { public static ObjectDB instance; public List<GameObject> m_items = new(); public void Awake() => instance = this; public GameObject GetItemPrefab(string name) => m_items.Find(p => p.name == name); }
public class ItemDrop : MonoBehaviour { public ItemData m_itemData = new(); public class ItemData { public SharedData m_shared = new(); public class SharedData { public PieceTable m_buildPieces; } } }
public class PieceTable : MonoBehaviour { public List<GameObject> m_pieces = new(); }
public class Piece : MonoBehaviour { public string m_name; }
public class Terminal : MonoBehaviour
{
    static readonly Dictionary<string, Action<ConsoleEventArgs>> commands = new();
    public void InitTerminal() { }
    public void AddString(string text) => Console.WriteLine(text);
    public void TryRunCommand(string line)
    {
        var args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (args.Length > 0 && commands.TryGetValue(args[0], out var run)) run(new() { args = args, Context = this });
    }
    public class ConsoleCommand { public ConsoleCommand(string name, string description, Action<ConsoleEventArgs> action) => commands[name] = action; }
    public class ConsoleEventArgs { internal string[] args; public Terminal Context; public int Length => args.Length; public string this[int i] => args[i]; }
}
