/*
 * Loads a screen layout from text and owns the entities it creates under one GameObject. Load
 * reads the lines between "layout" and "endlayout", gets each entity from the Manager by url,
 * passes the tokens to SetData and stores the entity by id. Touches, clicks and hover checks go to
 * the last-loaded entity whose HitTest accepts the point. SetPos moves the GameObject and passes
 * the new position to every entity through SetParentPos.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using io;
using sfx.lookup;

namespace gui
{
  public class Interface
  {
    private Vector3 _pos;
    private GameObject _go;

    /// <summary>
    /// Holds the same entities as _entities, keyed by layout id; _entities keeps load order, which
    /// sets hit priority.
    /// </summary>
    Dictionary<int, Entity> _entityData = new Dictionary<int, Entity>();
    List<Entity> _entities = new List<Entity>();

    public Interface()
    {
      _pos = Vector3.zero;
      _go = new GameObject("GUI Interface");
    }

    public void Dispose()
    {
      if (_entities != null)
      {
        for (int i = 0; i < _entities.Count; i++)
          _entities[i].Dispose();

        _entityData = null;
        _entities = null;
      }

      UnityEngine.Object.Destroy(_go);
    }

    /// <summary>
    /// Unloads each entity and drops both collections, so the Dispose call below only destroys the
    /// GameObject.
    /// </summary>
    public void UnloadAssets(Manager mgr)
    {
      for (int i = 0; i < _entities.Count; i++)
        _entities[i].UnloadAssets(mgr);

      _entityData = null;
      _entities = null;
      Dispose();
    }

    /// <summary>
    /// Stops at the first malformed layout line and returns false, keeping the entities already
    /// added. Lines outside a layout are logged and skipped.
    /// </summary>
    public bool Load(System.IO.StringReader tr, Manager mgr)
    {
      string line;
      bool inLayout = false;

      for (line = tr.ReadLine(); line != null; line = tr.ReadLine())
      {
        List<string> tokens = IOManager.TokenizeText(line, '/', '"');

        switch (tokens[0])
        {
          case "class":
            // A "class" line must name Interface.
            if (tokens.Count < 2 || tokens[1] != "Interface")
            {
              Debug.Log("Error! class (" + line + ") attempted to load as an 'Interface'. gui.Interface->Load()");
              return false;
            }
          continue;

          case "layout":
            inLayout = true;
          continue;

          case "endlayout":
            inLayout = false;
          continue;

          case "#":
          continue;

          case "":
          continue;
        }

        if (inLayout)
        {
          if (tokens.Count >= 4)
          {
            // The entity is fetched before the id is checked, so a rejected line still requests it
            // from the Manager.
            Entity e = mgr.GetEntity(tokens[1]);
            int id;

            if (!int.TryParse(tokens[0], out id))
            {
              Debug.Log("(" + line + ") <--- Error! The first parameter 'id' has to be an integer! gui.Interface->Load()");
              return false;
            }

            // Ids must be unique within one layout.
            if (_entityData.ContainsKey(id))
            {
              Debug.Log("(" + line + ") <--- Error! The id is already used in this layout. gui.Interface->Load()");
              return false;
            }

            if (!e.SetData(id, tokens))
            {
              Debug.Log("(" + line + ") <--- Error! Entity.SetData failed. gui.Interface->Load()");
              return false;
            }

            _entityData.Add(id, e);
            _entities.Add(e);
            // The entity is parented only after SetData has succeeded, so a failed line leaves no
            // entity under the GameObject.
            e.SetParentGameObject(_go);
          }
          else
          {
            Debug.Log("(" + line + ") <--- Error! incorrect number of tokens, expected at least 4; 'id assetUrl width,height x,y,z'. gui.Interface->Load()");
            return false;
          }
        }
        else
          Debug.Log("(" + tokens[0] + ") <--- Error! outside of layout, can't recognize data. gui.Interface->Load()");
      }

      return true;
    }

    public void Show()
    {
      for (int i = 0; i < _entities.Count; i++)
        _entities[i].Show();
    }

    public void Hide()
    {
      for (int i = 0; i < _entities.Count; i++)
        _entities[i].Hide();
    }

    /// <summary>
    /// Walks from the last entity backwards, so later lines win where entities overlap. It stops at
    /// the first hit even if that entity declines the touch, and later phases reach an entity here
    /// only while the point lies inside it. The entity is returned only when its DoTouch returns
    /// true, as a button does on a DOWN_UP begin. hitEntity tells whether any entity was under the
    /// point.
    /// </summary>
    public Entity DoTouch(TouchPhase phase, int fId, Vector3 hitPoint, ref bool hitEntity)
    {
      for (int i = _entities.Count - 1; i >= 0; i--)
      {
        if (_entities[i].HitTest(hitPoint))
        {
          hitEntity = true;
          if (_entities[i].DoTouch(phase, fId, hitPoint))
            return _entities[i];
          else
            return null;
        }
      }
      hitEntity = false;
      return null;
    }

    /// <summary>
    /// Fires CLICK on the topmost entity under the point, without any touch phases.
    /// </summary>
    public bool Click(Vector3 hitPoint)
    {
      for (int i = _entities.Count - 1; i >= 0; i--)
      {
        if (_entities[i].HitTest(hitPoint))
        {
          _entities[i].OnAction((int)Button.ACTION.CLICK);
          return true;
        }
      }
      return false;
    }

    public bool IsOver(Vector3 hitPoint)
    {
      for (int i = _entities.Count - 1; i >= 0; i--)
      {
        if (_entities[i].HitTest(hitPoint))
          return true;
      }
      return false;
    }

    public Entity GetChild(int id)
    {
      Entity e;
      if (!_entityData.TryGetValue(id, out e))
      {
        Debug.Log("gui.Interface->GetChild() - id (" + id + ") not found in entity data.");
        return null;
      }
      return e;
    }

    /// <summary>
    /// Binds the click action of the entity with this id; a plain Entity only logs that it cannot
    /// take one.
    /// </summary>
    public void AddCallBack(int id, Action call)
    {
      Entity e;
      if (!_entityData.TryGetValue(id, out e))
      {
        Debug.Log("gui.Interface->AddCallBack() - id (" + id + ") not found in entity data.");
        return;
      }
      e.SetOnAction((int)Button.ACTION.CLICK, call);
    }

    /// <summary>
    /// Each entity receives the new position through SetParentPos.
    /// </summary>
    public void SetPos(Vector3 pos)
    {
      _pos = pos;
      _go.transform.localPosition = _pos;
      for (int i = 0; i < _entities.Count; i++)
        _entities[i].SetParentPos(_pos);
    }

    public Vector3 GetPos()
    {
      return _pos;
    }
  }
}
