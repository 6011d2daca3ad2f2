// Plain stand-in for the Unity engine: Resources.Load over the placeholder files in the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        // Every path that found no file, in order, once each.
        internal static readonly List<string> missing = new List<string>();

        internal static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Reset()
        {
            _cache.Clear();
            missing.Clear();
        }

        public static Object Load(string path)
        {
            Object asset;
            if (!_cache.TryGetValue(path, out asset))
            {
                asset = Read(path);
                if ((object)asset == null && !missing.Contains(path))
                    missing.Add(path);
                else if ((object)asset != null)
                    asset.name = Path.GetFileName(path);
                _cache[path] = asset;
            }
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> e in _cache)
                if (ReferenceEquals(e.Value, assetToUnload))
                {
                    _cache.Remove(e.Key);
                    return;
                }
        }

        private static Object Read(string path)
        {
            string file = Path.Combine(folder, path);
            if (File.Exists(file + ".txt"))
                return new TextAsset { text = File.ReadAllText(file + ".txt") };
            if (File.Exists(file + ".png"))
            {
                byte[] png = File.ReadAllBytes(file + ".png");
                // The texture carries only the width and height read from the PNG header's
                // big-endian fields at bytes 16 and 20, with no pixels, unlike a texture loaded by
                // Unity, which holds the image itself.
                return new Texture2D { width = BigEndian(png, 16), height = BigEndian(png, 20) };
            }
            if (File.Exists(file + ".wav"))
                return new AudioClip { length = WavLength(File.ReadAllBytes(file + ".wav")) };
            if (File.Exists(file + ".prefab"))
                return Prefab(Path.GetFileName(path), File.ReadAllLines(file + ".prefab"));
            return null;
        }

        private static int BigEndian(byte[] b, int at)
        {
            return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
        }

        // Seconds of sound: the data chunk's size over the fmt chunk's bytes per second.
        private static float WavLength(byte[] wav)
        {
            int bytesPerSecond = 0;
            for (int at = 12; at + 8 <= wav.Length;)
            {
                string id = Encoding.ASCII.GetString(wav, at, 4);
                int size = BitConverter.ToInt32(wav, at + 4);
                if (id == "fmt ")
                    bytesPerSecond = BitConverter.ToInt32(wav, at + 16);
                else if (id == "data")
                    return bytesPerSecond > 0 ? (float)size / bytesPerSecond : 0;
                at += 8 + size + (size & 1);
            }
            return 0;
        }

        // A placeholder prefab: one line per animation clip, "name seconds [loop]".
        private static GameObject Prefab(string name, string[] lines)
        {
            GameObject go = new GameObject(name, false);
            // Every placeholder prefab gets a MeshRenderer with a Diffuse material and an
            // Animation holding the listed clips, whatever the shipped prefab contains; in Unity
            // the loaded prefab keeps the components it was saved with.
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
            Animation anim = go.AddComponent<Animation>();
            foreach (string line in lines)
            {
                string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length < 2 || t[0].StartsWith("#"))
                    continue;
                AnimationClip clip = new AnimationClip { name = t[0], placeholderLength = float.Parse(t[1], CultureInfo.InvariantCulture) };
                clip.wrapMode = t.Length > 2 && t[2] == "loop" ? WrapMode.Loop : WrapMode.Once;
                anim.AddClip(clip, clip.name);
                if (anim.clip == null)
                    anim.clip = clip;
            }
            return go;
        }
    }
}
