/*
 * Base element of the GUI, holding id, size, position, parent position, flags and the tracked
 * touch finger, with virtual hooks that do nothing until a subclass overrides them. SetData parses
 * the size and position from a layout line, lets the subclass read its extra tokens, then applies
 * size and position and calls OnSetDataComplete, in that order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using io;

namespace gui
{
  public class Entity
  {
    /// <summary>
    /// Bit flags combined in _flags by SetFlag and ClearFlag.
    /// </summary>
    public enum FLAG
    {
      NONE = 0,
      DISABLED = 1 << 0
    }

    protected int _id;
    protected Vector3 _size;
    protected Vector3 _pos;
    protected Vector3 _parentPos;
    protected int _flags;
    /// <summary>
    /// Finger id of the touch the element is following, or -1 when there is none.
    /// </summary>
    public int touchId;

    public Entity()
    {
      _id = -1;
      touchId = -1;
      _size = Vector3.one;
      _pos = Vector3.zero;
      _parentPos = Vector3.zero;
    }

    public virtual void Dispose() { }
    public virtual void UnloadAssets(Manager mgr) { Dispose(); }

    /// <summary>
    /// Tokens are id, asset url, size and pos, followed by subclass data, so the caller must supply
    /// at least four. Both vectors and the extended data are checked before anything is stored. A
    /// failure leaves the element unchanged, apart from whatever SetExtendedData had already set.
    /// </summary>
    public bool SetData(int id, List<string> tokens)
    {
      Vector3 size = new Vector3(0f, 0f, 0f);
      if (!Vec3.TryParse(tokens[2], ref size))
      {
        Debug.Log("Error! The third parameter 'size' is not correctly formatted, expected 'float,float,float'! gui.Entity->SetData()");
        return false;
      }

      Vector3 pos = new Vector3(0f, 0f, 0f);
      if (!Vec3.TryParse(tokens[3], ref pos))
      {
        Debug.Log("Error! The fourth parameter 'pos' is not correctly formatted, expected 'float,float,float'! gui.Entity->SetData()");
        return false;
      }

      if (!SetExtendedData(tokens))
        return false;

      _id = id;
      SetSize(size);
      SetPos(pos);
      OnSetDataComplete();
      return true;
    }

    protected virtual bool SetExtendedData(List<string> tokens)
    {
      return true;
    }

    protected virtual void OnSetDataComplete() { }

    public virtual void SetPos(Vector3 pos) { _pos = pos; }
    public virtual Vector3 GetPos() { return _pos; }
    public virtual void SetParentPos(Vector3 pos) { _parentPos = pos; }
    public virtual void SetSize(Vector3 size) { _size = size; }
    public virtual Vector3 GetSize() { return _size; }
    public virtual void SetValue(string val) { }
    public virtual void Show() { }
    public virtual void Hide() { }
    /// <summary>
    /// By default, stops any running animation first.
    /// </summary>
    public virtual float PlayAnim(string anim) { return PlayAnim(anim, true); }
    public virtual float PlayAnim(string anim, bool stopActiveAnim) { return 0f; }
    public virtual bool HitTest(Vector3 hitPoint) { return false; }
    public virtual bool DoTouch(TouchPhase phase, int fId, Vector3 hitPoint) { return false; }
    public virtual void OnAction(int type) { }
    public virtual void SetOnAction(int type, Action call) { Debug.Log("gui.Entity->SetOnAction() - cannot assign onAction event to Entity!"); }

    public void SetFlag(int f) { _flags |= f; }
    public void ClearFlag(int f) { _flags &= ~f; }
    /// <summary>
    /// True when the DISABLED bit is set, whatever other bits are set.
    /// </summary>
    public bool IsDisabled() { return (_flags & (int)FLAG.DISABLED) == (int)FLAG.DISABLED; }

    public virtual void SetParentGameObject(GameObject go)
    {
    }
  }
}
