/*
 * Loads a level text resource and plays it back beat by beat. Load reads the bpm, speed, pattern
 * and wave blocks, lets each pattern resolve its wave names through the id dictionary, and assigns
 * the patterns named in, auto and out. StartSpawns must run after Load. Update then steps through
 * in, auto and out one beat at a time, lets inserted dynamic waves take over from the default
 * pattern, and returns true only when out finishes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace game.level
{
	public class Level
	{
		private int _bpm;

		// data for the entire level. many stats.
		private List<Pattern> _patterns;

		private Pattern _in;
		private Pattern _out;
		private Pattern _auto;

		private List<Wave> _waves;

		private Dictionary<string, Wave> _waveData;
		/// <summary>
		/// Level length in seconds. It stays 1 until StartSpawns computes it.
		/// </summary>
		public float totalLength = 1;

		// data used while spawning
		private float _spawnTime;
		/// <summary>
		/// Seconds per beat, so 120 bpm gives 0.5.
		/// </summary>
		private float _spawnStep;
		private Pattern _spawnPattern;
		/// <summary>
		/// Inserted waves, front first. While any remain, the default pattern and progress are
		/// paused.
		/// </summary>
		private List<Wave> _dynamicWaves = new List<Wave>();

		public float currentProgress = 0;
		/// <summary>
		/// Seconds of progress to skip when the level starts partway through.
		/// </summary>
		private float _progressStart = 0;

		public int speed
		{
			get;
			set;
		}

		public Level()
		{
		}

		public void Dispose()
		{
			for (int i = 0; i < _patterns.Count; i++)
			{
				_patterns[i].Dispose();
			}
			_patterns = null;

			_in = null;
			_out = null;
			_auto = null;

			_spawnPattern = null;

			for (int i = 0; i < _waves.Count; i++)
			{
				_waves[i].Dispose();
			}
			_waves = null;
			_waveData = null;


			for (int i = 0; i < _dynamicWaves.Count; i++)
			{
				_dynamicWaves[i].Dispose();
			}
			_dynamicWaves = null;
		}

		public void StartSpawns(float percentStart)
		{
			_spawnStep = 60f / _bpm;
			_spawnPattern = _in;
			_in.StartSpawns(_bpm);
			_auto.StartSpawns(_bpm);
			_out.StartSpawns(_bpm);
			_spawnTime = 0;
			currentProgress = 0;
			// For example, spawn lengths 16, 64 and 16 at 120 bpm give 96 times 0.5 = 48 s, and a
			// percentStart of 0.5 then skips to 24 s.
			totalLength = (_in.spawnLength + _auto.spawnLength + _out.spawnLength) * _spawnStep;
			_progressStart = percentStart * totalLength;
		}

		public bool Update(GameMode mode,float deltaTime)
		{
			_spawnTime += deltaTime;
			// handle if we are starting up the spawns in the middle of the level
			// we advance a step forward when we start, and go back one step when we finish.
			// this simulates the level 'starting' anywhere.
			while (currentProgress < _progressStart)
			{
				// Fast-forwards without spawning: each step skips one beat, and a true result from
				// SkipNextSpawn moves on to the next pattern.
				currentProgress += _spawnStep;
				if (_spawnPattern.SkipNextSpawn())
				{
					if (_spawnPattern == _in)
					{
						_spawnPattern = _auto;
						_spawnPattern.StartSpawns(_bpm);
					}
					else if (_spawnPattern == _auto)
					{
						_spawnPattern = _out;
						_spawnPattern.StartSpawns(_bpm);

					}
					else if (_spawnPattern == _out)
					{
						// Takes back the last step so progress does not go past the end.
						currentProgress -= _spawnStep;
						return true;
					}
				}
			}

			// A long frame can cover several beats, each with its own spawn, and the leftover time
			// is passed on as lag.
			while (_spawnTime > _spawnStep)
			{
				_spawnTime -= _spawnStep;
				if (_dynamicWaves.Count > 0)
				{
					// spawn dynamic pattern
					if (_dynamicWaves[0].NextSpawn(mode, _spawnTime))
					{
						// get rid of the wave because its done
						_dynamicWaves.RemoveAt(0);

						if (_dynamicWaves.Count > 0)
						{
							// A wave set aside by InsertWave is started again from here when it
							// comes back to the front.
							_dynamicWaves[0].StartSpawns();
						}
						else
						{
							mode.OnDynamicWavesFinished();
						}
					}
				}
				else
				{
					// spawn default pattern
					currentProgress += _spawnStep;
					// Only beats from the default pattern count toward progress.
					if (_spawnPattern.NextSpawn(mode, _spawnTime))
					{
						if (_spawnPattern == _in)
						{
							_spawnPattern = _auto;
							_spawnPattern.StartSpawns(_bpm);
						}
						else if (_spawnPattern == _auto)
						{
							_spawnPattern = _out;
							_spawnPattern.StartSpawns(_bpm);
						}
						else if (_spawnPattern == _out)
						{
							// we are at the end of the level. this is the only place where we can end the level.
							currentProgress -= _spawnStep;
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Reads the Resources asset at data/ plus filePath as text. Each line is split on single
		/// spaces and handled by its first token. Returns true even when errors were logged.
		/// </summary>
		public bool Load(string filePath)
		{
			_waves = new List<Wave>();
			_patterns = new List<Pattern>();
			_waveData = new Dictionary<string, Wave>();
			Debug.Log(filePath);
			TextAsset levelFile = Resources.Load("data/" + filePath) as TextAsset;
			StringReader sr = new StringReader(levelFile.text);
			bool isParsingPattern = false;
			bool isParsingWave = false;

			string line;
			while ((line = sr.ReadLine()) != null)
			{

				string[] split = line.Split(new char[] {' '});
				
				switch (split[0])
				{
					case "bpm":
						// A bpm that does not parse falls back to 120; a speed that does not parse
						// falls back to 150.
						if (!int.TryParse(split[1], out _bpm))
						{
							Debug.Log("Error! bpm (" + split[1] + ") did not parse correctly on level.");
							_bpm = 120;
						}
						break;
					case "speed":
						int spd = 0;
						if (!int.TryParse(split[1], out spd))
						{
							Debug.Log("Error! speed (" + split[1] + ") did not parse correctly on level.");
							spd = 150;
						}
						speed = spd;
						break;
					case "pattern":
						_patterns.Add(new Pattern(split[1]));
						if(split.Length >= 3)
						{
							float patTime;
							// The optional pattern time is parsed with the invariant culture so
							// 1.5 reads the same in any locale, and bad values become 1.0.
							if(!float.TryParse(split[2], NumberStyles.Float, CultureInfo.InvariantCulture, out patTime))
							{
								Debug.Log("Error! time (" + split[2] + ") did not parse correctly on level.");
								patTime = 1.0F;
							}
							_patterns[_patterns.Count - 1].time = patTime;
						}
						
						isParsingPattern = true;
						break;
					case "endpattern":
						isParsingPattern = false;
						break;
					case "wave":
						string wavId = split[1];
						_waves.Add(new Wave(wavId));
						// Wave ids must be unique, because Dictionary.Add throws on a duplicate
						// key.
						_waveData.Add(split[1], _waves[_waves.Count - 1]);
						isParsingWave = true;
						break;
					case "endwave":
						isParsingWave = false;
						break;
					// '#' matches only when it stands alone as the first token. An empty line, or
					// one that starts with a space, gives an empty first token.
					case "#":
					case "":
						// empty line
						break;
					// Other lines go whole to the open pattern, or else to the open wave. The
					// pattern takes the line if both flags are set.
					default:
						// inside a pattern
						if (isParsingPattern)
						{
							// inside a pattern, accept input waves
							_patterns[_patterns.Count - 1].AddWave(line);
						}
						else if (isParsingWave)
						{
							// inside a wave, accept enemy spawn data
							if (!_waves[_waves.Count - 1].AddSpawn(line))
							{
								Debug.Log("Error! Level did not parse wave (" + _waves[_waves.Count - 1].id + ") successfully.");
							}
						}
						else
						{
							Debug.Log("(" + split[0] + ") <--- Error! outside of pattern and wave, can't recognize data.");
						}

						break;
				}
			}
			
			sr.Close();
			// Patterns resolve wave names only after every wave is read, so a pattern may name a
			// wave defined later in the file.
			for(int i=0;i<_patterns.Count;i++)
			{
				// build pattern data.
				if (!_patterns[i].ProcessWaves(_waveData))
				{
					Debug.Log("Error! Level did not parse pattern (" + _patterns[i].id + ") successfully.");
				}
				switch (_patterns[i].id)
				{
					case "in":
						_in = _patterns[i];
						break;
					case "out":
						_out = _patterns[i];
						break;
					case "auto":
						_auto = _patterns[i];
						_auto.auto = true;
						break;
					default:
						Debug.Log("Error! Level has unrecognized pattern id (" + _patterns[i].id + ")");
						break;
				}
			}

			for(int i=0;i<_waves.Count;i++)
			{
				// convert all the spawns to readable data
				_waves[i].ProcessSpawns();
			}

			return true;
		}

		/// <summary>
		/// Logs and returns null when the id is unknown.
		/// </summary>
		public Wave GetWave(string wave)
		{
			Wave w = null;
			if (!_waveData.TryGetValue(wave, out w))
			{
				Debug.Log("Error! Level cannot find wave (" + wave + "). game.level.Level->GetWave()");
			}
			return w;
		}

		/// <summary>
		/// The inserted wave starts at once and runs before every queued wave, including one in
		/// progress.
		/// </summary>
		public void InsertWave(Wave wave)
		{
			_dynamicWaves.Insert(0, wave);
			wave.StartSpawns();
		}
	}
}
