/*
 * Lists the four enemy colors, numbered in order from 0 to 3.
 */
namespace game.entities.enemy
{
	public enum EnemyColor
	{
		RED = 0,
		GREEN = 1,
		BLUE = 2,
		YELLOW = 3
	}
}
