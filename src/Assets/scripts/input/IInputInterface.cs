using UnityEngine;
using gui;

namespace input
{
	/// <summary>
	/// fId is the platform finger id, which stays the same across all phases of one touch.
	/// </summary>
	public interface IInputInterface
	{
		//the entity returned on TouchPhase.Began takes that finger's later phases
		Entity DoTouch(TouchPhase phase, int fId, Vector3 hitPoint, bool multiTouchBegan, ref bool hitEntity);
	}
}
