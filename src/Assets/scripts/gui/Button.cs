/*
 * Implements a touch button that builds its visuals from a descriptor, switches them between named
 * states and turns touch phases into four callbacks. After Entity.SetData has stored size and
 * position, OnSetDataComplete fetches each Visual from the Manager, parents it under the button's
 * GameObject and applies the "normal" state. DoTouch follows one finger through touchId and
 * _isOver, calling SetState and OnAction as the touch enters, leaves, ends or is canceled.
 * OnAction invokes the delegate and argument array that SetOnAction stored for that action.
 * Position and size changes are pushed to every visual through SetParentPosSize.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using io;
using sfx.lookup;
using gui.descriptor;

namespace gui
{
  public class Button : Entity
  {
    /// <summary>
    /// Action codes passed to OnAction and SetOnAction; both ignore any other value.
    /// </summary>
    public enum ACTION
    {
      CLICK = 1,
      LEAVE = 2,
      ENTER = 3,
      CANCEL = 4 
    }

    /// <summary>
    /// DOWN fires CLICK as soon as the touch begins, without capturing the finger. DOWN_UP captures
    /// the finger and fires CLICK when it is released over the button.
    /// </summary>
    public enum MODE
    {
      DOWN = 1,
      DOWN_UP = 2
    }

    protected DescButton _desc = null;
    /// <summary>
    /// Maps each descriptor visual id to its Visual for SetState and GetVisual; _visuals holds the
    /// same objects in descriptor order.
    /// </summary>
    protected Dictionary<int, Visual> _visualData = new Dictionary<int, Visual>();
    protected List<Visual> _visuals = new List<Visual>();
    protected string _value;
    protected string _currentState;
    protected Manager _mgr;
    protected int _mode = (int)MODE.DOWN_UP;
    /// <summary>
    /// Extra margin that HitTest adds on each side along x and z; it is zero by default.
    /// </summary>
    protected Vector3 _hitBuffer;
    protected GameObject _go;
    protected bool _isOver = false;
    /// <summary>
    /// True only while the LEAVE callback that comes before a CLICK on release is running, so a
    /// leave handler can tell a release apart from dragging off the button.
    /// </summary>
    public bool leaveOnClick = false;
    public SFXEvent downSFX;
    public SFXEvent upSFX;
    public SFXEvent clickSFX;

    protected Delegate _onClick = null;
    protected object[] _onClickParams = null;

    protected Delegate _onEnter = null;
    protected object[] _onEnterParams = null;

    protected Delegate _onLeave = null;
    protected object[] _onLeaveParams = null;

    protected Delegate _onCancel = null;
    protected object[] _onCancelParams = null;

    public Button(Manager mgr, DescButton desc)
    {
      _mgr = mgr;
      _desc = desc;
      _go = new GameObject("GUI Button");

      // Every action starts with a no-op delegate, so OnAction can invoke any of the four without
      // a null check.
      SetOnAction((int)ACTION.CLICK, DoNothing);
      SetOnAction((int)ACTION.ENTER, DoNothing);
      SetOnAction((int)ACTION.LEAVE, DoNothing);
      SetOnAction((int)ACTION.CANCEL, DoNothing);

      _hitBuffer = Vector3.zero;
    }

    public override void Dispose()
    {
      if (_visuals != null)
      {
        for (int i = 0; i < _visuals.Count; i++)
          _visuals[i].Dispose();
        _visuals = null;
      }

      _visualData = null;
      _desc = null;
      UnityEngine.Object.Destroy(_go);
    }

    /// <summary>
    /// Unloads each visual and drops the list, so the Dispose call below skips disposing the
    /// visuals and only clears the dictionary and destroys the GameObject.
    /// </summary>
    public override void UnloadAssets(Manager mgr)
    {
      for (int i = 0; i < _visuals.Count; i++)
        _visuals[i].UnloadAssets(mgr);
      _visuals = null;
      Dispose();
    }
    
    /// <summary>
    /// Runs after SetExtendedData, SetSize and SetPos, so _value is already known, but the earlier
    /// position updates found no visuals. Each "[]" in a visual url is replaced by the value; for
    /// example, url "a[]b" with value "x" requests "axb". A duplicate id in the descriptor makes
    /// Dictionary.Add throw.
    /// </summary>
    protected override void OnSetDataComplete()
    {
      for (int i = 0; i < _desc._visuals.Count; i++)
      {
        string uri = _desc._visuals[i].url;
        Visual vis = (Visual)_mgr.GetEntity(uri.Replace("[]", _value));
        vis.SetButtonEntryData(_desc._visuals[i].line);
        vis.SetValue(_value);
        vis.SetParentGameObject(_go);
        _visualData.Add(_desc._visuals[i].id, vis);
        _visuals.Add(vis);
      }
      // Shows the initial visuals and gives them the button's position and size.
      SetState("normal");
    }

    /// <summary>
    /// Stores the state name even when it is unknown, so a later Show tries it again. All visuals
    /// are hidden first, and then only those listed in the state are shown.
    /// </summary>
    public void SetState(string state)
    {
      _currentState = state;
      State desc;
      if (!_desc._stateData.TryGetValue(state, out desc))
      {
        Debug.Log("Error! gui.Button->SetState() - state (" + state + ") not found.");
        return;
      }

      for (int i = 0; i < _visuals.Count; i++)
        _visuals[i].Hide();

      for (int i = 0; i < desc._entries.Count; i++)
      {
        StateEntry se = desc._entries[i];
        Visual vis;
        if (!_visualData.TryGetValue(se.id, out vis))
        {
          Debug.Log("Error! gui.Button->SetState() - visual (" + se.id + ") in state (" + state + ") not found.");
          // Returning here leaves the remaining entries hidden and skips the position update
          // below.
          return;
        }

        vis.Show();
        // A size of (-1,-1,-1) means the visual takes the button's own size.
        if (se.size.x == -1 && se.size.y == -1 && se.size.z == -1)
          vis.SetSize(_size);
        else
          vis.SetSize(se.size);

        vis.SetPos(se.pos);
        if (se.anim != null)
          vis.PlayAnim(se.anim);
        if (se.hasColorData)
          vis.SetColorAlpha(se.color, se.alpha);
      }

      for (int i = 0; i < _visuals.Count; i++)
        _visuals[i].SetParentPosSize(GetPos(), _size);
    }

    /// <summary>
    /// The fifth token, after id, url, size and pos, is the optional value. It is stored before any
    /// visual exists and fills the "[]" in visual urls.
    /// </summary>
    protected override bool SetExtendedData(List<string> tokens)
    {
      if (tokens.Count >= 5)
        SetValue(tokens[4]);
      return true;
    }

    public override void SetPos(Vector3 pos)
    {
      base.SetPos(pos);
      _go.transform.localPosition = pos;
      for (int i = 0; i < _visuals.Count; i++)
        _visuals[i].SetParentPosSize(GetPos(), _size);
    }


    public override void SetParentPos(Vector3 pos)
    {
      base.SetParentPos(pos);
      for (int i = 0; i < _visuals.Count; i++)
        _visuals[i].SetParentPosSize(GetPos(), _size);
    }

    public override void SetSize(Vector3 size)
    {
      base.SetSize(size);
      for (int i = 0; i < _visuals.Count; i++)
        _visuals[i].SetParentPosSize(GetPos(), _size);
    }

    public override void SetValue(string val)
    { 
      _value = val;
      for (int i = 0; i < _visuals.Count; i++)
        _visuals[i].SetValue(_value);
    }

    /// <summary>
    /// Reapplies the current state rather than showing every visual.
    /// </summary>
    public override void Show()
    {
      SetState(_currentState);
    }

    public override void Hide()
    {
      for (int i = 0; i < _visuals.Count; i++)
        _visuals[i].Hide();
    }

    /// <summary>
    /// Uses the legacy Animation component on the button's GameObject and returns the clip length
    /// in seconds.
    /// </summary>
    public override float PlayAnim(string anim, bool stopActiveAnim)
    {
      if (stopActiveAnim)
        _go.animation.Stop();
      _go.animation.Play(anim);
      return _go.animation[anim].length;
    }

    /// <summary>
    /// Treats the position as the centre and tests only x and z. Example: pos (10,0,10), size
    /// (4,1,2) and no buffer give start (8,-0.5,9). A hit at (11,0,10) becomes (3,0.5,1), which
    /// lies inside 0..4 and 0..2, so it counts. A disabled button never hits.
    /// </summary>
    public override bool HitTest(Vector3 hitPoint)
    {
      if (IsDisabled())
        return false;

      Vector3 start = GetPos() - (_size * 0.5f);
      Vector3 hit = hitPoint - start;
      return !(hit.x < -_hitBuffer.x || hit.z < -_hitBuffer.z || hit.x > (_size.x + _hitBuffer.x) || hit.z > (_size.z + _hitBuffer.z));
    }

    public override bool DoTouch(TouchPhase phase, int fId, Vector3 hitPoint)
    {
      // Only a Began touch can start tracking; any other phase from a finger other than touchId is
      // ignored.
      if (phase != TouchPhase.Began && fId != touchId)
        return false;

      switch(phase)
      {
        case TouchPhase.Began:
        {
          if (_mode == (int)MODE.DOWN_UP)
          {
            touchId = fId;
            _isOver = true;
            SetState("pressed");
            OnAction((int)ACTION.ENTER);
            // Returning true tells the caller that this button took the touch.
            return true;
          }
          else
          {
            // DOWN mode never sets touchId, so later phases from this finger are ignored.
            OnAction((int)ACTION.CLICK);
            return false;
          }
        }

        case TouchPhase.Moved:
        {
          // ENTER and LEAVE fire only when the over state changes, not on every move.
          if (HitTest(hitPoint))
          {
            if (!_isOver)
            {
              _isOver = true;
              SetState("pressed");
              OnAction((int)ACTION.ENTER);
            }
          }
          else if (_isOver)
          {
            _isOver = false;
            SetState("normal");
            OnAction((int)ACTION.LEAVE);
          }
          return false;
        }

        case TouchPhase.Ended:
        {
          SetState("normal");
          // A release over the button fires LEAVE and then CLICK; a release anywhere else fires
          // CANCEL.
          if (_isOver)
          {
            leaveOnClick = true;
            OnAction((int)ACTION.LEAVE);
            leaveOnClick = false;
            OnAction((int)ACTION.CLICK);
          }
          else
            OnAction((int)ACTION.CANCEL);
          ResetTouch();

          return false;
        }

        case TouchPhase.Canceled:
        {
          Debug.Log("cancel");
          SetState("normal");
          OnAction((int)ACTION.CANCEL);
          ResetTouch();
          return false;
        }

      }

      return false;
    }

    protected virtual void ResetTouch()
    {
      touchId = -1;
      _isOver = false;
    }

    /// <summary>
    /// Invokes the stored delegate for the action with its stored argument array through
    /// DynamicInvoke, so the arguments must match the delegate's parameters. Unknown types do
    /// nothing.
    /// </summary>
    public override void OnAction(int type)
    {
      switch (type)
      {
        case (int)ACTION.CLICK:
          _onClick.DynamicInvoke(_onClickParams);
          break;

        case (int)ACTION.ENTER:
          _onEnter.DynamicInvoke(_onEnterParams);
          break;

        case (int)ACTION.LEAVE:
          _onLeave.DynamicInvoke(_onLeaveParams);
          break;

        case (int)ACTION.CANCEL:
          _onCancel.DynamicInvoke(_onCancelParams);
          break;
      }
    }

    /// <summary>
    /// Binds a parameterless action with an empty argument array.
    /// </summary>
    public override void SetOnAction(int type, Action call)
    {
      SetOnAction(type, call, new object[0]);
    }

    /// <summary>
    /// Replaces the delegate and arguments for the given action; an unknown type changes nothing.
    /// </summary>
    public void SetOnAction(int type, Delegate call, params object[] args)
    {
      switch(type)
      {
        case (int)ACTION.CLICK:
          _onClick = call;
          _onClickParams = args;
          break;

        case (int)ACTION.ENTER:
          _onEnter = call;
          _onEnterParams = args;
          break;

        case (int)ACTION.LEAVE:
          _onLeave = call;
          _onLeaveParams = args;
          break;

        case (int)ACTION.CANCEL:
          _onCancel = call;
          _onCancelParams = args;
          break;
      }
    }

    protected void DoNothing() { }

    /// <summary>
    /// Calls OnSetDataComplete directly, which builds the visuals and applies the "normal" state
    /// without going through SetData.
    /// </summary>
    public void TriggerSetDataComplete()
    {
      OnSetDataComplete();
    }

    public Visual GetVisual(int id)
    {
      Visual vis;
      if (!_visualData.TryGetValue(id, out vis))
      {
        Debug.Log("gui.Button->GetVisual() - id (" + id + ") not found in visual data.");
        return null;
      }
      return vis;
    }

    public GameObject GetGameObject()
    {
      return _go;
    }

    public void SetHitBuffer(Vector3 buffer)
    {
      _hitBuffer = buffer;
    }

    public override void SetParentGameObject(GameObject go)
    {
      _go.transform.parent = go.transform;
    }

    public void SetMode(int mode)
    {
      _mode = mode;
    }
  }
}
