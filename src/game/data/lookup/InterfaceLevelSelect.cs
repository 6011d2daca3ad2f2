namespace game.data.lookup
{
	public static class InterfaceLevelSelect
	{
		//entity ids in models/gui/interface/levelselect
		public const int ENTITY_LEFT = 1;
		public const int ENTITY_RIGHT = 2;
		public const int ENTITY_SOUND = 3;
		public const int ENTITY_MUSIC = 4;
		
		/// <summary>
		/// each action id equals its entity id, so the callback registered for an entity handles
		/// that action.
		/// </summary>
		public const int ACTION_LEFT_CLICK = ENTITY_LEFT;
		public const int ACTION_RIGHT_CLICK = ENTITY_RIGHT;
		public const int ACTION_SOUND = ENTITY_SOUND;
		public const int ACTION_MUSIC = ENTITY_MUSIC;
		
		//visual ids in the planetButton and levelslot descriptors
		public const int VIS_LOCK = 2;
		/// <summary>
		/// these ids index the visuals of the planetButton and levelslot descriptors, not the
		/// entities above.
		/// </summary>
		public const int VIS_GOLD = 3;
		public const int VIS_SILVER = 4;
		public const int VIS_BRONZE = 5;
		
		//gui.Manager.ANIM clips that LevelSelect adds to the slots and planets
		public const int CLIP_NORMAL = (int)gui.Manager.ANIM.BREATHE_2D;
		/// <summary>
		/// several clips share one ANIM value (slot pop and world 1 pop are both POP_IN_2D);
		/// changing one constant leaves the others alone.
		/// </summary>
		public const int CLIP_SLOT_POP = (int)gui.Manager.ANIM.POP_IN_2D;
		public const int CLIP_SLOT_COLLECT = (int)gui.Manager.ANIM.POP_PRESS_2D;
		public const int CLIP_SLOT_SPARKLE = (int)gui.Manager.ANIM.POP_DEPRESS_2D;
		public const int CLIP_WORLD_1_POP = (int)gui.Manager.ANIM.POP_IN_2D;
		public const int CLIP_WORLD_N_POP = (int)gui.Manager.ANIM.JIGGLE_2D_BIG;
	}
}
