// Plain stand-in for the Unity engine: legacy Animation with named states; curves are stored, not applied.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }

    public class AnimationCurve
    {
        internal float lastTime;

        public int AddKey(float time, float value)
        {
            lastTime = Math.Max(lastTime, time);
            // Always returns 0, whereas Unity returns the index of the added key. Only the latest
            // key time is kept.
            return 0;
        }
    }

    public class AnimationClip : Object
    {
        private readonly List<AnimationCurve> _curves = new List<AnimationCurve>();
        internal float placeholderLength;

        public WrapMode wrapMode { get; set; }

        public float length
        {
            get
            {
                // Takes the larger of placeholderLength and the latest key time of any curve,
                // whereas Unity gives the clip's own length.
                float l = placeholderLength;
                foreach (AnimationCurve c in _curves)
                    l = Math.Max(l, c.lastTime);
                return l;
            }
        }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            _curves.Add(curve);
        }
    }

    public class AnimationState
    {
        internal Animation owner;
        internal AnimationClip clip;

        public string name { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }

        public float length
        {
            get { return clip.length; }
        }

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                if (value && owner != null)
                    Engine.playingAnims.Add(owner);
            }
        }

        private bool _enabled;

        internal void Stop()
        {
            _enabled = false;
            time = 0;
        }

        // Moves the state on by dt; false once it is not playing.
        internal bool Advance(float dt)
        {
            if (!_enabled)
                return false;
            time += dt * speed;
            WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
            if (mode == WrapMode.Loop)
            {
                if (length > 0)
                    time %= length;
            }
            else if (time >= length)
                Stop();
            return _enabled;
        }
    }

    public class Animation : Behaviour
    {
        private List<AnimationState> _states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in _states)
                    if (s.name == name)
                        return s;
                return null;
            }
        }

        public bool isPlaying
        {
            get { return _states.Exists(s => s.enabled); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states.RemoveAll(s => s.name == newName);
            _states.Add(new AnimationState { owner = this, clip = clip, name = newName, wrapMode = clip.wrapMode });
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null)
                return false;
            foreach (AnimationState s in _states)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
                    s.Stop();
            state.enabled = true;
            return true;
        }

        public void CrossFade(string animation)
        {
            // Switches at once with no fade, whereas Unity's CrossFade blends in over a default
            // fade time.
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            // Switches at once and ignores fadeLength, whereas Unity blends over that time.
            Play(animation);
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        public void Stop()
        {
            foreach (AnimationState s in _states)
                s.Stop();
        }

        public void Stop(string name)
        {
            this[name]?.Stop();
        }

        internal bool Advance(float dt)
        {
            bool playing = false;
            foreach (AnimationState s in _states)
                playing |= s.Advance(dt);
            return playing;
        }

        internal override Component CopyFor(GameObject go)
        {
            Animation a = (Animation)base.CopyFor(go);
            a._states = new List<AnimationState>();
            foreach (AnimationState s in _states)
                a.AddClip(s.clip, s.name);
            // as in Unity, an instance that enters the scene plays its default clip
            if (a.playAutomatically)
                a.Play();
            return a;
        }
    }
}
