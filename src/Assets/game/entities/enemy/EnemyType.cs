/*
 * Enemy kinds with fixed numeric values that skip numbers, from 7 to 17.
 */
namespace game.entities.enemy
{
	public enum EnemyType
	{
		GHOST = 7,
		FIRE = 9,
		BOMB = 12,
		ELEC = 14,
		CUPCAKE = 15,
		PIG = 16,
		BOSS = 17
	}
}
