// Plain stand-in for the Unity engine: the engine's own state, driven by the player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Player")]
[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    /// <summary>
    /// Animations and sounds move on only when AdvancePlayback is called with a frame time, not by
    /// themselves each frame as in Unity. The loops walk copies of the sets, so an entry whose
    /// Advance reports it finished can be removed during the loop.
    /// </summary>
    internal static class Engine
    {
        internal static TextWriter output = Console.Out;
        internal static bool sound;
        internal static Action<MonoBehaviour> awake;

        internal static readonly Dictionary<int, GameObject> scene = new Dictionary<int, GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly HashSet<Animation> playingAnims = new HashSet<Animation>(ReferenceEqualityComparer.Instance);
        internal static readonly HashSet<AudioSource> playingSources = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);

        internal static void Reset()
        {
            scene.Clear();
            behaviours.Clear();
            cameras.Clear();
            playingAnims.Clear();
            playingSources.Clear();
            Object.lastId = 0;
            Time.Reset();
            Input.touches = new Touch[0];
            Resources.Reset();
            Shader.shaders.Clear();
            Random.seed = 0;
        }

        internal static void Register(Component c)
        {
            if (c is Camera cam)
                cameras.Add(cam);
            else if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                awake?.Invoke(b);
            }
        }

        internal static void Unregister(Component c)
        {
            if (c is Camera cam)
                cameras.Remove(cam);
            else if (c is MonoBehaviour b)
                behaviours.Remove(b);
            else if (c is Animation a)
                playingAnims.Remove(a);
            else if (c is AudioSource s)
                playingSources.Remove(s);
        }

        // Advances playing animation states and sounds by the frame time.
        internal static void AdvancePlayback(float delta)
        {
            foreach (Animation a in new List<Animation>(playingAnims))
                if (!a.Advance(delta))
                    playingAnims.Remove(a);
            foreach (AudioSource s in new List<AudioSource>(playingSources))
                if (!s.Advance(delta))
                    playingSources.Remove(s);
        }

        internal static List<GameObject> Visible()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in scene.Values)
            {
                Renderer r = go.GetComponent<Renderer>();
                if (r != null && r.enabled)
                    list.Add(go);
            }
            list.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
            return list;
        }

        internal static void Print(string line)
        {
            output.WriteLine(line);
        }
    }
}
