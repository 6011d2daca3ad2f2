// Plain stand-in for the Unity player: builds the scene, runs frames of 1/30 s and feeds one finger's touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public class GamePlayer
    {
        public const float FRAME = 1 / 30f;

        private readonly string _dataDir;
        private readonly bool _sound;
        private readonly TextWriter _output;
        private readonly Dictionary<Type, MethodInfo[]> _methods = new Dictionary<Type, MethodInfo[]>();
        private Vector2? _finger;

        public object Main { get; private set; }

        public GamePlayer(string dataDir, bool sound, TextWriter output)
        {
            _dataDir = dataDir;
            _sound = sound;
            _output = output;
        }

        public void Start()
        {
            Engine.Reset();
            Engine.output = _output;
            Engine.sound = _sound;
            Engine.awake = b => Call(b, 0);
            Directory.CreateDirectory(_dataDir);
            Application.persistentDataPath = Path.GetFullPath(_dataDir);
            _finger = null;
            new GameObject("Main Camera").AddComponent<Camera>();
            new GameObject("Gui Camera").AddComponent<Camera>();
            Type main = Assembly.Load("Assembly-CSharp").GetType("main", true);
            Main = new GameObject("main").AddComponent(main);
            StartBehaviours();
        }

        public void Frame()
        {
            Frame(new Touch[0]);
        }

        private void Frame(Touch[] touches)
        {
            // Every frame advances time by exactly FRAME, whereas Unity's frame times vary.
            Time.Advance(FRAME);
            Input.touches = touches;
            StartBehaviours();
            foreach (MonoBehaviour b in Engine.behaviours.ToArray())
                if (b != null && b.enabled)
                    Call(b, 2);
            foreach (MonoBehaviour b in Engine.behaviours.ToArray())
                if (b != null && b.enabled)
                    Call(b, 3);
            // Animations advance after LateUpdate here, whereas Unity evaluates animations between
            // Update and LateUpdate.
            Engine.AdvancePlayback(FRAME);
        }

        // Frames for s seconds; a held finger reports Stationary.
        public void Wait(float s)
        {
            for (int i = (int)Math.Round(s / FRAME); i > 0; --i)
                if (_finger.HasValue)
                    Frame(Finger(TouchPhase.Stationary, _finger.Value.x, _finger.Value.y));
                else
                    Frame();
        }

        public void Down(float x, float y)
        {
            _finger = new Vector2(x, y);
            Frame(Finger(TouchPhase.Began, x, y));
        }

        public void Move(float x, float y)
        {
            _finger = new Vector2(x, y);
            Frame(Finger(TouchPhase.Moved, x, y));
        }

        public void Up(float x, float y)
        {
            _finger = null;
            Frame(Finger(TouchPhase.Ended, x, y));
        }

        public void Tap(float x, float y)
        {
            Down(x, y);
            Up(x, y);
        }

        // What would be drawn: the name and world position of each visible object.
        public List<string> Screen()
        {
            List<string> lines = new List<string>();
            foreach (GameObject go in Engine.Visible())
                lines.Add(go.name + " " + go.transform.position);
            return lines;
        }

        // Runs one script line; false on quit.
        public bool Run(string commandLine)
        {
            string[] t = commandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (t.Length == 0 || t[0].StartsWith("#"))
                return true;
            switch (t[0])
            {
                case "quit":
                    return false;
                case "wait":
                    Wait(Number(t, 1));
                    break;
                case "down":
                    Down(Number(t, 1), Number(t, 2));
                    break;
                case "move":
                    Move(Number(t, 1), Number(t, 2));
                    break;
                case "up":
                    Up(Number(t, 1), Number(t, 2));
                    break;
                case "tap":
                    Tap(Number(t, 1), Number(t, 2));
                    break;
                case "screen":
                    foreach (string line in Screen())
                        _output.WriteLine(line);
                    break;
                default:
                    _output.WriteLine("unknown command: " + commandLine.Trim());
                    break;
            }
            return true;
        }

        public void RunScript(TextReader script)
        {
            string line;
            while ((line = script.ReadLine()) != null && Run(line))
            {
            }
        }

        private static float Number(string[] t, int i)
        {
            return float.Parse(t[i], CultureInfo.InvariantCulture);
        }

        private static Touch[] Finger(TouchPhase phase, float x, float y)
        {
            // Touches carry only fingerId, position and phase; Unity also fills deltaPosition,
            // deltaTime and tapCount.
            return new[] { new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase } };
        }

        private void StartBehaviours()
        {
            // Start is called whether or not the behaviour is enabled; Unity calls Start only once
            // a script is enabled.
            foreach (MonoBehaviour b in Engine.behaviours.ToArray())
                if (!b.started && b != null)
                {
                    b.started = true;
                    Call(b, 1);
                }
        }

        // Calls Awake (0), Start (1), Update (2) or LateUpdate (3) if the behaviour has it; an exception is logged, as Unity does.
        private void Call(MonoBehaviour b, int which)
        {
            MethodInfo[] m;
            if (!_methods.TryGetValue(b.GetType(), out m))
            {
                m = Array.ConvertAll(new[] { "Awake", "Start", "Update", "LateUpdate" }, name => b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null));
                _methods.Add(b.GetType(), m);
            }
            try
            {
                m[which]?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                _output.WriteLine(e.InnerException);
            }
        }
    }
}
