/*
 * Builds fixed-size object pools up front for enemies, visual effects, bubbles, updatable helpers
 * and VectorTime values, then hands objects out and takes them back through matching Get and Put
 * pairs. The constructor fills every pool once, and no Get method creates objects, so a queue that
 * runs dry makes Queue.Dequeue throw InvalidOperationException. Enemy and effect pools are found
 * by a category pair packed into a Vector2 key, updatables by an int key, and bubbles and
 * VectorTime values each sit in a single queue. While pools are built, the first instance of each
 * pool has its renderers and root GameObject recorded, and both lists are exposed to outside code.
 * Objects must come back through the Put that matches their Get, because each Put routes either by
 * fields stored on the object or by the category the caller passes.
 */
using System.Collections.Generic;
using UnityEngine;
using game.entities;
using game.entities.enemy;
using game.level;
using gui;
using gui.fx;
using gui.update;
using update;

public class PoolManager {
    /// <summary>
    /// Values start at 1 and count up in order, so TONGUE is 1, TEXT 2, SMOKE 3 and COMBINE 4. Each
    /// value becomes the x part of an effect pool key.
    /// </summary>
    public enum FXCAT		: int {	TONGUE = 1, TEXT, SMOKE, COMBINE, COMBINEBAD, EXPLODE, EAT_CORRECT, EAT_WRONG, EAT_WRONG_FIRE, EAT_WRONG_DONUT, DARKNESS, TELEPORTERS, BOSS_GATE_OPEN, COIN_BOUNCE, CUPCAKE_SPIN, CUPCAKE_OPEN, CUPCAKE_OUT, MAC_SPAWN, TUTE_FINGER, LEVELSELECT_BOSS_FLY, LEVEL_BOSS, BOSS_DIZZY_STARS, LEVEL_INTRO_TEXT, HEART_BOUNCE, _1UP_BOUNCE, HEART_UI, HEART_PULSE, HEART_BREAK, HEART_FLY, STAR_EXPLODE_VFX, STAR_GLITTER_VFX, STAR_OUT, PIG_EXPLODE, SAVE_ME_SWIPE, ITEM_CLEARED, RAINBOW_BURST, TP_IN, TP_OUT, HIT_FX, GHOST_REVEAL, BOSS_ANIM, BOSS_DEATH, LEVEL_SELECT_BOSS_DEATH, LEVEL_SELECT_BOSS_LEAVE, BOSS_SHIP_SPARKS, WAND, SPAWN_HOLE, SPAWN_HOLE_SPARKS, CANDY_N_TO_EAT, CANDY_MAC_TO_EAT, CANDY_DONUT_TO_EAT, CANDY_CUPCAKE_TO_EAT, CANDY_SHATTER, PIG_EXPLODE_ANIM, SCORE_FLOAT, LEVEL_INDICATOR, LEVEL_UNLOCK, WORLD_UNLOCK	 }
	public enum FXDKNS		: int {	EASY = 1	 }
	/// <summary>
	/// NICE is 1, so GREAT is 2 and a GREAT text effect lives under key (2, 2).
	/// </summary>
	public enum FXTXT		: int {	NICE = 1, GREAT, SUPER, SWEET, AWESOME, FANTASTIC, EXQUISITE, BEAUTIFUL, GO, YOUWIN	 }
	public enum HITFX		: int {	BOMB = 1, MEGABOMB, BOSS_HEAD, PIG	 }
	public enum SCOREFX  	: int {	S_750= 1, S_1500, S_2250, S_3000	 }
	/// <summary>
	/// No explicit start, so POS is 0, SCALE 1, TEXT 2 and FUNC 3. These ints are the keys of
	/// _upData.
	/// </summary>
	public enum UPDATABLE	: int {	POS, SCALE, TEXT, FUNC	 }
	
	public const float DEFAULT = 0f;
	
	/// <summary>
	/// Static slot for a shared instance. The constructor does not assign it.
	/// </summary>
	public static PoolManager mgr;
	
	/// <summary>
	/// Supplies guiManager, which CreateFXQ uses to build every effect visual.
	/// </summary>
	private main _main;
	/// <summary>
	/// Handed to every Bubble and Enemy built here.
	/// </summary>
	private GameMode _mode;
	/// <summary>
	/// Enemy pools keyed by type alone, for enemies built with color -1.
	/// </summary>
	private Dictionary<int, Queue<Enemy>> _enemyTData		 = new Dictionary<int, Queue<Enemy>>();
	/// <summary>
	/// Enemy pools keyed by (type, color) stored as floats. Small whole numbers convert to float
	/// exactly, so a lookup with the same ints always finds the key.
	/// </summary>
	private Dictionary<Vector2, Queue<Enemy>> _enemyTCData	 = new Dictionary<Vector2, Queue<Enemy>>();
	private Queue<Bubble> _bubblePool;
	/// <summary>
	/// Effect pools keyed by (cat, subcat) as floats. Each queue holds only VisualFX built with
	/// that same pair.
	/// </summary>
	private Dictionary<Vector2, Queue<VisualFX>> _fxData	 = new Dictionary<Vector2, Queue<VisualFX>>();
	/// <summary>
	/// Updatable pools keyed by the int value of UPDATABLE.
	/// </summary>
	private Dictionary<int, Queue<IUpdate>> _upData			 = new Dictionary<int, Queue<IUpdate>>();
	/// <summary>
	/// Renderers under the first object of each pool, so there is one batch per pool, not one per
	/// instance.
	/// </summary>
	private List<Renderer> _renderersToPool					 = new List<Renderer>();
	/// <summary>
	/// Root GameObject of the first object of each pool, added in the same calls as
	/// _renderersToPool.
	/// </summary>
	private List<GameObject> _gameObjectsToPool				 = new List<GameObject>();
	private Queue<VectorTime> _vectorTimePool;
	
	/// <summary>
	/// The builders read _main and _mode, so both fields are set before any of them runs. Build
	/// order also fixes the order of the two draw lists: bubbles first, then effects, then enemies.
	/// Updatables and VectorTime values add nothing to them.
	/// </summary>
	public PoolManager(main m, GameMode mode) {
		_main = m;
		_mode = mode;
		
		CreateBubblePools();
		CreateFXPools();
		CreateEnemyPools();
		CreateUpPools();
		// Up to 50 VectorTime values can be out at once.
		CreateVectorTimePool(50);
	}
	
	/// <summary>
	/// Fills the queue with size values, each starting at Vector3.zero and time 0. size is also the
	/// initial queue capacity.
	/// </summary>
	private void CreateVectorTimePool(int size) {
		_vectorTimePool = new Queue<VectorTime>(size);
		
		for (int i = 0; i < size; i ++) {
			_vectorTimePool.Enqueue(new VectorTime(Vector3.zero, 0f));
		}
	}
	
	// Makes bubbles
	private void CreateBubblePools() {
		// Every bubble gets the pop sound that _mode returns. Only the first bubble's renderers
		// are recorded, since all 50 are built the same way.
		_bubblePool = new Queue<Bubble>();
		
		for (int i = 0; i < 50; i ++) {
			Bubble b = new Bubble(_mode, _mode.GetBubblePopSFX());
			
			// Adds to draw pool just from one (its pooled)
			if (i == 0) { AddRenderersToDrawPool(b.GetGameObject()); }
			
			// Clear runs before each bubble is queued, so a bubble taken from the pool starts
			// reset.
			b.Clear();
			
			_bubblePool.Enqueue(b);
		}
	}
	
	
	// Makes updatables
	private void CreateUpPools() {
		// Only POS, SCALE and FUNC get queues, with 10, 50 and 50 objects. Any other cat passed to
		// GetUpdatable or PutUpdatable finds no queue.
		_upData.Add((int)UPDATABLE.POS, CreateUPQ((int)UPDATABLE.POS, 10));
		_upData.Add((int)UPDATABLE.SCALE, CreateUPQ((int)UPDATABLE.SCALE, 50));
		
		_upData.Add((int)UPDATABLE.FUNC, CreateUPQ((int)UPDATABLE.FUNC, 50));
	}
	
	/// <summary>
	/// Fills a queue with size objects from CreateUP. A size of 0 gives an empty queue, so the
	/// first Get from it throws.
	/// </summary>
	private Queue<IUpdate> CreateUPQ(int cat, int size) {
		Queue<IUpdate> q = new Queue<IUpdate>(size);
		
		for (int i = 0; i < size; i ++) {
			q.Enqueue(CreateUP(cat));
		}
		
		return q;
	}
	
	/// <summary>
	/// Maps a category to its concrete IUpdate type. An unlisted value returns null, and CreateUPQ
	/// would queue that null as is.
	/// </summary>
	private IUpdate CreateUP(int cat) {
		switch (cat) {
			case (int)UPDATABLE.POS	:	return new PosUpdate();
			case (int)UPDATABLE.SCALE	:	return new ScaleUpdate();
			case (int)UPDATABLE.TEXT	:	return new TextUpdate();
			case (int)UPDATABLE.FUNC	:	return new FinishFuncUpdate();
		}
		
		return null;
	}
	
	
	// Makes fx pools with corresponding key values
	private void CreateFXPools() {
		// Each key must equal the cat and subcat passed to CreateFXQ, because PutFX routes a
		// returned effect by the pair stored in it. Dictionary.Add throws ArgumentException on a
		// duplicate key, so each pair may be added only once. Here TONGUE gets key (1, 0) and 60
		// instances.
		_fxData.Add(new Vector2((float)FXCAT.TONGUE, 		0), 	 CreateFXQ("models/wheel/fx/vfx_burst_bubble_p.prefab", 	(int)FXCAT.TONGUE, 					0, 60));
		// Text effects hold one instance each. A second GetFX for (2, 2) before the first is
		// returned empties the queue and throws.
		_fxData.Add(new Vector2((float)FXCAT.TEXT, 			(float)FXTXT.GREAT),
															 CreateFXQ("models/gui/interface/level/streak_reward_holder_great.prefab", (int)FXCAT.TEXT, (int)FXTXT.GREAT,				1));
		_fxData.Add(new Vector2((float)FXCAT.TEXT, 			(float)FXTXT.GO),
															 CreateFXQ("models/gui/interface/level/streak_reward_holder_go.prefab",	(int)FXCAT.TEXT, (int)FXTXT.GO,						1));
		_fxData.Add(new Vector2((float)FXCAT.TEXT, 			(float)FXTXT.YOUWIN),	
															 CreateFXQ("models/gui/interface/level/streak_reward_holder_youwin.prefab",	(int)FXCAT.TEXT, (int)FXTXT.YOUWIN,				1));
		_fxData.Add(new Vector2((float)FXCAT.SMOKE, 		0),	 CreateFXQ("models/enemies/fx/vfx_smoke_p.prefab", 	(int)FXCAT.SMOKE,	0, 20));
		// Subcats 0 to 3 pick the red, green, blue and yellow prefabs. EAT_CORRECT,
		// EAT_WRONG_DONUT, the CANDY_ pools and CANDY_SHATTER use the same 0 to 3 order.
		_fxData.Add(new Vector2((float)FXCAT.COMBINE, 			0),	 CreateFXQ("models/enemies/fx/vfx_foodblend_red_p.prefab", (int)FXCAT.COMBINE, 	0, 10));
		_fxData.Add(new Vector2((float)FXCAT.COMBINE, 			1),	 CreateFXQ("models/enemies/fx/vfx_foodblend_green_p.prefab", (int)FXCAT.COMBINE, 	1, 10));
		_fxData.Add(new Vector2((float)FXCAT.COMBINE, 			2),	 CreateFXQ("models/enemies/fx/vfx_foodblend_blue_p.prefab", (int)FXCAT.COMBINE, 	2, 10));
		_fxData.Add(new Vector2((float)FXCAT.COMBINE, 			3),	 CreateFXQ("models/enemies/fx/vfx_foodblend_yellow_p.prefab", (int)FXCAT.COMBINE, 	3, 30));
		_fxData.Add(new Vector2((float)FXCAT.COMBINEBAD, 	0),	 CreateFXQ("models/enemies/fx/vfx_foodblend_bad_p.prefab", 	(int)FXCAT.COMBINEBAD, 	0, 20));
		_fxData.Add(new Vector2((float)FXCAT.EXPLODE, 		0),	 CreateFXQ("models/enemies/fx/vfx_explosion_p.prefab", 	(int)FXCAT.EXPLODE, 	0, 10));
		// These calls pass layer 0 explicitly; the four-argument overload would use layer 8.
		_fxData.Add(new Vector2((float)FXCAT.EAT_CORRECT, 			0),	 CreateFXQ("models/wheel/fx/eat_vfx_r_p.prefab", 	(int)FXCAT.EAT_CORRECT, 0, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.EAT_CORRECT, 			1),	 CreateFXQ("models/wheel/fx/eat_vfx_g_p.prefab", 	(int)FXCAT.EAT_CORRECT, 1, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.EAT_CORRECT, 			2),	 CreateFXQ("models/wheel/fx/eat_vfx_b_p.prefab", 	(int)FXCAT.EAT_CORRECT, 2, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.EAT_CORRECT, 			3),	 CreateFXQ("models/wheel/fx/eat_vfx_y_p.prefab", 	(int)FXCAT.EAT_CORRECT, 3, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.EAT_WRONG, 	0),	 CreateFXQ("models/wheel/fx/monster_eat_wrong.prefab", (int)FXCAT.EAT_WRONG, 	0, 8, 		0));
		_fxData.Add(new Vector2((float)FXCAT.EAT_WRONG_FIRE, 		0),	 CreateFXQ("models/wheel/fx/monster_eat_fire.prefab", 	(int)FXCAT.EAT_WRONG_FIRE,   0, 8));
		_fxData.Add(new Vector2((float)FXCAT.EAT_WRONG_DONUT, 		0),	 CreateFXQ("models/wheel/fx/donut_miss_r.prefab", 	(int)FXCAT.EAT_WRONG_DONUT, 0, 4));
		_fxData.Add(new Vector2((float)FXCAT.EAT_WRONG_DONUT, 		1),	 CreateFXQ("models/wheel/fx/donut_miss_g.prefab", 	(int)FXCAT.EAT_WRONG_DONUT, 1, 4));
		_fxData.Add(new Vector2((float)FXCAT.EAT_WRONG_DONUT, 		2),	 CreateFXQ("models/wheel/fx/donut_miss_b.prefab", 	(int)FXCAT.EAT_WRONG_DONUT, 2, 4));
		_fxData.Add(new Vector2((float)FXCAT.EAT_WRONG_DONUT, 		3),	 CreateFXQ("models/wheel/fx/donut_miss_y.prefab", 	(int)FXCAT.EAT_WRONG_DONUT, 3, 4));
		_fxData.Add(new Vector2((float)FXCAT.DARKNESS, 		(float)FXDKNS.EASY),	 CreateFXQ("models/level/vfx_fog_easy_p.prefab",   (int)FXCAT.DARKNESS,    (int)FXDKNS.EASY, 1, 0));
		// The subcat here is a TeleportersSpawn.TP_COLOR value. The TP_IN and TP_OUT pools below
		// are keyed the same way.
		_fxData.Add(new Vector2((float)FXCAT.TELEPORTERS,  	(float)TeleportersSpawn.TP_COLOR.BLUE),				 CreateFXQ("models/level/prop_portal_001.prefab",  (int)FXCAT.TELEPORTERS, (int)TeleportersSpawn.TP_COLOR.BLUE, 1, 0));
		_fxData.Add(new Vector2((float)FXCAT.TELEPORTERS,  	(float)TeleportersSpawn.TP_COLOR.ORANGE),				 CreateFXQ("models/level/prop_portal_002.prefab",  (int)FXCAT.TELEPORTERS, (int)TeleportersSpawn.TP_COLOR.ORANGE, 1, 0));
		_fxData.Add(new Vector2((float)FXCAT.BOSS_GATE_OPEN,  	0),				 CreateFXQ("models/enemies/fx/boss_gate_open_vfx_p.prefab",  (int)FXCAT.BOSS_GATE_OPEN, 0, 3, 0));
		_fxData.Add(new Vector2((float)FXCAT.COIN_BOUNCE,  	0),				 CreateFXQ("models/powerups/coin_p.prefab",  (int)FXCAT.COIN_BOUNCE, 0, 30));
		// CUPCAKE_OPEN and CUPCAKE_OUT load the same prefab but get separate keys, so their
		// instances never share a queue.
		_fxData.Add(new Vector2((float)FXCAT.CUPCAKE_OPEN,  	0),				 CreateFXQ("models/enemies/prop_cupcake_holder_anim_p.prefab",  (int)FXCAT.CUPCAKE_OPEN, 0, 3, 0));
		_fxData.Add(new Vector2((float)FXCAT.CUPCAKE_SPIN,  	0),				 CreateFXQ("models/enemies/mac_holder_gameobject_p.prefab",  (int)FXCAT.CUPCAKE_SPIN, 0, 3, 0));
		_fxData.Add(new Vector2((float)FXCAT.CUPCAKE_OUT,  	0),				 CreateFXQ("models/enemies/prop_cupcake_holder_anim_p.prefab",  (int)FXCAT.CUPCAKE_OUT, 0, 3, 0));
		_fxData.Add(new Vector2((float)FXCAT.MAC_SPAWN,  	0),				 CreateFXQ("models/enemies/mac_spawn_core_vfx_p.prefab",  (int)FXCAT.MAC_SPAWN, 0, 3, 0));
		_fxData.Add(new Vector2((float)FXCAT.LEVELSELECT_BOSS_FLY, 0),
															 CreateFXQ("models/gui/interface/levelselect/enemy_boss_levelselect_p.prefab",  (int)FXCAT.LEVELSELECT_BOSS_FLY, 0, 1));
		_fxData.Add(new Vector2((float)FXCAT.LEVEL_BOSS, 0),
															 CreateFXQ("models/gui/interface/level/enemy_boss_level_p.prefab",  (int)FXCAT.LEVEL_BOSS, 0, 1));
		_fxData.Add(new Vector2((float)FXCAT.BOSS_DIZZY_STARS, 0),
															 CreateFXQ("models/enemies/boss_headspin_root_p.prefab",  (int)FXCAT.BOSS_DIZZY_STARS, 0, 1, 0));
		_fxData.Add(new Vector2((float)FXCAT.LEVEL_INTRO_TEXT, 0),
															 CreateFXQ("models/gui/interface/level/level_intro_text_holder_p.prefab",  (int)FXCAT.LEVEL_INTRO_TEXT, 0, 1));
		_fxData.Add(new Vector2((float)FXCAT.HEART_BOUNCE, 0),
															 CreateFXQ("models/powerups/heart_bounce_001_p.prefab", (int)FXCAT.HEART_BOUNCE, 0, 5));
		_fxData.Add(new Vector2((float)FXCAT._1UP_BOUNCE, 0),
															 CreateFXQ("models/powerups/1_up_gameobject_p.prefab", (int)FXCAT._1UP_BOUNCE, 0,  5));
		_fxData.Add(new Vector2((float)FXCAT.HEART_UI, 0),
															 CreateFXQ("models/powerups/heart_001_p.prefab", (int)FXCAT.HEART_UI, 0, 5));
		_fxData.Add(new Vector2((float)FXCAT.HEART_BREAK, 0),
															 CreateFXQ("models/powerups/heart_broken_001.prefab", (int)FXCAT.HEART_BREAK, 0, 5));
		_fxData.Add(new Vector2((float)FXCAT.HEART_PULSE, 0),
															 CreateFXQ("models/gui/interface/endoflevel/fx/heart_palse_p.prefab", (int)FXCAT.HEART_PULSE, 0, 5));
		_fxData.Add(new Vector2((float)FXCAT.HEART_FLY, 0),
															 CreateFXQ("models/gui/interface/endoflevel/heart_move_container_p.prefab", (int)FXCAT.HEART_FLY, 0, 3));
		_fxData.Add(new Vector2((float)FXCAT.STAR_EXPLODE_VFX, 0),
															 CreateFXQ("models/gui/interface/endoflevel/fx/star_spark_endoflevel_p.prefab", (int)FXCAT.STAR_EXPLODE_VFX, 0, 6));
		_fxData.Add(new Vector2((float)FXCAT.STAR_GLITTER_VFX, 0),
															 CreateFXQ("models/gui/interface/endoflevel/fx/star_glitter_endoflevel_p.prefab", (int)FXCAT.STAR_GLITTER_VFX, 0, 6));
		_fxData.Add(new Vector2((float)FXCAT.PIG_EXPLODE, 0),
															 CreateFXQ("models/level/unlock_level_y.prefab", (int)FXCAT.PIG_EXPLODE, 0, 8));
		_fxData.Add(new Vector2((float)FXCAT.STAR_OUT, 0),
															 CreateFXQ("models/enemies/prop_piggy_p.prefab", (int)FXCAT.STAR_OUT, 0, 8, 0));
		_fxData.Add(new Vector2((float)FXCAT.LEVEL_UNLOCK, 0),	
															CreateFXQ("models/level/unlock_level.prefab", (int)FXCAT.LEVEL_UNLOCK, 0, 5));
		_fxData.Add(new Vector2((float)FXCAT.WORLD_UNLOCK, 0),
															 CreateFXQ("models/level/unlock_world.prefab", (int)FXCAT.WORLD_UNLOCK, 0, 5));
		_fxData.Add(new Vector2((float)FXCAT.SAVE_ME_SWIPE, 0),
															 CreateFXQ("models/powerups/screen_swipe_p.prefab", (int)FXCAT.SAVE_ME_SWIPE, 0, 3));
		_fxData.Add(new Vector2((float)FXCAT.ITEM_CLEARED, 0),
															 CreateFXQ("models/powerups/screen_item_clear_vfx.prefab", (int)FXCAT.ITEM_CLEARED, 0, 60));
		_fxData.Add(new Vector2((float)FXCAT.RAINBOW_BURST, 0),
															 CreateFXQ("models/level/rainbow_burst_b.prefab", (int)FXCAT.RAINBOW_BURST, 0, 3));
		_fxData.Add(new Vector2((float)FXCAT.TP_IN, 	(float)TeleportersSpawn.TP_COLOR.BLUE),
															 CreateFXQ("models/level/vfx_porthole_core_blue_in_p.prefab", 	(int)FXCAT.TP_IN, (int)TeleportersSpawn.TP_COLOR.BLUE, 20));
		_fxData.Add(new Vector2((float)FXCAT.TP_OUT,	(float)TeleportersSpawn.TP_COLOR.BLUE),
															 CreateFXQ("models/level/vfx_porthole_core_blue_out_p.prefab",	(int)FXCAT.TP_OUT, (int)TeleportersSpawn.TP_COLOR.BLUE, 20));
		_fxData.Add(new Vector2((float)FXCAT.TP_IN, 	(float)TeleportersSpawn.TP_COLOR.ORANGE),
															 CreateFXQ("models/level/vfx_porthole_core_yellow_in_p.prefab", (int)FXCAT.TP_IN, (int)TeleportersSpawn.TP_COLOR.ORANGE, 20));
		_fxData.Add(new Vector2((float)FXCAT.TP_OUT,	(float)TeleportersSpawn.TP_COLOR.ORANGE),
															 CreateFXQ("models/level/vfx_porthole_core_yellow_out_p.prefab",(int)FXCAT.TP_OUT, (int)TeleportersSpawn.TP_COLOR.ORANGE, 20));
		// The subcat is an HITFX value: BOMB 1, MEGABOMB 2, BOSS_HEAD 3 and PIG 4.
		_fxData.Add(new Vector2((float)FXCAT.HIT_FX,	(float)HITFX.BOMB),
															 CreateFXQ("models/enemies/fx/vfx_bomb_hit_up.prefab", 			(int)FXCAT.HIT_FX, (int)HITFX.BOMB, 30));
		_fxData.Add(new Vector2((float)FXCAT.HIT_FX,	(float)HITFX.MEGABOMB),
															 CreateFXQ("models/enemies/fx/vfx_bomb_elec_hit_up.prefab", 	(int)FXCAT.HIT_FX, (int)HITFX.MEGABOMB, 40));
		_fxData.Add(new Vector2((float)FXCAT.HIT_FX,	(float)HITFX.BOSS_HEAD),
															 CreateFXQ("models/enemies/fx/vfx_boss_head_star.prefab",		(int)FXCAT.HIT_FX, (int)HITFX.BOSS_HEAD, 30));
		_fxData.Add(new Vector2((float)FXCAT.HIT_FX,	(float)HITFX.PIG),
															 CreateFXQ("models/enemies/fx/vfx_pig_hit_up.prefab",		(int)FXCAT.HIT_FX, (int)HITFX.PIG, 40));
		_fxData.Add(new Vector2((float)FXCAT.GHOST_REVEAL, 0),
															 CreateFXQ("models/enemies/fx/paper_bag_burst_p.prefab", (int)FXCAT.GHOST_REVEAL, 0, 20));
		_fxData.Add(new Vector2((float)FXCAT.BOSS_ANIM, 0),
															 CreateFXQ("models/enemies/enemy_boss_p.prefab", (int)FXCAT.BOSS_ANIM, 0, 3, 0));
		_fxData.Add(new Vector2((float)FXCAT.BOSS_DEATH, 0),
															 CreateFXQ("models/enemies/enemy_boss_death_p.prefab", (int)FXCAT.BOSS_DEATH, 0, 1, 0));
		_fxData.Add(new Vector2((float)FXCAT.LEVEL_SELECT_BOSS_DEATH, 0),
															 CreateFXQ("models/enemies/enemy_boss_death_p.prefab", (int)FXCAT.LEVEL_SELECT_BOSS_DEATH, 0, 1));
		_fxData.Add(new Vector2((float)FXCAT.LEVEL_SELECT_BOSS_LEAVE, 0),
															 CreateFXQ("models/enemies/enemy_boss_map_p.prefab", (int)FXCAT.LEVEL_SELECT_BOSS_LEAVE, 0, 1));
		_fxData.Add(new Vector2((float)FXCAT.BOSS_SHIP_SPARKS, 0),
															 CreateFXQ("models/enemies/fx/vfx_boss_shipspark.prefab", (int)FXCAT.BOSS_SHIP_SPARKS, 0, 1));
		_fxData.Add(new Vector2((float)FXCAT.WAND, 0),
															 CreateFXQ("models/wheel/fx/big_wand_final_anim_p.prefab", (int)FXCAT.WAND, 0, 1));
		_fxData.Add(new Vector2((float)FXCAT.SPAWN_HOLE, 0),
															 CreateFXQ("models/level/spawn_hole_p.prefab", (int)FXCAT.SPAWN_HOLE, 0, 20, 0));
		_fxData.Add(new Vector2((float)FXCAT.SPAWN_HOLE_SPARKS, 0),
															 CreateFXQ("models/level/spawn_hole_spark_p.prefab", (int)FXCAT.SPAWN_HOLE_SPARKS, 0, 20));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_N_TO_EAT, 0),
															 CreateFXQ("models/enemies/food_candy_r_p.prefab", (int)FXCAT.CANDY_N_TO_EAT, 0, 6, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_N_TO_EAT, 1),
															 CreateFXQ("models/enemies/food_candy_g_p.prefab", (int)FXCAT.CANDY_N_TO_EAT, 1, 6, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_N_TO_EAT, 2),
															 CreateFXQ("models/enemies/food_candy_b_p.prefab", (int)FXCAT.CANDY_N_TO_EAT, 2, 6, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_N_TO_EAT, 3),
															 CreateFXQ("models/enemies/food_candy_y_p.prefab", (int)FXCAT.CANDY_N_TO_EAT, 3, 6, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_MAC_TO_EAT, 0),
															 CreateFXQ("models/enemies/food_macaroon_r_p.prefab", (int)FXCAT.CANDY_MAC_TO_EAT, 0, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_MAC_TO_EAT, 1),
															 CreateFXQ("models/enemies/food_macaroon_g_p.prefab", (int)FXCAT.CANDY_MAC_TO_EAT, 1, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_MAC_TO_EAT, 2),
															 CreateFXQ("models/enemies/food_macaroon_b_p.prefab", (int)FXCAT.CANDY_MAC_TO_EAT, 2, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_MAC_TO_EAT, 3),
															 CreateFXQ("models/enemies/food_macaroon_y_p.prefab", (int)FXCAT.CANDY_MAC_TO_EAT, 3, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_DONUT_TO_EAT, 0),
															 CreateFXQ("models/enemies/food_donut_r_p.prefab", (int)FXCAT.CANDY_DONUT_TO_EAT, 0, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_DONUT_TO_EAT, 1),
															 CreateFXQ("models/enemies/food_donut_g_p.prefab", (int)FXCAT.CANDY_DONUT_TO_EAT, 1, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_DONUT_TO_EAT, 2),
															 CreateFXQ("models/enemies/food_donut_b_p.prefab", (int)FXCAT.CANDY_DONUT_TO_EAT, 2, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_DONUT_TO_EAT, 3),
															 CreateFXQ("models/enemies/food_donut_y_p.prefab", (int)FXCAT.CANDY_DONUT_TO_EAT, 3, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_CUPCAKE_TO_EAT, 0),
															 CreateFXQ("models/enemies/food_cupcake_r_p.prefab", (int)FXCAT.CANDY_CUPCAKE_TO_EAT, 0, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_CUPCAKE_TO_EAT, 1),
															 CreateFXQ("models/enemies/food_cupcake_g_p.prefab", (int)FXCAT.CANDY_CUPCAKE_TO_EAT, 1, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_CUPCAKE_TO_EAT, 2),
															 CreateFXQ("models/enemies/food_cupcake_b_p.prefab", (int)FXCAT.CANDY_CUPCAKE_TO_EAT, 2, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_CUPCAKE_TO_EAT, 3),
															 CreateFXQ("models/enemies/food_cupcake_y_p.prefab", (int)FXCAT.CANDY_CUPCAKE_TO_EAT, 3, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_SHATTER, 0),
															 CreateFXQ("models/enemies/fx/mismatch_smash_r.prefab", (int)FXCAT.CANDY_SHATTER, 0, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_SHATTER, 1),
															 CreateFXQ("models/enemies/fx/mismatch_smash_g.prefab", (int)FXCAT.CANDY_SHATTER, 1, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_SHATTER, 2),
															 CreateFXQ("models/enemies/fx/mismatch_smash_b.prefab", (int)FXCAT.CANDY_SHATTER, 2, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.CANDY_SHATTER, 3),
															 CreateFXQ("models/enemies/fx/mismatch_smash_y.prefab", (int)FXCAT.CANDY_SHATTER, 3, 5, 0));
		_fxData.Add(new Vector2((float)FXCAT.PIG_EXPLODE_ANIM, 0),
															 CreateFXQ("models/enemies/prop_piggy_p.prefab", (int)FXCAT.PIG_EXPLODE_ANIM, 0, 5));
		// The subcat is a SCOREFX value from S_750 = 1 to S_3000 = 4. S_3000 gets 60 instances;
		// the others get 10.
		_fxData.Add(new Vector2((float)FXCAT.SCORE_FLOAT, (float)SCOREFX.S_750),
															 CreateFXQ("models/powerups/score_750_p.prefab", (int)FXCAT.SCORE_FLOAT, (int)SCOREFX.S_750, 10));
		_fxData.Add(new Vector2((float)FXCAT.SCORE_FLOAT, (float)SCOREFX.S_1500),
															 CreateFXQ("models/powerups/score_1500_p.prefab", (int)FXCAT.SCORE_FLOAT, (int)SCOREFX.S_1500, 10));
		_fxData.Add(new Vector2((float)FXCAT.SCORE_FLOAT, (float)SCOREFX.S_2250),
															 CreateFXQ("models/powerups/score_2250_p.prefab", (int)FXCAT.SCORE_FLOAT, (int)SCOREFX.S_2250, 10));
		_fxData.Add(new Vector2((float)FXCAT.SCORE_FLOAT, (float)SCOREFX.S_3000),
															 CreateFXQ("models/powerups/score_3000_p.prefab", (int)FXCAT.SCORE_FLOAT, (int)SCOREFX.S_3000, 60));
		_fxData.Add(new Vector2((float)FXCAT.LEVEL_INDICATOR, 0),
															 CreateFXQ("models/gui/interface/levelselect/level_current_indicate_vfx_p.prefab", (int)FXCAT.LEVEL_INDICATOR, 0, 1));
	}
	
	// Creates and returns a VisualFX pool
	private Queue<VisualFX> CreateFXQ(string goPath, int cat, int subcat, int size) {
		return CreateFXQ(goPath, cat, subcat, size, 8);
	}
	
	/// <summary>
	/// Builds size visuals through guiManager.GetEntity. The cast to Visual throws
	/// InvalidCastException if the entity at goPath is not a Visual.
	/// </summary>
	private Queue<VisualFX> CreateFXQ(string goPath, int cat, int subcat, int size, int layer) {
		Queue<VisualFX> q = new Queue<VisualFX>(size);
		
		for (int i = 0; i < size; i++) {
			Visual v = (Visual) _main.guiManager.GetEntity(goPath);
			
			// To draw fx correctly when pooled
			if (i == 0) { AddRenderersToDrawPool(v.GetGameObject()); }
			
			// Every instance gets the layer, not just the first.
			v.SetLayer(layer);
			
			// The wrapper stores cat and subcat, which PutFX later uses to find this queue again.
			VisualFX vFX = new VisualFX(v, cat, subcat);
			// Pooled effects stay hidden until a caller takes one and shows it.
			v.Hide();
			q.Enqueue(vFX);
		}
		
		return q;
	}
	
	/// <summary>
	/// GetComponentsInChildren with no argument includes g itself and skips inactive children.
	/// Repeated calls for the same object would add its renderers again.
	/// </summary>
	private void AddRenderersToDrawPool(GameObject g) {
		Renderer[] rs = g.GetComponentsInChildren<Renderer>();
		
		for (int i = 0; i < rs.Length; i++) {
			_renderersToPool.Add(rs[i]);
		}
		
		_gameObjectsToPool.Add(g);
	}
	
	
	/// <summary>
	/// Builds hidden SimpleVisual objects from gui.Manager.CreateGameObject. For the first one it
	/// records the top GameObject rather than the object passed to the constructor.
	/// </summary>
	private Queue<visual.SimpleVisual> CreateVisQ(string goPath, int size) {
		Queue<visual.SimpleVisual> q = new Queue<visual.SimpleVisual>(size);
		
		for (int i = 0; i < size; i++) {
			visual.SimpleVisual v = new visual.SimpleVisual(gui.Manager.CreateGameObject(goPath));
			
			if (i == 0) { AddRenderersToDrawPool(v.GetTopGameObject()); }
			
			v.SetVisible(false);
			q.Enqueue(v);
		}
		
		return q;
	}
	
	
	// Creates the enemy pools
	private void CreateEnemyPools() {
		// Each of the 24 combined pools is keyed by (Spawn.TYPE, EnemyColor), matching the type
		// and color given to CreateEQ. That match is what lets PutEnemy return an enemy to its own
		// queue. N gets 40 per color.
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.N, (int)EnemyColor.RED), CreateEQ("food_candy_r_p", (int)Spawn.TYPE.N, (int)EnemyColor.RED, 40));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.N, (int)EnemyColor.GREEN), CreateEQ("food_candy_g_p", (int)Spawn.TYPE.N, (int)EnemyColor.GREEN, 40));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.N, (int)EnemyColor.BLUE), CreateEQ("food_candy_b_p", (int)Spawn.TYPE.N, (int)EnemyColor.BLUE, 40));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.N, (int)EnemyColor.YELLOW), CreateEQ("food_candy_y_p", (int)Spawn.TYPE.N, (int)EnemyColor.YELLOW, 40));
		
		// LARGE loads the same candy prefabs as N but has its own queues, so large and normal
		// candies never mix.
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.LARGE, (int)EnemyColor.RED), CreateEQ("food_candy_r_p", (int)Spawn.TYPE.LARGE, (int)EnemyColor.RED, 10));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.LARGE, (int)EnemyColor.GREEN), CreateEQ("food_candy_g_p", (int)Spawn.TYPE.LARGE, (int)EnemyColor.GREEN, 10));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.LARGE, (int)EnemyColor.BLUE), CreateEQ("food_candy_b_p", (int)Spawn.TYPE.LARGE, (int)EnemyColor.BLUE, 10));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.LARGE, (int)EnemyColor.YELLOW), CreateEQ("food_candy_y_p", (int)Spawn.TYPE.LARGE, (int)EnemyColor.YELLOW, 10));
		
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.FOODFIRE, (int)EnemyColor.RED), CreateEQ("food_macaroon_r_p", (int)Spawn.TYPE.FOODFIRE, (int)EnemyColor.RED, 20));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.FOODFIRE, (int)EnemyColor.GREEN), CreateEQ("food_macaroon_g_p", (int)Spawn.TYPE.FOODFIRE, (int)EnemyColor.GREEN, 20));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.FOODFIRE, (int)EnemyColor.BLUE), CreateEQ("food_macaroon_b_p", (int)Spawn.TYPE.FOODFIRE, (int)EnemyColor.BLUE, 20));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.FOODFIRE, (int)EnemyColor.YELLOW), CreateEQ("food_macaroon_y_p", (int)Spawn.TYPE.FOODFIRE, (int)EnemyColor.YELLOW, 20));

		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.LARGEFOODFIRE, (int)EnemyColor.RED), CreateEQ("food_macaroon_r_p", (int)Spawn.TYPE.LARGEFOODFIRE, (int)EnemyColor.RED, 10));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.LARGEFOODFIRE, (int)EnemyColor.GREEN), CreateEQ("food_macaroon_g_p", (int)Spawn.TYPE.LARGEFOODFIRE, (int)EnemyColor.GREEN, 10));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.LARGEFOODFIRE, (int)EnemyColor.BLUE), CreateEQ("food_macaroon_b_p", (int)Spawn.TYPE.LARGEFOODFIRE, (int)EnemyColor.BLUE, 10));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.LARGEFOODFIRE, (int)EnemyColor.YELLOW), CreateEQ("food_macaroon_y_p", (int)Spawn.TYPE.LARGEFOODFIRE, (int)EnemyColor.YELLOW, 10));
		
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.DONUT, (int)EnemyColor.RED), CreateEQ("food_donut_r_p", (int)Spawn.TYPE.DONUT, (int)EnemyColor.RED, 5));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.DONUT, (int)EnemyColor.GREEN), CreateEQ("food_donut_g_p", (int)Spawn.TYPE.DONUT, (int)EnemyColor.GREEN, 5));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.DONUT, (int)EnemyColor.BLUE), CreateEQ("food_donut_b_p", (int)Spawn.TYPE.DONUT, (int)EnemyColor.BLUE, 5));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.DONUT, (int)EnemyColor.YELLOW), CreateEQ("food_donut_y_p", (int)Spawn.TYPE.DONUT, (int)EnemyColor.YELLOW, 5));
		
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.CUPCAKE, (int)EnemyColor.RED), CreateEQ("food_cupcake_r_p", (int)Spawn.TYPE.CUPCAKE, (int)EnemyColor.RED, 5));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.CUPCAKE, (int)EnemyColor.GREEN), CreateEQ("food_cupcake_g_p", (int)Spawn.TYPE.CUPCAKE, (int)EnemyColor.GREEN, 5));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.CUPCAKE, (int)EnemyColor.BLUE), CreateEQ("food_cupcake_b_p", (int)Spawn.TYPE.CUPCAKE, (int)EnemyColor.BLUE, 5));
		_enemyTCData.Add(new Vector2((int)Spawn.TYPE.CUPCAKE, (int)EnemyColor.YELLOW), CreateEQ("food_cupcake_y_p", (int)Spawn.TYPE.CUPCAKE, (int)EnemyColor.YELLOW, 5));
		
		_enemyTData.Add((int)EnemyType.GHOST, CreateEQ("enemy_paperbag_p", (int)EnemyType.GHOST, 	-1, 20));
		_enemyTData.Add((int)EnemyType.FIRE, CreateEQ("enemy_firecore_p", (int)EnemyType.FIRE, 	-1, 40));
		_enemyTData.Add((int)EnemyType.BOMB, CreateEQ("enemy_bomb_p", (int)EnemyType.BOMB, 		-1, 20));
		_enemyTData.Add((int)Spawn.TYPE.POISON, CreateEQ("enemy_bomb_p", (int)Spawn.TYPE.POISON, 		-1, 10));
		_enemyTData.Add((int)EnemyType.ELEC, CreateEQ("enemy_elec_bomb_p", (int)EnemyType.ELEC, 	-1, 20));
		_enemyTData.Add((int)EnemyType.PIG, CreateEQ("prop_piggy_p", (int)EnemyType.PIG, 			-1, 20));
		_enemyTData.Add((int)EnemyType.CUPCAKE, CreateEQ("prop_cupcake_holder_anim_p", (int)EnemyType.CUPCAKE, 	-1, 3));
		_enemyTData.Add((int)EnemyType.BOSS, CreateEQ("enemy_boss_p", (int)EnemyType.BOSS, 	-1, 1));
	}
	
	// Creates and returns an Enemy pool
	private Queue<Enemy> CreateEQ(string goPath, int type, int color, int size) {
		Queue<Enemy> q = new Queue<Enemy>(size);
		
		for (int i = 0; i < size; i++) {
			 Enemy e = new Enemy(_mode, type, color, goPath);
			// If its first, adds to the draw stuff
			if (i == 0) { 
				AddRenderersToDrawPool(e.GetGameObject()); 
				if (e.HasFireGameObject()) { AddRenderersToDrawPool(e.GetFireGameObject()); }
			}
			
			e.HideGOAndFire();
			q.Enqueue(e);
		}
		
		return q;
	}
	
	
	//// Enemies ////
	
	public Enemy GetEnemy(int colorIndex, int type) {
		return FindQueue(colorIndex, type).Dequeue();
	}
	
	/// <summary>
	/// Routes by the color and type stored on the enemy. Nothing checks for repeats, so putting the
	/// same enemy twice queues it twice, and it can then be handed out twice.
	/// </summary>
	public void PutEnemy(Enemy e) {
		FindQueue(e.color, e.type).Enqueue(e);
	}
	
	// Enemy queue lookup
	private Queue<Enemy> FindQueue(int colorIndex, int type) {
		Queue<Enemy> q;
		
		switch (type) {
			case (int)Spawn.TYPE.N	:
			case (int)Spawn.TYPE.LARGE	:
			case (int)Spawn.TYPE.FOODFIRE	:
			case (int)Spawn.TYPE.LARGEFOODFIRE	:
			case (int)Spawn.TYPE.DONUT	:
			case (int)Spawn.TYPE.CUPCAKE	:
			case (int)Spawn.TYPE.CAKE	:
				
				if (_enemyTCData.TryGetValue(new Vector2(type, colorIndex), out q) == false) {
					Debug.Log("game.pool.PoolManager->FindQueue() - Enemy pool not found for type (" + type + ") colorIndex (" + colorIndex + ")");				
					return null;
				}
				break;
			default:
				if (_enemyTData.TryGetValue(type, out q) == false) {
					Debug.Log("game.pool.PoolManager->FindQueue() - Enemy pool not found for type (" + type + ")");				
					return null;
				}
				break;
		}
		
		return q;
	}
	
	
	
	//// FX ////
	
	public VisualFX GetFX(int cat, int subcat) {
		return FindFXQueue(cat, subcat).Dequeue();
	}
	
	/// <summary>
	/// Uses the cat and subcat fixed when the VisualFX was built, so callers never pass a category.
	/// </summary>
	public void PutFX(VisualFX v) {
		FindFXQueue(v.cat, v.subcat).Enqueue(v);
	}
	
	// fx Queue lookup
	private Queue<VisualFX> FindFXQueue(int cat, int subcat) {
		Queue<VisualFX> q;
		
		if (_fxData.TryGetValue(new Vector2(cat, subcat), out q) == false) {
			Debug.Log("game.pool.PoolManager->FindFXQueue() - fx pool not found for cat (" + cat + ") subcat (" + subcat + ")");				
			return null;
		}
		
		return q;
	}
	
	// Bubbles
	public Bubble GetBubble() {
		return _bubblePool.Dequeue();
	}
	
	/// <summary>
	/// No check is made, so any Bubble put here joins the pool and can grow it past 50.
	/// </summary>
	public void PutBubble(Bubble b) {
		_bubblePool.Enqueue(b);
	}
	
	
	//// up stuff ////
	
	public IUpdate GetUpdatable(int cat) {
		return FindUpQueue(cat).Dequeue();
	}
	
	/// <summary>
	/// Enqueues into whichever pool cat names. A ScaleUpdate put back with POS would later be
	/// handed out as a POS updatable.
	/// </summary>
	public void PutUpdatable(IUpdate u, int cat) {
		FindUpQueue(cat).Enqueue(u);
	}
	
	// updatable Queue lookup
	private Queue<IUpdate> FindUpQueue(int cat) {
		Queue<IUpdate> q;
		
		if (_upData.TryGetValue(cat, out q) == false) {
			Debug.Log("game.pool.PoolManager->FindUpQueue() - updatable pool not found for cat (" + cat + ")");				
			return null;
		}
		
		return q;
	}
	
	
	
	
	/// Pooled objects to add to draw components
	
	public List<Renderer> GetRenderersToPool() {
		return _renderersToPool;
	}
	
	/// <summary>
	/// Also the live list, holding one root GameObject per pool.
	/// </summary>
	public List<GameObject> GetGOsToPool() {
		return _gameObjectsToPool;
	}
	
	
	
	// VectorTime
	public VectorTime GetVT() {
		return _vectorTimePool.Dequeue();
	}
	
	/// <summary>
	/// Does not reset the value, so the next GetVT receives whatever the previous user left in it.
	/// </summary>
	public void PutVT(VectorTime vt) {
		_vectorTimePool.Enqueue(vt);
	}
}
