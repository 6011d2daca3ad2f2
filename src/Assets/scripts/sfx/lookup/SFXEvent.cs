using UnityEngine;

namespace sfx.lookup
{
	//
	// a sound that can be played: one of its assets, with its pitch, volume and play settings
	//
	public class SFXEvent
	{
		// how GetAsset() picks among several assets: any of them, or any but the last one played
		public const int SELECT_RANDOM = 0;
		/// <summary>
		/// any other selection value behaves like SELECT_RANDOM.
		/// </summary>
		public const int SELECT_NO_REPEAT = 2;
		
		public string[] asset;
		public float volume = 1.0f;
		public bool loop;
		public bool music;
		
		// the least time between two plays of this event, and the time before which it cannot play again
		public float blockTime;
		public float timeBlock;
		
		private float _pitch;
		private float _pitchVariance;
		private int _selection;
		private int _last = -1;
		
		public SFXEvent(string[] asset, float pitch, float pitchVariance)
			: this(asset, pitch, pitchVariance, SELECT_RANDOM)
		{
		}
		
		public SFXEvent(string[] asset, float pitch, float pitchVariance, int selection)
		{
			this.asset = asset;
			_pitch = pitch;
			_pitchVariance = pitchVariance;
			_selection = selection;
		}
		
		public string GetAsset()
		{
			int n = asset.Length;
			// Range(1, n) gives 1 to n-1, so the step never lands back on the last index: n=4,
			// last=2, step 3 gives 1. The first play and single-asset events pick uniformly.
			if( _selection == SELECT_NO_REPEAT && n > 1 && _last >= 0 )
				_last = (_last + Random.Range(1, n)) % n;
			else
				_last = Random.Range(0, n);
			return asset[_last];
		}
		
		public float GetPitch()
		{
			// with floats, Range includes both ends: pitch 1 and variance 0.1 give 0.9 to 1.1.
			return _pitch + Random.Range(-_pitchVariance, _pitchVariance);
		}
		
		public void TriggerTimeBlock()
		{
			// Time.time is in seconds since the game started, so blockTime is in seconds too.
			timeBlock = Time.time + blockTime;
		}
	}
}
