// Plain stand-in for the Unity engine: sound clips and sources that keep time but make no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        /// <summary>
        /// Plays no sound: it only resets time, marks the source playing and prints the clip name
        /// when Engine.sound is set.
        /// </summary>
        public void Play()
        {
            time = 0;
            isPlaying = true;
            if (this != null)
                Engine.playingSources.Add(this);
            if (Engine.sound)
                Engine.Print("[sound] " + (clip == null ? "" : clip.name));
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        // Moves playback on by dt real seconds; false once it has stopped.
        internal bool Advance(float dt)
        {
            if (!isPlaying)
                return false;
            float length = clip == null ? 0 : clip.length;
            time += dt * pitch;
            if (time >= length)
            {
                if (loop && length > 0)
                    time %= length;
                else
                    Stop();
            }
            return isPlaying;
        }

        internal override Component CopyFor(GameObject go)
        {
            AudioSource s = (AudioSource)base.CopyFor(go);
            s.Stop();
            return s;
        }
    }
}
