/*
 * Base for slotted, colored entities; position goes through the visual's top transform, which
 * subclasses must create first.
 */
using UnityEngine;
using visual;

namespace  game.entities
{
	public class ColorEntity
	{

		protected SimpleVisual _visual;
		
		public int slotPos;

		public int color = -1;
		
		public ColorEntity()
		{
		}
		
		public virtual void SetPos(Vector3 pos)
		{
			_visual.GetTopTransform().position = pos;
		}
		
		public virtual Vector3 GetPos()
		{
			return _visual.GetTopTransform().position;
		}

	}
}
