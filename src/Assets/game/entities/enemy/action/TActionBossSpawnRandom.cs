/*
 * Drives a boss's random enemy spawns across four lanes. Update counts down only while the boss is
 * not invincible. When the timer runs out, it takes the next interval and the boss-lane chance
 * from bossDifficulty, spawns a batch in the lane picked earlier, and then picks the next lane.
 * About 0.6 s before each spawn it plays a warning once. Animations update every frame either way.
 */
using game.level;
using sfx.lookup;
using UnityEngine;

namespace game.entities.enemy.action
{
	public class TActionBossSpawnRandom : TimeInteraction
	{
		public enum DIFF
		{
			EASY_1 = 1,
			EASY_2 = 2,
			MED_1 = 3,
			MED_2 = 4,
			HARD_1 = 5,
			HARD_2 = 6,
			EXT_1 = 7,
			EXT_2 = 8
		}

		protected float _nextSpawnTime;
		private int _nextRandSlot;
		private bool _playedPreSpawn = true;
		private float _spawnInBossLaneChance = 0;
		protected int _offSlotSpawnCount;

		public TActionBossSpawnRandom(Enemy e) : base(e)
		{
			Reset();
		}

		public override void Reset()
		{
			// The first spawn comes 1 to 2 s after a reset, and lanes are 0 to 3 because the
			// integer Range excludes its upper bound.
			_nextSpawnTime = Random.Range(1f, 2f);
			_nextRandSlot = Random.Range(0, 4);
			_playedPreSpawn = false;
			_offSlotSpawnCount = 0;
		}

		public override void Update(float deltaTime)
		{
			if (!_e.invincible)
			{
				_nextSpawnTime -= deltaTime;
				if (_nextSpawnTime <= 0)
				{
					switch (_e.bossDifficulty)
					{
						case (int)DIFF.EASY_1:
							_nextSpawnTime = Random.Range(1.2f, 2.0f);
							_spawnInBossLaneChance = 0.7F;
							break;
						case (int)DIFF.EASY_2:
							_nextSpawnTime = Random.Range(1.1f, 1.9f);
							_spawnInBossLaneChance = 0.6F;
							break;
						case (int)DIFF.MED_1:
							_nextSpawnTime = Random.Range(1.0f, 1.8f);
							_spawnInBossLaneChance = 0.4F;
							break;
						case (int)DIFF.MED_2:
							_nextSpawnTime = Random.Range(0.9f, 1.75f);
							_spawnInBossLaneChance = 0.2F;
							break;
						case (int)DIFF.HARD_1:
							_nextSpawnTime = Random.Range(0.75f, 1.5f);
							_spawnInBossLaneChance = 0.2F;
							break;
						case (int)DIFF.HARD_2:
							_nextSpawnTime = Random.Range(0.65f, 1.25f);
							_spawnInBossLaneChance = 0.2F;
							break;
						case (int)DIFF.EXT_1:
							_nextSpawnTime = Random.Range(0.6f, 1.2f);
							_spawnInBossLaneChance = 0.1F;
							break;
						case (int)DIFF.EXT_2:
							_nextSpawnTime = Random.Range(0.6f, 1.1f);
							_spawnInBossLaneChance = 0.0F;
							break;
					}
					
					int color = Random.Range(0, 4);
					int roll = Random.Range(0, 100);
					// Spawns in the boss lane are placed relative to the boss's progress along its
					// move, while spawns in other lanes start at 0.
					float percent = _e.elapsedTime / _e.moveTime;
					int type = (int)EnemyType.FIRE;
					if (_nextRandSlot != _e.slotPos)
					{
						_offSlotSpawnCount++;
						// Every second off-lane spawn in a row also drops a FIRE enemy at the
						// boss's progress plus 0.01 and opens the door.
						if (_offSlotSpawnCount >= 2)
						{
							_e.SpawnEnemy((int)EnemyType.FIRE, color, _e.slotPos, percent + 0.01F, true);
							_offSlotSpawnCount = 0;
							_e.OnBossAnimTrigger((int)Enemy.ANIM.DOOR_OPEN);
						}

						percent = 0.0F;
						// Roll is 0 to 99. Below 20 gives FOODFIRE above EASY_2, below 40 gives N
						// (so at easy levels a roll of 15 also gives N), 40 to 79 adds two extra
						// FIRE enemies, and 80 to 99 gives a single FIRE.
						if (roll < 20 && _e.bossDifficulty > (int)DIFF.EASY_2)
						{
							// spawn the hard enemy
							type = (int)Spawn.TYPE.FOODFIRE;
						}
						else if (roll < 40)
						{
							type = (int)Spawn.TYPE.N;
						}
						else if (roll < 80)
						{
							// spawn two extra enemies, give player time to react.
							_e.SpawnEnemy(type, color, _nextRandSlot, percent + .03f, false);
							_e.SpawnEnemy(type, color, _nextRandSlot, percent + .05f, false);
						}
					}
					else
					{
						// In the boss lane, 85 of 100 rolls add two extra FIRE enemies, and the
						// off-lane count resets.
						if (roll < 85)
						{
							// spawn two extra enemies, give player time to react.
							_e.SpawnEnemy(type, color, _nextRandSlot, percent + .03f, false);
							_e.SpawnEnemy(type, color, _nextRandSlot, percent + .05f, false);
						}
						_e.OnBossAnimTrigger((int)Enemy.ANIM.DOOR_OPEN);
						_offSlotSpawnCount = 0;
					}

					// always spawn the enemy that is selected.
					_e.SpawnEnemy(type, color, _nextRandSlot, percent + .01f, _nextRandSlot == _e.slotPos);
					_nextRandSlot = Random.Range(0, 4);

					// For example, EASY_1 forces the boss lane 70% of the time, and the random
					// pick lands there for a quarter of the rest, about 77.5% overall.
					if (_spawnInBossLaneChance > Random.Range(0F, 1F))
					{
						_nextRandSlot = _e.slotPos;
					}

					_playedPreSpawn = false;
				}
				else if (!_playedPreSpawn && _nextSpawnTime <= 0.6f)
				{
					// play warning VFX to show that the boss will spawn in a lane.
					if (_nextRandSlot == _e.slotPos || _offSlotSpawnCount == 1)
					{
						_e.PlaySpawnEffect();
						_e.OnBossAnimTrigger((int)Enemy.ANIM.DOOR_CLOSE);
					}
					_playedPreSpawn = true;
				}
			}
			_e.UpdateAnims();
		}
	}
}
