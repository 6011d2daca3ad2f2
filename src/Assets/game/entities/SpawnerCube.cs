/*
 * A cube that carries a set of child visuals and slides them in a straight line from a near slot
 * position to a far one. Init parents and shows the objects, places the cube, and arms the move;
 * Update advances it by deltaTime; Clear unparents and hides everything. Clear walks the objects
 * passed to Init, so Init must run first.
 */
using UnityEngine;
using visual;
using gui;

namespace game.entities
{
	public class SpawnerCube
	{
		public int slotPos;

		protected SimpleVisual _simpleObject;

		private Vector3 _wayPoint;
		public float moveTime;
		public float moveStartTime;
		private Vector3 _moveStartPos;

		public float elapsedTime;

		private SimpleVisual[] _objects;

		public SpawnerCube(GameMode mode)
		{
			moveTime = 0;
			moveStartTime = 0;
			_wayPoint = Vector3.zero;
			_moveStartPos = _wayPoint;

			_simpleObject = new SimpleVisual(Manager.CreateGameObject("models/level/spawner_cube"));
		}

		/// <summary>
		/// offsets must have at least as many entries as objects. The slot sets x, e.g. slot 0
		/// gives x = -80 and slot 2 gives x = 80.
		/// </summary>
		public void Init(int spawnerSlotPos, Vector3[] offsets, SimpleVisual[] objects)
		{
			slotPos = spawnerSlotPos;
			_objects = objects;
			for(int i = 0; i < _objects.Length; i++)
			{
				_objects[i].SetParent(_simpleObject.GetTopTransform());
				_objects[i].GetTopTransform().localPosition = offsets[i];
				_objects[i].SetVisible(true);
			}

			_simpleObject.SetVisible(true);

			SetPos(new Vector3(slotPos * 80.0f - 80.0f, 0, 134));
			SetWayPoint(new Vector3(slotPos * 80.0f - 80.0f, 0, 700));
		}

		public void Clear()
		{
			for(int i = 0; i < _objects.Length; i++)
			{
				_objects[i].ClearParent();
				_objects[i].SetVisible(false);
			}

			_objects = null;

			_simpleObject.SetVisible(false);

			// This reset is needed because Update counts progress from elapsedTime.
			elapsedTime = 0;
		}

		public void SetPos(Vector3 pos)
		{
			_simpleObject.GetTopTransform().position = pos;
		}

		public Vector3 GetPos()
		{
			return _simpleObject.GetTopTransform().position;
		}

		private void SetWayPoint(Vector3 wayPoint)
		{
			_wayPoint = wayPoint;
			// The move runs at 50 units per second. From z 134 to 700 that is 566 / 50 = 11.32 s.
			moveTime = Vector3.Distance(_wayPoint, _simpleObject.GetTopTransform().position) / 50;
			moveStartTime = Time.time;
			_moveStartPos = _simpleObject.GetTopTransform().position;
		}

		// Returns true if the move is complete.
		public bool Update(float deltaTime)
		{
			if(moveTime > 0)
			{
				// Progress comes from the accumulated deltaTime, not from moveStartTime. It
				// returns false on the frame that finishes the move and true on every frame after.
				elapsedTime += deltaTime;
				if(elapsedTime > moveTime)
				{
					_simpleObject.GetTopTransform().position = _wayPoint;
					_wayPoint.x = float.NaN;
					moveTime = 0;
				}
				else
				{
					float t = elapsedTime / moveTime;
					_simpleObject.GetTopTransform().position = Vector3.Lerp(_moveStartPos, _wayPoint, t);
				}
				return false;
			}
			return true;
		}
	}
}
