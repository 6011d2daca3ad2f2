using UnityEngine;
using sfx.lookup;

namespace sfx.playback
{
	//
	// one pooled voice of the SFXManager: plays an event's clip through its own AudioSource
	//
	public class Channel
	{
		// the next channel in the SFXManager's pool of available channels
		public Channel nextAvailable;
		
		// the next channel in the SFXManager's play queue (sorted by timeFinished)
		public Channel nextPlaying;
		
		// the time the current sound ends (never, for a loop)
		public float timeFinished;
		
		private AudioSource _source;
		private SFXEvent _event;
		private float _pitch;
		
		public Channel()
		{
			// each channel owns its own GameObject, so moving the source positions only this
			// voice.
			GameObject go = new GameObject("SFX Channel");
			_source = go.AddComponent<AudioSource>();
		}
		
		public void Play(AudioClip ac, Vector3 p, SFXEvent e, float addedPitch)
		{
			_event = e;
			// the started pitch is kept so SetPitch can scale from it and not compound earlier
			// changes.
			_pitch = e.GetPitch() + addedPitch;
			
			_source.transform.position = p;
			_source.clip = ac;
			_source.volume = e.volume;
			_source.pitch = _pitch;
			_source.loop = e.loop;
			_source.Play();
			
			// a clip at pitch 2 ends in half its length: a 3 s clip finishes 1.5 s from now. Loops
			// get MaxValue, which puts them last in a queue sorted by this time.
			timeFinished = e.loop ? float.MaxValue : Time.time + ac.length / _pitch;
		}
		
		public SFXEvent GetEvent()
		{
			return _event;
		}
		
		// sets the pitch as a factor of the pitch the sound started with
		public void SetPitch(float p)
		{
			_source.pitch = _pitch * p;
		}
		
		// sets the volume as a factor of the event's volume
		public void SetVolume(float v)
		{
			// uses the event of the last Play, so Play must have been called first.
			_source.volume = _event.volume * v;
		}
		
		public void Stop()
		{
			_source.Stop();
		}
	}
}
