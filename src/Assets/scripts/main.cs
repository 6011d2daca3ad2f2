/*
 * Creates the gui Manager and GameMode on Start. Each frame it turns touches into gui-camera world
 * points and routes each finger to the entity that took it. It then updates the game mode, its
 * update manager, the gui manager and the sound manager, in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using gui;

public class main : MonoBehaviour
{
	public Manager guiManager;
	public GameMode gameMode;
	
	//the entity that took each finger on TouchPhase.Began
	private Dictionary<int, Entity> _touched = new Dictionary<int, Entity>();
	
	void Start()
	{
		guiManager = new Manager();
		// The second argument is height over width, e.g. 1920/1080 ≈ 1.78 on a portrait screen.
		guiManager.SetResolution(new Vector2(Screen.width, Screen.height), (float)Screen.height / Screen.width);
		gameMode = new GameMode(this);
	}
	
	void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch t = Input.GetTouch(i);
			Vector3 hitPoint = guiManager.guiCamera.camera.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0));
			// multiTouchBegan is true only for a Began touch while more than one finger is down.
			DoTouch(t.phase, t.fingerId, hitPoint, t.phase == TouchPhase.Began && Input.touchCount > 1);
		}
		
		gameMode.Update();
		gameMode.GetUpdateMgr().Update();
		guiManager.Update();
		gameMode.sfxMgr.Update();
	}
	
	private void DoTouch(TouchPhase phase, int fId, Vector3 hitPoint, bool multiTouchBegan)
	{
		Entity e;
		if (phase == TouchPhase.Began)
		{
			// Only a non-null entity keeps the finger; a miss leaves its later phases unrouted.
			e = gameMode.DoTouch(phase, fId, hitPoint, multiTouchBegan);
			if (e != null)
			{
				_touched[fId] = e;
			}
		}
		else if (_touched.TryGetValue(fId, out e))
		{
			e.DoTouch(phase, fId, hitPoint);
			if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
			{
				// Frees the finger id, so its next touch starts from gameMode again.
				_touched.Remove(fId);
			}
		}
	}
}
