/*
 * Level spawn entry that triggers a darkness action instead of an enemy. SetData maps the wave
 * token EASY, HARD or END to a DKS_TYPE index and ignores slots, and DoSpawn passes that index to
 * the game mode.
 */
using UnityEngine;

namespace game.level
{
	public class DarknessSpawn : Spawn
	{
		public enum DKS_TYPE
		{
			EASY,
			HARD,
			END
		}

		public int darknessType = -1;
		public DarknessSpawn() : base()
		{
		}

		public override void DoSpawn(GameMode mode, float lagTime)
		{
			mode.DoDarknessAction(darknessType);
		}

		public override void SetData(string slots, int theDelay, int spawnType, string theWave)
		{
			delay = theDelay;
			type = spawnType;

			switch (theWave)
			{
				case "EASY":
					darknessType = (int)DKS_TYPE.EASY;
					break;
				case "HARD":
					darknessType = (int)DKS_TYPE.HARD;
					break;
				case "END":
					darknessType = (int)DKS_TYPE.END;
					break;
				default:
					// An unknown token leaves darknessType unchanged, which is -1 if it was never
					// set.
					Debug.Log("Error! game.level.DarknessSpawn->SetData() - darkness type not recognized (" + theWave + ")");
					break;
			}
		}
	}
}
