/*
 * Keeps the player's progress and settings and saves them as two line-per-value text files, each
 * with a backup copy; WorldManager separately reads the level list from a text resource. NewUser
 * must run before Load, because level loading reads exactly as many entries as the lists NewUser
 * sizes. Load tries each main file, then its backup, and otherwise resets that part. Saving
 * renames the current file to the backup before writing, so an interrupted save leaves the
 * previous one loadable.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

using io;
using update;

namespace game
{
	public class User
	{
		private const bool CHEAT_PLAYED_LEVEL_ONE = false;
		public const bool CHEAT_KEYBOARD = true;
		public const bool CHEAT_INVINCIBLE = false;
		
		/// <summary>
		/// Written as the first line of both files; on load a different number is only logged and
		/// parsing goes on.
		/// </summary>
		private const int SAVE_VERSION = 1;
		private const string SAVE_FILE_USER = "userData";
		private const string SAVE_FILE_LEVEL = "levelData";
		
		public const int COST_STARCAKE = 1200;
		
		//user data
		private int _coins = 0;
		private int _starcakes = 0;
		private bool _playedLevelOne = false;
		
		//world <-> level data
		private List<List<UserLevelData>> _worldLevelData = new List<List<UserLevelData>>();
		/// <summary>
		/// Both level lists are indexed [world - 1][levelIndex]; NewUser gives every world 12
		/// entries in each.
		/// </summary>
		private List<List<UserLevelData>> _worldBonusLevelData = new List<List<UserLevelData>>();
		private List<WorldData> _worldData = new List<WorldData>();
		
		//sound/music settings
		private bool _soundOn = true;
		private bool _musicOn = true;

		public User()
		{
		}
		
		public void NewUser()
		{
			_coins = 0;
			_starcakes = 0;
			_playedLevelOne = false;
			_soundOn = true;
			_musicOn = true;
			
			_worldLevelData = new List<List<UserLevelData>>();
			_worldBonusLevelData = new List<List<UserLevelData>>();
			_worldData = new List<WorldData>();
			
			// With 4 worlds the level file holds 4 world lines plus 4*12 entries of two lines each
			// for normal and for bonus levels, 196 lines after the version.
			for (int i = 0; i < WorldManager.NUM_WORLDS; i++)
			{
				_worldData.Add(new WorldData());
				
				_worldLevelData.Add(new List<UserLevelData>());
				_worldBonusLevelData.Add(new List<UserLevelData>());
				
				for (int j = 0; j < 12; j++)
				{
					_worldLevelData[i].Add(new UserLevelData());
					_worldBonusLevelData[i].Add(new UserLevelData());
				}
			}
		}
		
		/// <summary>
		/// Resets values in place and keeps list sizes, so a later load or save still lines up.
		/// </summary>
		private void ClearLevelData()
		{
			for (int i = 0; i < _worldData.Count; i++)
			{
				_worldData[i].completed = false;
				for (int j = 0; j < _worldLevelData[i].Count; j++)
				{
					_worldLevelData[i][j].completed = false;
					_worldLevelData[i][j].bestStars = 0;
					_worldBonusLevelData[i][j].completed = false;
					_worldBonusLevelData[i][j].bestStars = 0;
				}
			}
		}
		
		private void ClearUserData()
		{
			_coins = 0;
			_starcakes = 0;
			_playedLevelOne = false;
			_soundOn = true;
			_musicOn = true;
		}
		
		public void Load()
		{
			LoadData(SAVE_FILE_LEVEL, LoadLevelSaveFile, ClearLevelData);
			LoadData(SAVE_FILE_USER, LoadUserSaveFile, ClearUserData);
		}
		
		/// <summary>
		/// Main file parses: done; otherwise a backup that parses: done. A backup that fails, no
		/// backup with a main file that failed, or any exception resets via clearCall. With neither
		/// file present it returns without resetting, keeping current values such as NewUser's
		/// defaults.
		/// </summary>
		private void LoadData(string path, Func<string, bool> loadCall, Action clearCall)
		{
			try
			{				
				string filePath = IOManager.path + path + ".txt";
				string bakPath = IOManager.path + path + "bak.txt";
				if (File.Exists(filePath) && loadCall(filePath))
				{
					return;
				}
				if (File.Exists(bakPath))
				{
					if (loadCall(bakPath))
					{
						return;
					}
				}
				else if (!File.Exists(filePath))
				{
					return;
				}
			}
			catch (Exception e)
			{
				Debug.Log(e);
			}

			clearCall();
		}
		
		private bool LoadUserSaveFile(string filePath)
		{
			try
			{
				using StreamReader sr = new StreamReader(filePath);
				
				int version = -1;
				if (!ParseIntFromReader(sr, ref version))
				{
					return false;
				}
				
				if (version != SAVE_VERSION)
				{
					Debug.Log("Error: User->LoadUserSaveFile() - save file version number mismatch.");
				}
				
				// Values are parsed straight into the fields in SaveUserData's order, so a failure
				// partway leaves earlier fields changed; LoadData then tries the backup or clears.
				if (!ParseIntFromReader(sr, ref _coins)) { return false; }
				if (!ParseIntFromReader(sr, ref _starcakes)) { return false; }
				if (!ParseBoolFromReader(sr, ref _playedLevelOne)) { return false; }
				if (!ParseBoolFromReader(sr, ref _soundOn)) { return false; }
				if (!ParseBoolFromReader(sr, ref _musicOn)) { return false; }
			
				sr.Close();
			}
			catch (Exception e)
			{
				Debug.Log(e);
				return false;
			}
			return true;
		}
		
		private bool LoadLevelSaveFile(string filePath)
		{
			try
			{
				using StreamReader sr = new StreamReader(filePath);
				
				int version = -1;
				if (!ParseIntFromReader(sr, ref version))
				{
					return false;
				}
				
				if (version != SAVE_VERSION)
				{
					Debug.Log("Error: User->LoadLevelSaveFile() - save file version number mismatch.");
				}
				
				// Counts come from the in-memory lists, not the file, so the file must match the
				// sizes NewUser created.
				for (int i = 0; i < _worldData.Count; i++)
				{
					if (!ParseBoolFromReader(sr, ref _worldData[i].completed)) { return false; }
				}
				
				for (int i = 0; i < _worldLevelData.Count; i++)
				{
					for (int j = 0; j < _worldLevelData[i].Count; j++)
					{
						if (!ParseBoolFromReader(sr, ref _worldLevelData[i][j].completed)) { return false; }
						if (!ParseIntFromReader(sr, ref _worldLevelData[i][j].bestStars)) { return false; }
					}
				}
				for (int i = 0; i < _worldBonusLevelData.Count; i++)
				{
					for (int j = 0; j < _worldBonusLevelData[i].Count; j++)
					{
						if (!ParseBoolFromReader(sr, ref _worldBonusLevelData[i][j].completed)) { return false; }
						if (!ParseIntFromReader(sr, ref _worldBonusLevelData[i][j].bestStars)) { return false; }
					}
				}

				sr.Close();
			}
			catch (Exception e)
			{
				Debug.Log(e);
				return false;
			}
			return true;
		}
		
		private bool ParseIntFromReader(StreamReader sr, ref int val)
		{
			string line = sr.ReadLine();
			if (line == null) { return false; }
			// A line that is not an integer fails; TryParse also sets val to 0 in that case.
			if (!Int32.TryParse(line, out val)) { return false; }
			return true;
		}
		
		/// <summary>
		/// Only an exact t or f is accepted, matching WriteLineBool; true, T or blank lines fail.
		/// </summary>
		private bool ParseBoolFromReader(StreamReader sr, ref bool val)
		{
			string line = sr.ReadLine();
			if (line == null) { return false; }
			if (line == "t") { val = true; }
			else if (line == "f") { val = false; }
			else { return false; }
			return true;
		}

		public bool SaveUserData()
		{
			string path = SAVE_FILE_USER;
			string filePath = IOManager.path + path + ".txt";
			string bakPath = IOManager.path + path + "bak.txt";

			try
			{
				// The old backup is deleted first so the move below has a free target.
				if (File.Exists(bakPath)) 
				{
					File.Delete(bakPath);
				}

				// The last good save becomes the backup before the new file is created.
				if (File.Exists(filePath))
				{
					File.Move(filePath, bakPath);
				}

				StreamWriter sw = File.CreateText(filePath);

				if (sw == null)
				{
					Debug.LogWarning("game.User->SaveUserData() - opening file for writing failed: " + Application.persistentDataPath + filePath);
					return false;
				}

				sw.WriteLine(SAVE_VERSION);
				sw.WriteLine(GetCoins());
				sw.WriteLine(GetStarCakes());
				WriteLineBool(sw, HasPlayedLevelOne());
				WriteLineBool(sw, IsSoundOn());
				WriteLineBool(sw, IsMusicOn());

				sw.Close();
			}
			catch (Exception e)
			{
				Debug.Log("Error occured during saving of (" + filePath + "), more details below.");
				Debug.Log(e);
				return false;
			}
			return true;
		}
		
		public bool SaveLevelData()
		{
			string path = SAVE_FILE_LEVEL;
			string filePath = IOManager.path + path + ".txt";
			string bakPath = IOManager.path + path + "bak.txt";

			try
			{
				if (File.Exists(bakPath)) 
				{
					File.Delete(bakPath);
				}

				if (File.Exists(filePath))
				{
					File.Move(filePath, bakPath);
				}

				StreamWriter sw = File.CreateText(filePath);

				if (sw == null)
				{
					Debug.LogWarning("game.User->SaveLevelData() - opening file for writing failed: " + Application.persistentDataPath + filePath);
					return false;
				}

				sw.WriteLine(SAVE_VERSION);
				for (int i = 0; i < _worldData.Count; i++)
				{
					WriteLineBool(sw, _worldData[i].completed);
				}
				for (int i = 0; i < _worldLevelData.Count; i++)
				{
					for (int j = 0; j < _worldLevelData[i].Count; j++)
					{
						WriteLineBool(sw, _worldLevelData[i][j].completed);
						sw.WriteLine(_worldLevelData[i][j].bestStars);
					}
				}
				for (int i = 0; i < _worldBonusLevelData.Count; i++)
				{
					for (int j = 0; j < _worldBonusLevelData[i].Count; j++)
					{
						WriteLineBool(sw, _worldBonusLevelData[i][j].completed);
						sw.WriteLine(_worldBonusLevelData[i][j].bestStars);
					}
				}

				sw.Close();
			}
			catch (Exception e)
			{
				Debug.Log("Error occured during saving of (" + filePath + "), more details below.");
				Debug.Log(e);
				return false;
			}
			return true;
		}
		
		private void WriteLineBool(StreamWriter sw, bool b)
		{
			sw.WriteLine(b ? "t" : "f");
		}

		/// <summary>
		/// world is 1-based and levelIndex 0-based; the returned object is the stored one, so
		/// changes to it are kept and written by the next SaveLevelData.
		/// </summary>
		public UserLevelData GetLevelData(int world, bool bonus, int levelIndex)
		{
			if (bonus)
			{
				return _worldBonusLevelData[world - 1][levelIndex];
			}
			
			return _worldLevelData[world - 1][levelIndex];
		}
		
		public int NumLevelsCompleted(int world, bool bonus)
		{
			if (bonus)
			{
				return CalcNumLevelsCompleted(_worldBonusLevelData[world - 1]);
			}
			
			return CalcNumLevelsCompleted(_worldLevelData[world - 1]);
		}
		
		/// <summary>
		/// Counts the leading run of completed levels: [t, t, f, t] gives 2, not 3.
		/// </summary>
		private int CalcNumLevelsCompleted(List<UserLevelData> data)
		{
			for (int i = 0; i < data.Count; i++)
			{
				if (!data[i].completed) 
				{
					return i;
				}
			}
			
			return data.Count;
		}
		
		/// <summary>
		/// Same leading-run count over worlds.
		/// </summary>
		public int NumWorldsCompleted()
		{
			for (int i = 0; i < _worldData.Count; i++)
			{
				if (!_worldData[i].completed)
				{
					return i;
				}
			}
			
			return _worldData.Count;
		}

		public void AddCoins(int coins)
		{
			_coins += coins;
		}
		
		public void AddStarcakes(int cakes)
		{
			_starcakes += cakes;
			// Capped at 99: 97 + 5 gives 99.
			if(_starcakes>=99)_starcakes = 99;
		}

		public int GetCoins()
		{
			return _coins;
		}
		
		public int GetStarCakes()
		{
			return _starcakes;
		}

		/// <summary>
		/// Example: 1500 coins become 300 and starcakes rise by one, then the user file is saved;
		/// under 1200 coins nothing changes.
		/// </summary>
		public bool BuyStarcake()
		{
			if (_coins >= COST_STARCAKE)
			{
				_coins -= COST_STARCAKE;
				_starcakes++;
				SaveUserData();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Saves the user file at once, together with coins and the other user fields.
		/// </summary>
		public void SetSoundOn(bool on)
		{
			_soundOn = on;
			SaveUserData();
		}
		
		public void SetMusicOn(bool on)
		{
			_musicOn = on;
			SaveUserData();
		}
		
		public bool IsSoundOn()
		{
			return _soundOn;
		}
		
		public bool IsMusicOn()
		{
			return _musicOn;
		}
		
		/// <summary>
		/// Saves only the first time the flag turns on.
		/// </summary>
		public void TriggerPlayedLevelOne()
		{
			if (!_playedLevelOne)
			{
				_playedLevelOne = true;
				SaveUserData();
			}
		}
		
		public bool HasPlayedLevelOne()
		{
			return _playedLevelOne;
		}

		/// <summary>
		/// A world counts as completed once its last normal level, index NUM_LEVELS - 1 = 7, is
		/// completed; the flag is never cleared here and nothing is saved.
		/// </summary>
		public void UpdateWorldCompleted(int world)
		{
			if (!_worldData[world - 1].completed 
				&& _worldLevelData[world - 1][WorldManager.NUM_LEVELS - 1].completed)
			{
				_worldData[world - 1].completed = true;
			}
		}
	}

	public class UserLevelData
	{
		public int bestStars;
		public bool completed;
		
		public UserLevelData()
		{
		}
		
		/// <summary>
		/// Keeps the highest star count; completed is left to the caller.
		/// </summary>
		public void NewScore(int stars)
		{
			if (stars > bestStars)
			{
				bestStars = stars;
			}
		}
	}
	
	public class WorldData
	{
		public bool completed;
		
		public WorldData()
		{
		}
	}

	/// <summary>
	/// Reads the level list once through Load and answers path and help-image queries with the same
	/// 1-based world and 0-based level indexes as User.
	/// </summary>
	public class WorldManager
	{
		public const int NUM_WORLDS = 4;
		public const int NUM_LEVELS = 8;
		
		private List<List<string>> _worldLevelData;
		private List<List<string>> _worldBonusLevelData;
		private List<List<int>> _helpImageWorldLevelData;
		private List<List<int>> _helpImageWorldBonusLevelData;
		
		private List<string> _helpImages = new List<string>();
		
		public WorldManager()
		{
		}
		
		/// <summary>
		/// Each line is split on single spaces and dispatched on its first token. count N must come
		/// first, since it creates the per-world lists. world N or worldbonus N opens a section and
		/// endworld closes it; lines inside a section give a level name and a help image.
		/// </summary>
		public bool Load(string filePath)
		{
			TextAsset ta = Resources.Load(filePath) as TextAsset; 
			StringReader sr = new StringReader(ta.text);

			bool normal = false, bonus = false;
			int world = 0;
			
			for (string line = sr.ReadLine(); line != null; line = sr.ReadLine())
			{
				string[] tokens = line.Split(' ');
				
				int count;
				
				switch (tokens[0])
				{
				// A count that does not parse is logged and treated as 0.
				case "count":
					count = 0;
					if (!Int32.TryParse(tokens[1], out count))
					{
						Debug.Log("Error! world count (" + tokens[1] + ") did not parse correctly. game.WorldManager->Load()");
						count = 0;
					}
					_worldLevelData = new List<List<string>>();
					_helpImageWorldLevelData = new List<List<int>>();
					_worldBonusLevelData = new List<List<string>>();
					_helpImageWorldBonusLevelData = new List<List<int>>();
					for (int i = 0; i < count; i++)
					{
						_worldLevelData.Add(new List<string>());
						_worldBonusLevelData.Add(new List<string>());
						
						_helpImageWorldLevelData.Add(new List<int>());
						_helpImageWorldBonusLevelData.Add(new List<int>());
					}
					break;
				case "world":
					normal = true;
					// Unlike count, a world number that does not parse aborts the whole load.
					if(!Int32.TryParse(tokens[1], out world))
					{
						Debug.Log("Error! world (" + tokens[0] + ") did not parse correctly. game.WorldManager->Load()");
						return false;
					}
					break;
				case "worldbonus":
					bonus = true;
					if(!Int32.TryParse(tokens[1], out world))
					{
						Debug.Log("Error! worldbonus (" + tokens[0] + ") did not parse correctly. game.WorldManager->Load()");
						return false;
					}
					break;
				case "endworld":
					normal = false;
					bonus = false;
					break;
				// Only a lone # token or a blank line is skipped; #text without a space falls to
				// the default case.
				case "#":
				case "":
					break;
				default:
					// If both sections are open, as after world then worldbonus with no endworld,
					// lines go to the normal list.
					if (normal)
					{
						// The level name is cut at its first dot: lvl1.txt is stored as lvl1.
						_worldLevelData[world - 1].Add(tokens[0].Split('.')[0]);
						_helpImageWorldLevelData[world - 1].Add(GetHelpImageIndex(tokens[1]));
					}
					else if (bonus)
					{
						_worldBonusLevelData[world - 1].Add(tokens[0].Split('.')[0]);
						_helpImageWorldBonusLevelData[world - 1].Add(GetHelpImageIndex(tokens[1]));
					}
					else
					{
						Debug.Log("(" + tokens[0] + ") <--- Error! can't recognize data.");
					}
					break;
				}
			}
			
			sr.Close();
			
			return true;
		}
		
		public int NumLevels(int world, bool bonus)
		{
			if (bonus)
			{
				return _worldBonusLevelData[world - 1].Count;
			}
			
			return _worldLevelData[world - 1].Count;
		}
		
		public string GetLevelPath(int world, bool bonus, int levelIndex)
		{
			if (bonus)
			{
				return _worldBonusLevelData[world - 1][levelIndex];
			}
			
			return _worldLevelData[world - 1][levelIndex];
		}

		//returns the index of the image
		private int GetHelpImageIndex(string path)
		{
			for (int i = 0; i < _helpImages.Count; i++)
			{
				if (path.Equals(_helpImages[i]))
				{
					return i;
				}
			}
			_helpImages.Add(path);
			return _helpImages.Count - 1;
		}
		
		/// <summary>
		/// Maps a level to its interned help image name.
		/// </summary>
		public string GetHelpImagePath(int world, bool bonus, int levelIndex)
		{
			if (bonus)
			{
				return _helpImages[_helpImageWorldBonusLevelData[world - 1][levelIndex]];
			}
			
			return _helpImages[_helpImageWorldLevelData[world - 1][levelIndex]];
		}
	}
}
