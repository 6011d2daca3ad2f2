/*
 * Builds gui interfaces and entities straight from the shipped files through a fresh Manager and
 * drives them with DoTouch calls, checking callbacks, switch state, layout numbers and which
 * textures the engine lists as visible. The constructor resets the engine and silences its output,
 * so each test starts from an empty scene; Dispose restores console output and clears the pool
 * manager that the draggable test sets up. Touch hit-tests an interface at a point and returns the
 * entity under it, and later touch phases are sent to that entity directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using gui;
using Xunit;

// The gui parts as the screens use them, over the shipped interface, descriptor and font files.
public class GuiTests : IDisposable
{
	private readonly Manager _mgr;

	public GuiTests()
	{
		Engine.Reset();
		Engine.output = TextWriter.Null;
		_mgr = new Manager();
	}

	public void Dispose()
	{
		Engine.output = Console.Out;
		PoolManager.mgr = null;
	}

	[Fact]
	public void ButtonClicksOnlyWhenTheTouchEndsOnIt()
	{
		Interface inter = _mgr.GetInterface("models/gui/interface/mainmenu");
		int clicks = 0, leaves = 0;
		// Entity id 2 of the main menu is the button at 160,190; the callback counts clicks.
		inter.AddCallBack(2, () => clicks++);
		Entity play = Touch(inter, TouchPhase.Began, 160, 190);
		Assert.IsType<Button>(play);
		// The touch ends at 170,200, still on the button, so it counts as a click.
		play.DoTouch(TouchPhase.Ended, 0, new Vector3(170, 0, 200));
		Assert.Equal(1, clicks);

		((Button)play).SetOnAction((int)Button.ACTION.LEAVE, new Action(() => leaves++));
		Touch(inter, TouchPhase.Began, 160, 190);
		// Moving to 300,400 leaves the button: the leave action fires and the end off the button
		// gives no click.
		play.DoTouch(TouchPhase.Moved, 0, new Vector3(300, 0, 400));
		play.DoTouch(TouchPhase.Ended, 0, new Vector3(300, 0, 400));
		Assert.Equal(1, clicks);
		Assert.Equal(1, leaves);
	}

	[Fact]
	public void SwitchFlipsBeforeItsClickCallback()
	{
		Interface inter = _mgr.GetInterface("models/gui/interface/mainmenu");
		Switch sound = (Switch)inter.GetChild(3);
		bool seen = false;
		// The callback reads the switch state, so seen is true only if the flip came before the
		// callback.
		inter.AddCallBack(3, () => seen = sound.GetSelected());
		Touch(inter, TouchPhase.Began, 40, 40).DoTouch(TouchPhase.Ended, 0, new Vector3(40, 0, 40));
		Assert.True(seen);
		Assert.Contains("models/gui/interface/common/sound_on.tga", Visible());

		// A touch that begins on the switch but ends at 200,200 changes nothing: it stays selected
		// and shows only its on image.
		Entity e = Touch(inter, TouchPhase.Began, 40, 40);
		e.DoTouch(TouchPhase.Moved, 0, new Vector3(200, 0, 200));
		e.DoTouch(TouchPhase.Ended, 0, new Vector3(200, 0, 200));
		Assert.True(sound.GetSelected());
		Assert.Contains("models/gui/interface/common/sound_on.tga", Visible());
		Assert.DoesNotContain("models/gui/interface/common/sound_off.tga", Visible());
	}

	[Fact]
	public void BarFillFollowsItsPercent()
	{
		Bar progress = (Bar)_mgr.GetInterface("models/gui/interface/levelhud").GetChild(0);
		progress.SetPercent(0.25f);
		Transform fill = progress.GetGameObject().transform.Cast<Transform>().First(t => t.name.EndsWith("bar_fill.tga"));
		// At 25 % the fill is 170 × 0.25 = 42.5 wide, and its expected x, 220 − 170 × 0.375 =
		// 156.25, puts its left edge at 135 = 220 − 85, where a full 170-wide fill centred at 220
		// would start.
		Assert.Equal(170 * 0.25f, fill.localScale.x);
		Assert.Equal(220 - 170 * 0.375f, fill.position.x);
	}

	[Fact]
	public void TextVisualShowsItsString()
	{
		TextVisual text = (TextVisual)_mgr.GetInterface("models/gui/interface/levelhud").GetChild(28);
		text.SetValue("LEVEL 3");
		_mgr.Update();
		Assert.Contains("text \"LEVEL 3\"", Visible());
		// "LEVEL 3" is seven characters, space included, and each is 12 wide in this font, giving
		// 84.
		Assert.Equal(7 * 12f, text.GetSizeX());

		text.SetValue("");
		_mgr.Update();
		// An empty string leaves no text object in the visible list at all.
		Assert.DoesNotContain(Visible(), n => n.StartsWith("text "));

		// a new string's mesh replaces the old one, which is let go
		Mesh shown = text.GetGameObject().GetComponent<MeshFilter>().mesh;
		text.SetValue("LEVEL 4");
		_mgr.Update();
		// The check goes through Unity's Object equality, which reports a destroyed object as
		// null, so it shows that the old mesh was destroyed when the new string was drawn.
		Assert.True(shown == null);
	}

	[Fact]
	public void AVisualUnloadedTwiceLogsTheMissingReference()
	{
		StringWriter log = new StringWriter();
		Engine.output = log;
		Visual heart = (Visual)_mgr.GetEntity("models/gui/interface/common/heart.tga");
		heart.UnloadAssets(_mgr);
		heart.UnloadAssets(_mgr);
		// The first unload takes the texture's last reference; the second finds none and logs it.
		Assert.Contains("has no references to be decremented", log.ToString());
	}

	[Fact]
	public void AMoveClipIsMadeForEachObjectsOwnDepth()
	{
		GameObject low = new GameObject("low"), high = new GameObject("high");
		high.transform.localPosition = new Vector3(0, 5, 0);
		// Both calls pass the same animation and arguments, and the objects differ only in local
		// y, 0 against 5.
		_mgr.AddAnimToGO(low, (int)Manager.ANIM.MOVE_Z_FROM_520, 60, 455);
		_mgr.AddAnimToGO(high, (int)Manager.ANIM.MOVE_Z_FROM_520, 60, 455);
		Assert.NotSame(low.animation.clip, high.animation.clip);
	}

	[Fact]
	public void DraggableTellsAFlickFromAMove()
	{
		// The PoolManager is made without running its constructor, and only its vector-time pool,
		// of 10 entries, is created through reflection; Dispose sets PoolManager.mgr back to null.
		PoolManager.mgr = (PoolManager)RuntimeHelpers.GetUninitializedObject(typeof(PoolManager));
		typeof(PoolManager).GetMethod("CreateVectorTimePool", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(PoolManager.mgr, new object[] { 10 });
		Draggable planet = (Draggable)_mgr.GetEntity("models/gui/interface/levelselect/planetButton.drag");
		planet.SetValue("models/gui/interface/levelselect/planet_001");
		planet.TriggerSetDataComplete();
		planet.SetPos(new Vector3(160, -40, 240));
		planet.SetElasticity(new Vector3(1, 0, 0.1f));
		planet.SetElasticBounds(new Vector3(-1, 0, -1));
		planet.SetSize(new Vector3(256, 1, 256));
		List<string> got = new List<string>();
		planet.SetOnAction((int)Draggable.DRAG_ACTION.FLICK, new Action(() => got.Add("flick")));
		planet.SetOnAction((int)Draggable.DRAG_ACTION.MOVE_FINISH, new Action(() => got.Add("move")));

		// First drag: 80 units across two frames, fast enough to count as a flick.
		planet.DoTouch(TouchPhase.Began, 0, new Vector3(160, 0, 240));
		Time.Advance(Player.GamePlayer.FRAME);
		planet.DoTouch(TouchPhase.Moved, 0, new Vector3(200, 0, 240));
		Time.Advance(Player.GamePlayer.FRAME);
		planet.DoTouch(TouchPhase.Ended, 0, new Vector3(240, 0, 240));

		// Second drag: 20 units over a whole second, slow enough to count only as a move that
		// finishes.
		planet.DoTouch(TouchPhase.Began, 0, new Vector3(160, 0, 240));
		Time.Advance(1f);
		planet.DoTouch(TouchPhase.Ended, 0, new Vector3(180, 0, 240));

		Assert.Equal(new[] { "flick", "move" }, got);
	}

	private static Entity Touch(Interface inter, TouchPhase phase, float x, float z)
	{
		bool hit = false;
		// The hit flag the interface sets is not read; only the entity it returns is used.
		return inter.DoTouch(phase, 0, new Vector3(x, 0, z), ref hit);
	}

	private static List<string> Visible()
	{
		// Visible objects come back as names, ordered by instance id as the engine sorts them.
		return Engine.Visible().Select(go => go.name).ToList();
	}
}
