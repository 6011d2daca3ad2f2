/*
 * Builds level spawn data from text lines and plays it back one step at a time: a Pattern holds
 * weighted references to Waves, and a Wave holds Spawns keyed by the step at which they fire.
 * Loading runs Wave.AddSpawn then ProcessSpawns, and Pattern.AddWave then ProcessWaves, which
 * resolves wave ids against a shared dictionary, so several patterns can refer to the same Wave
 * object. Playback calls Pattern.StartSpawns to build a queue of waves, then NextSpawn or
 * SkipNextSpawn once per step. Only the front wave of that queue is stepped, and it is restarted
 * when it reaches the front. Subclasses of Spawn replace enemy spawning with teleporter or
 * tutorial actions on the GameMode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using game;

namespace game.level
{
	/// <summary>
	/// Holds a named list of waves that are played either in a fixed order or as a random weighted
	/// fill of a target length.
	/// </summary>
	public class Pattern
	{
		public Pattern (string theId)
		{
			id = theId;
			_waves = new List<WaveEntry> ();
			_wavesText = new List<string> ();
		}

		public string id { get; set; }
		public bool auto { get; set; } //if true, then the pattern will auto pick the wave list based on the weighting of the waves.

		/// <summary>
		/// Truncated to an int and multiplied by bpm in StartSpawns to give a target measured in
		/// the same steps as Wave.length.
		/// </summary>
		public float time { get; set; }	//time to pick waves for if the pattern is in 'auto' mode

		private List<WaveEntry> _waves;
		private List<string> _wavesText;
		/// <summary>
		/// Playback queue whose front entry is the active wave; StartSpawns builds it, and
		/// NextSpawn and SkipNextSpawn consume it.
		/// </summary>
		private List<Wave> _wavesToSpawn;

		/// <summary>
		/// Sum of the lengths of the queued waves, in steps.
		/// </summary>
		public float spawnLength;

		/// <summary>
		/// Sum of all entry weights; it is the exclusive upper bound for the random pick in
		/// StartSpawns.
		/// </summary>
		private int _totalWeight;

		public void Dispose ()
		{
			_waves = null;
			_wavesText = null;
			_wavesToSpawn = null;
		}

		public void AddWave (string wave)
		{
			_wavesText.Add (wave);
		}

		public bool ProcessWaves (Dictionary<string, Wave> waveData)
		{
			bool validData = true;
			_totalWeight = 0;

			// Walks the text backwards, so _waves holds entries in the reverse of the order
			// AddWave received them.
			for (int i = _wavesText.Count - 1; i >= 0; --i) {
				// Expected form is "waveId [weight]"; tokens after the second are ignored, and a
				// doubled space makes data[1] empty so the weight fails to parse.
				string[] data = _wavesText [i].Split (' ');
				string waveId = data [0];
				Wave wave;

				if (waveData.TryGetValue (waveId, out wave) == true) {
					int waveWeight = 1;	//default weight for 'auto' mode
					// With one token, waveWeight keeps its default of 1. Negative weights parse
					// and are added to the total.
					if (data.Length == 1 || int.TryParse (data [1], out waveWeight) == true) {
						_waves.Add (new WaveEntry (wave, waveWeight));

						_totalWeight += waveWeight;
					} else {
						validData = false;
						Debug.Log ("Error! weight is not formatted correctly in pattern (" + id + ")");
					}
				} else {
					validData = false;
					Debug.Log ("Error! Could not find wave id (" + waveId + ") in pattern (" + id + ")");
				}
			}
			// Once the text is gone, a second call to ProcessWaves or a later AddWave would throw.
			_wavesText = null;

			return validData;
		}

		public void StartSpawns (int bpm)
		{
			spawnLength = 0f;

			_wavesToSpawn = new List<Wave> ();

			if (auto == true) {	//if auto == true (ie patterns are random)
				// For example, time 2.7 and bpm 120 give (int)2.7 * 120 = 240 steps.
				int targetLength = ((int)time) * bpm;
				int spawnedTime = 0;
				
				// Without this guard the loop below could never raise spawnedTime and would not
				// end. Returning here leaves the queue empty, so NextSpawn reports the pattern
				// finished at once.
				if (!_waves.Exists (e => e.weight > 0 && e.wave.length > 0)) {
					Debug.Log ("Error! game.level.Pattern->StartSpawns() - there are no waves to spawn from!");
					return;
				}
				
				while (spawnedTime < targetLength) {
					// The int overload excludes the max. With weights 3 and 1 (total 4), r of 0–2
					// selects the first entry (w=3>r) and r=3 selects the second (w=4>3).
					int r = UnityEngine.Random.Range (0, _totalWeight);
					
					int w = 0;
					for (int i = 0; i < _waves.Count; ++i) {
						w += _waves [i].weight;
						
						if (w > r) {
							_wavesToSpawn.Add (_waves [i].wave);
							spawnedTime += _waves [i].wave.length;
							break;
						}
					}
				}
				
				// The last picked wave is added whole, so the length can overshoot. A 240-step
				// target filled with 100-step waves gives 300.
				spawnLength += spawnedTime;
			} else	//otherwise just spawn each wave in the order they were added
			{
				for (int i = 0; i < _waves.Count; ++i) {
					_wavesToSpawn.Add (_waves [i].wave);
					spawnLength += _waves [i].wave.length;
				}
			}
			
			// Only the front wave is reset here; each later wave is reset when it becomes the
			// front.
			if (_wavesToSpawn.Count > 0) {
				_wavesToSpawn [0].StartSpawns ();
			}
		}

		/// <summary>
		/// Advances the pattern by one step and returns true when it is finished, which includes an
		/// empty queue. StartSpawns must run first, because the queue starts out null.
		/// </summary>
		public bool NextSpawn (GameMode mode, float lagTime)
		{
			if (_wavesToSpawn.Count > 0) {
				if (_wavesToSpawn [0].NextSpawn (mode, lagTime) == true) {
					// When the front wave finishes, the next wave is reset but not stepped; its
					// first step happens on the following call.
					_wavesToSpawn.RemoveAt (0);

					if (_wavesToSpawn.Count > 0) {
						_wavesToSpawn [0].StartSpawns ();
					} else {
						return true;   //reached end of pattern
					}
				}
				return false;
            }

			return true;
		}

		/// <summary>
		/// Same stepping as NextSpawn, but the waves only count steps and nothing is spawned.
		/// </summary>
		public bool SkipNextSpawn ()
		{
			if (_wavesToSpawn.Count > 0) {
				if (_wavesToSpawn [0].SkipNextSpawn () == true) {
					_wavesToSpawn.RemoveAt (0);

					if (_wavesToSpawn.Count > 0) {
						_wavesToSpawn [0].StartSpawns ();
					} else {
						return true;   //reached end of pattern
					}
				}
				return false;
            }

			return true;
		}

		public string DebugLog ()
		{
			StringBuilder str = new StringBuilder ();
			str.AppendLine ("{ Pattern (" + id + ")");

			for (int i = 0; i < _waves.Count; ++i) {
				str.AppendLine ("\t" + _waves [i].DebugLog () + ",");
			}

			str.AppendLine ("}");
			return str.ToString ();
		}
	}

	/// <summary>
	/// An ordered set of spawns, each followed by its delay in steps; length is the sum of those
	/// delays.
	/// </summary>
	public class Wave
	{
		public Wave (string theId)
		{
			id = theId;
			length = 0;
			_spawns = new List<Spawn> ();
			_spawnData = new Dictionary<int, Spawn> ();
		}

		public string id { get; set; }
		public int length { get; set; }	//total length (in numbers of cycle length) of the wave

		private List<Spawn> _spawns;
		/// <summary>
		/// Maps a step offset within the wave to the spawn that fires on that step; ProcessSpawns
		/// fills it.
		/// </summary>
		private Dictionary<int, Spawn> _spawnData;
		/// <summary>
		/// Counts the steps taken since StartSpawns. It belongs to the Wave object, which may be
		/// shared between pattern entries.
		/// </summary>
		private int _spawnStep;

		public void Dispose ()
		{
			_spawns = null;
			_spawnData = null;
		}

		public bool AddSpawn (string spawn)
		{
			// Expected form is "slots [delay [type [data]]]", separated by single spaces.
			string[] tokens = spawn.Split (' ');

			if (tokens.Length >= 1 && tokens.Length <= 4) {
				// Missing tokens default to a delay of 1 step and type N, with no data.
				int delayTime = 1;
				int type = 1;
				string eData = null;
				Spawn osp = null;

				if (tokens.Length >= 2) {
					if (int.TryParse (tokens [1], out delayTime) == false) {
						Debug.Log ("Error! game.level.Wave->AddSpawn() - tokens[1] delaytime (" + tokens [1] + ") needs to be an integer, in wave (" + id + ")");
						return false;
					}
				}

				if (tokens.Length >= 3) {
					// These types read tokens[3] below, so a line with exactly three tokens is
					// rejected here. STAR treats its data as optional.
					if (tokens.Length == 3 && Array.IndexOf (new string[] { "BIGBOMB", "SPAWNER", "BOSS", "DARKNESS", "TELEPORTERS", "TUTORIAL" }, tokens [2]) >= 0) {
						Debug.Log ("Error! game.level.Wave->AddSpawn() - tokens[3] is missing for enemytype (" + tokens [2] + "), in wave (" + id + ")");
						return false;
					}
					switch (tokens [2]) {
					    case "N":
						    type = (int)Spawn.TYPE.N;
						    break;    
					    case "FIRE":
						    type = (int)Spawn.TYPE.FIRE;
						    break;
					    case "SPIKE":
						    type = (int)Spawn.TYPE.SPIKE;
						    break;
					    case "DONUT":
						    type = (int)Spawn.TYPE.DONUT;
						    break;
					    case "CUPCAKE":
						    type = (int)Spawn.TYPE.CUPCAKE;
						    break;
					    case "LARGE":
						    type = (int)Spawn.TYPE.LARGE;
						    break;
					    case "POISON":
						    type = (int)Spawn.TYPE.POISON;
						    break;
					    case "GHOST":
						    type = (int)Spawn.TYPE.GHOST;
						    break;
					    case "FOODFIRE":
						    type = (int)Spawn.TYPE.FOODFIRE;
						    break;
						case "LARGEFOODFIRE":
							type = (int)Spawn.TYPE.LARGEFOODFIRE;
						    break;
					    case "BOMB":
						    type = (int)Spawn.TYPE.BOMB;
						    break;
						case "MEGABOMB":
							type = (int)Spawn.TYPE.MEGABOMB;
						    break;
					    case "BIGBOMB":
						    type = (int)Spawn.TYPE.BIGBOMB;
						    eData = tokens [3];
						    break;
					    case "SPAWNER":
						    type = (int)Spawn.TYPE.SPAWNER;
						    eData = tokens [3];
						    break;
					    case "STAR":
						    type = (int)Spawn.TYPE.STAR;
						    if (tokens.Length >= 4) {
							    eData = tokens [3];
						    }
						    break;
					    case "BOSS":
						    type = (int)Spawn.TYPE.BOSS;
						    eData = tokens [3];
						    break;
					    case "DARKNESS":
						    type = (int)Spawn.TYPE.LEVEL_ACTION;
						    eData = tokens [3];
						    osp = new DarknessSpawn ();
						    break;
					    case "TELEPORTERS":
						    type = (int)Spawn.TYPE.LEVEL_ACTION;
						    eData = tokens [3];
						    osp = new TeleportersSpawn ();
						    break;
					    case "TUTORIAL":
						    type = (int)Spawn.TYPE.LEVEL_ACTION;
						    eData = tokens [3];
						    osp = new TuteFingerSpawn ();
						    break;
					    default:
						    Debug.Log ("Error! game.level.Wave->AddSpawn() - tokens[2] enemytype (" + tokens [2] + ") is invalid.");
						    return false;
					}
				}
				
				if (osp == null) {
					osp = new Spawn ();
				}
				// Subclasses override SetData to read eData in their own way; the plain Spawn
				// keeps it as wave.
				osp.SetData (tokens [0], delayTime, type, eData);

				_spawns.Add (osp);

				// For example, delays 1, 2 and 1 give a length of 4.
				length += osp.delay;
			} else {
				Debug.Log ("Error! game.level.Wave->AddSpawn() - incorrect number of tokens (" + tokens.Length + ") in wave (" + id + ")");
				return false;
			}

			return true;
		}

		public void ProcessSpawns ()
		{
			int i = 0;
			// Iterates backwards, so the last added spawn gets offset 0. For A(delay 1), B(2),
			// C(1): C→0, B→1, A→3. A delay of 0 repeats a key and Dictionary.Add throws, as does a
			// second call.
			for (int s = _spawns.Count - 1; s >= 0; --s) {
				_spawnData.Add (i, _spawns [s]);
				i += _spawns [s].delay;
			}
		}

		public void StartSpawns ()
		{
			_spawnStep = 0;
		}

		/// <summary>
		/// Increments first, so the first call after StartSpawns fires offset 0. With length 4,
		/// calls 1–4 check offsets 0–3 and the fourth returns true. A length of 0 finishes on the
		/// first call without spawning anything.
		/// </summary>
		public bool NextSpawn (GameMode mode, float lagTime)
		{
			_spawnStep++;

			if (_spawnStep > length)
				return true; //set wave to be finished

			Spawn spawn;
			if (_spawnData.TryGetValue (_spawnStep - 1, out spawn) == true) {
				spawn.DoSpawn (mode, lagTime);
			}

			if (_spawnStep == length)
				return true; //set wave to be finished
         
            return false;
		}

		/// <summary>
		/// Uses &gt;= so that a wave takes the same number of calls to finish as it does with
		/// NextSpawn.
		/// </summary>
		public bool SkipNextSpawn ()
		{
			_spawnStep++;

			if (_spawnStep >= length)
				return true; //set wave to be finished
         
            return false;
		}

		public string DebugLog ()
		{
			StringBuilder str = new StringBuilder ();
			str.AppendLine ("{ Wave (" + id + ")");

			for (int i = 0; i < _spawns.Count; ++i) {
				str.AppendLine (_spawns [i].DebugLog () + ",");
			}

			str.AppendLine ("}");
			return str.ToString ();
		}
	}

	/// <summary>
	/// Pairs a wave with its weight for weighted picking in Pattern.StartSpawns.
	/// </summary>
	public class WaveEntry
	{
		public WaveEntry (Wave theWave, int theWeight)
		{
			wave = theWave;
			weight = theWeight;
		}

		public Wave wave { get; set; }
		public int weight { get; set; }

		public string DebugLog ()
		{
			return "{ WaveEntry wave (" + wave.id + ") weight (" + weight + ") }";
		}
	}

	/// <summary>
	/// Spawns at most one enemy in each of four lanes on a single step.
	/// </summary>
	public class Spawn
	{
		//Spawn types
		public enum TYPE
		{
			N = 1, LARGE, FOODFIRE, LARGEFOODFIRE, DONUT, CUPCAKE, GHOST,
			CAKE, FIRE, POISON, SPIKE, BOMB, BIGBOMB, MEGABOMB, SPAWNER, STAR, BOSS,
			LEVEL_ACTION
		}

		public Spawn ()
		{
            
		}

		public int delay = 0;
		public int type = 0;
		/// <summary>
		/// A value of -1 means nothing spawns in that lane; otherwise the value is the digit from
		/// the slot string minus 1.
		/// </summary>
		public int slot1 = -1;
		public int slot2 = -1;
		public int slot3 = -1;
		public int slot4 = -1;
		public string wave;

		/// <summary>
		/// A shared instance whose slots are all -1, so calling DoSpawn on it spawns nothing.
		/// </summary>
		public static Spawn empty = new Spawn ();

		/// <summary>
		/// Passes each lane's slot value with a 0-based lane index, skipping empty lanes.
		/// </summary>
		public virtual void DoSpawn (GameMode mode, float lagTime)
		{
			if (slot1 > -1) {
			    mode.SpawnEnemy(slot1, 0, lagTime, this);	//[0 1 2 3]
			}
			if (slot2 > -1) {
			    mode.SpawnEnemy(slot2, 1, lagTime, this);	//[0 1 2 3]
			}
			if (slot3 > -1) {
			    mode.SpawnEnemy(slot3, 2, lagTime, this);	//[0 1 2 3]
			}
			if (slot4 > -1) {
			    mode.SpawnEnemy(slot4, 3, lagTime, this);	//[0 1 2 3]
			}
		}

		public virtual void SetData (string slots, int theDelay, int spawnType, string theWave)
		{
			delay = theDelay;
			type = spawnType;
			wave = theWave;
			
			// delay, type and wave are already set, so a malformed slot string still keeps its
			// timing but leaves every slot at -1.
			if (slots.Length != 4) {
				Debug.Log ("Error! game.level.Spawn->SetData() - slot length must be 4, ie '-1--', value is (" + slots + ")");
				return;
			}

			// Each digit d becomes d-1 and a non-digit becomes -1. For example, "-1-3" gives -1,
			// 0, -1, 2.
			slot1 = ExtractInt09FromData (slots [0]) - 1;
			slot2 = ExtractInt09FromData (slots [1]) - 1;
			slot3 = ExtractInt09FromData (slots [2]) - 1;
			slot4 = ExtractInt09FromData (slots [3]) - 1;
		}

		protected int ExtractInt09FromData (char c)
		{
			// Any character that is not a digit counts as 0.
			return (c >= '0' & c <= '9') ? c - '0' : 0;
		}

		public string DebugLog ()
		{
			return "slot1 (" + slot1 + ") slot2 (" + slot2 + ") slot3 (" + slot3 + ") slot4 (" + slot4 + ") delay (" + delay + ") type (" + type + ")";
		}
	}

	/// <summary>
	/// Reads the slot digits as lane markers, 1 for blue and 2 for orange, with lanes numbered 1–4.
	/// The data token supplies either "END" or "bluePos,orangePos".
	/// </summary>
	public class TeleportersSpawn:Spawn
	{
		public enum TP_TYPE
		{
			NORMAL = 1, END
		}

		public enum TP_COLOR
		{
			BLUE = 1, ORANGE
		}

		public TeleportersSpawn ()
		{
            
		}

		public int teleporterType = -1;
		public int blueLane = -1;
		public int orangeLane = -1;
		/// <summary>
		/// 100 lies outside the 0–1 range checked at the end of SetData, so a position that is
		/// never parsed ends up at 0.75.
		/// </summary>
		public float bluePos = 100f;
		public float orangePos = 100f;

		public override void DoSpawn (GameMode mode, float lagTime)
		{
			mode.DoTeleportersAction (teleporterType, blueLane, bluePos, orangeLane, orangePos);
		}

		public override void SetData (string slots, int theDelay, int spawnType, string theWave)
		{
			delay = theDelay;
			type = spawnType;
			
			// The END form skips the slot and position parsing, leaving the lanes and positions at
			// their defaults.
			if (theWave == "END") {
				teleporterType = (int)TP_TYPE.END;
				return;
			}
				
			teleporterType = (int)TP_TYPE.NORMAL;
			
			// Unlike the base class, the digits are not shifted down by 1, and the slot string is
			// indexed without a length check, so it needs at least four characters.
			slot1 = ExtractInt09FromData (slots [0]);
			slot2 = ExtractInt09FromData (slots [1]);
			slot3 = ExtractInt09FromData (slots [2]);
			slot4 = ExtractInt09FromData (slots [3]);
			// A later lane that matches overwrites an earlier one, so the rightmost match wins.
			// For example, "1-2-" gives blue lane 1 and orange lane 3.
			SetTPLane (ref blueLane, (int)TP_COLOR.BLUE, 1, slot1);
			SetTPLane (ref blueLane, (int)TP_COLOR.BLUE, 2, slot2);
			SetTPLane (ref blueLane, (int)TP_COLOR.BLUE, 3, slot3);
			SetTPLane (ref blueLane, (int)TP_COLOR.BLUE, 4, slot4);
			SetTPLane (ref orangeLane, (int)TP_COLOR.ORANGE, 1, slot1);
			SetTPLane (ref orangeLane, (int)TP_COLOR.ORANGE, 2, slot2);
			SetTPLane (ref orangeLane, (int)TP_COLOR.ORANGE, 3, slot3);
			SetTPLane (ref orangeLane, (int)TP_COLOR.ORANGE, 4, slot4);
			
			// Lanes left unset at -1 trigger the fallback to blue 1 and orange 2.
			if (blueLane < 1 || blueLane > 4 || orangeLane < 1 || orangeLane > 4) {
				Debug.Log ("Error! game.level.TeleportersSpawn->SetData() - blue and orange lanes have not been set properly! blueLane (" + blueLane + ") orangeLange (" + orangeLane + ")");
				blueLane = 1;
				orangeLane = 2;
			}

			// For example, "0.5,0.25"; invariant culture means the decimal separator is always
			// '.'.
			string[] theWaveTokens = theWave.Split (',');
			if (theWaveTokens.Length == 2) {
				// A failed TryParse writes 0 to the out value, so the code restores 100 to force
				// the range fallback below.
				if (!float.TryParse (theWaveTokens [0], NumberStyles.Float, CultureInfo.InvariantCulture, out bluePos)) {
					Debug.Log ("(" + theWave + ") Error! 1st paramater 'bluePos' not formatted correctly. game.level.TeleportersSpawn->SetData()");
					bluePos = 100f;
				}
				if (!float.TryParse (theWaveTokens [1], NumberStyles.Float, CultureInfo.InvariantCulture, out orangePos)) {
					Debug.Log ("(" + theWave + ") Error! 1st paramater 'orangePos' not formatted correctly. game.level.TeleportersSpawn->SetData()");
					orangePos = 100f;
				}
			} else {
				Debug.Log ("(" + theWave + ") Error! incorrect number of tokens, expected exactly 2; 'bluePos,orangePos'. game.level.TeleportersSpawn->SetData()");
			}
			
			// If either position is outside 0–1, both are reset, even when the other one was
			// valid.
			if (bluePos < 0f || bluePos > 1f || orangePos < 0f || orangePos > 1f) {
				Debug.Log ("Error! game.level.TeleportersSpawn->SetData() - blue and orange positions have not been set properly! bluePos (" + bluePos + ") orangePos (" + orangePos + ")");
				bluePos = 0.75f;
				orangePos = 0.75f;
			}
		}

		/// <summary>
		/// Sets tp to the lane only when the slot value equals the colour code.
		/// </summary>
		private void SetTPLane (ref int tp, int targetVal, int lane, int val)
		{
			if (val == targetVal) {
				tp = lane;
			}
		}
	}

	/// <summary>
	/// Turns the data token into a tutorial action; the slot string is ignored.
	/// </summary>
	public class TuteFingerSpawn:Spawn
	{
		public enum TUTE_TYPE
		{
			NONE = -1,
			MOVE = 1,
			BUBBLE,
			BLOCK,
			UNBLOCK,
		}

		public enum TUTE_TEXT
		{
			NONE = -1,
			MATCH_COLOR = 1,
			BUBBLE_FIRE,
			SMASH_PIG,
		}

		public int tuteType = (int)TUTE_TYPE.NONE;
		public int tuteValue = -1;
		public int tuteText = (int)TUTE_TEXT.NONE;
		public bool doBlock = false;

		public TuteFingerSpawn ()
		{
		}

		public override void DoSpawn (GameMode mode, float lagTime)
		{
			mode.DoTuteFinger (tuteType, tuteText, tuteValue, doBlock);
		}

		public override void SetData (string slots, int theDelay, int spawnType, string theWave)
		{
			delay = theDelay;
			type = spawnType;
			// Only doBlock is reset here. For an unrecognised string, the other fields keep their
			// values, which are NONE and -1 on a new instance.
			doBlock = false;
			
			switch (theWave) {
			    case "MOVE,L": {
				    tuteType = (int)TUTE_TYPE.MOVE;
				    tuteText = (int)TUTE_TEXT.MATCH_COLOR;
				    // Direction L maps to value 1 and R maps to value 2.
				    tuteValue = 1;
			    } break;
				case "MOVE,R": {
					tuteType = (int)TUTE_TYPE.MOVE;
					tuteText = (int)TUTE_TEXT.MATCH_COLOR;
					tuteValue = 2;
				} break;
				case "MOVE,L,BLOCK": {
					tuteType = (int)TUTE_TYPE.MOVE;
					tuteText = (int)TUTE_TEXT.MATCH_COLOR;
				    tuteValue = 1;
				    doBlock = true;
				} break;
				case "MOVE,R,BLOCK": {
					tuteType = (int)TUTE_TYPE.MOVE;
					tuteText = (int)TUTE_TEXT.MATCH_COLOR;
				    tuteValue = 2;
				    doBlock = true;
				} break;
				case "BUB,1": {
					tuteType = (int)TUTE_TYPE.BUBBLE;
					tuteText = (int)TUTE_TEXT.BUBBLE_FIRE;
					tuteValue = 1;
				} break;
				case "BUB,2": {
					tuteType = (int)TUTE_TYPE.BUBBLE;
					tuteText = (int)TUTE_TEXT.BUBBLE_FIRE;
					tuteValue = 2;
				} break;
				case "BUB,3": {
					tuteType = (int)TUTE_TYPE.BUBBLE;
					tuteText = (int)TUTE_TEXT.BUBBLE_FIRE;
					tuteValue = 3;
				} break;
				case "BUB,4": {
					tuteType = (int)TUTE_TYPE.BUBBLE;
					tuteText = (int)TUTE_TEXT.BUBBLE_FIRE;
					tuteValue = 4;
				} break;
				// PIG entries use the BUBBLE type and differ from BUB only in the text they show.
				case "PIG,1": {
					tuteType = (int)TUTE_TYPE.BUBBLE;
					tuteText = (int)TUTE_TEXT.SMASH_PIG;
					tuteValue = 1;
				} break;
				case "PIG,2": {
					tuteType = (int)TUTE_TYPE.BUBBLE;
					tuteText = (int)TUTE_TEXT.SMASH_PIG;
					tuteValue = 2;
				} break;
				case "PIG,3": {
					tuteType = (int)TUTE_TYPE.BUBBLE;
					tuteText = (int)TUTE_TEXT.SMASH_PIG;
					tuteValue = 3;
				} break;
				case "PIG,4": {
					tuteType = (int)TUTE_TYPE.BUBBLE;
					tuteText = (int)TUTE_TEXT.SMASH_PIG;
					tuteValue = 4;
				} break;
				// BLOCK and UNBLOCK leave tuteText unchanged.
				case "BLOCK": {
					tuteType = (int)TUTE_TYPE.BLOCK;
					tuteValue = -1;
					doBlock = true;
				} break;
				case "UNBLOCK": {
					tuteType = (int)TUTE_TYPE.UNBLOCK;
					tuteValue = -1;
				} break;
				default: {
					Debug.Log ("Error! game.level.TuteFingerSpawn->SetData() - tute type not recognized (" + theWave + ")");
				} break;
			}
		}
	}
}
