/*
 * Extends the button into an element that follows a finger with an elastic offset and eases back
 * when released. While the touch moves, the offset is the drag distance scaled by elasticity and
 * clamped by the bounds, and recent hit points are kept in a pooled queue covering the last tenth
 * of a second. On release, the speed over that window decides between a flick and a plain move
 * finish, and both are mapped onto the base action slots. By default, cancel, flick and move
 * finish all start a tween back to zero offset, which Update advances each frame through a
 * FuncUpdate added to the UpdateManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using io;
using sfx.lookup;
using update;
using gui.descriptor;

namespace gui
{
  public class Draggable : Button
  {
    /// <summary>
    /// Release speed, in hit-point units per second, above which a release counts as a flick.
    /// </summary>
    public const float FLICK_VELOCITY = 300f;
    /// <summary>
    /// Only samples from the last 0.1 seconds are kept for measuring the release speed.
    /// </summary>
    private const float DRAG_TIME_WINDOW = 0.1f;

    /// <summary>
    /// These values equal the Button actions they replace, so base.OnAction dispatches them to the
    /// same delegate slots.
    /// </summary>
    public enum DRAG_ACTION
    {
      FLICK = 1,
      MOVE_FINISH = 2,
      ENTER = 3,
      CANCEL = 4
    }

    /// <summary>
    /// Bounds default to zero, and an elasticity of one makes the offset follow the finger exactly.
    /// </summary>
    private Vector3 _elasticBounds = Vector3.zero;
    private Vector3 _elasticity = Vector3.one;
    private Vector3 _elasticOffset = Vector3.zero;
    private Vector3 _dragStart;
    private Queue<VectorTime> _drags = new Queue<VectorTime>();

    public float lastFlickVelocity;
    public Vector3 lastDragDelta = Vector3.zero;

    /// <summary>
    /// Time left in the running tween; a value above zero means the FuncUpdate has been added to
    /// the UpdateManager.
    /// </summary>
    private float _time;
    private FuncUpdate _updateFunc;
    private Vector3 _elasticOffsetStart;
    private Vector3 _elasticOffsetTarget;
    private float _timeStart;
    protected Func<float, float> _tweenFunc;

    public Draggable(Manager mgr, DescButton desc) : base(mgr, desc)
    {
      _go.name = "GUI Draggable";
      _updateFunc = new FuncUpdate();
      // The update object is reused across tweens and is released only through ForceDispose in
      // Dispose.
      _updateFunc.allowDispose = false;
      _updateFunc.Init(Update);

      // Cancel, flick and move finish all ease the offset back to zero; ENTER keeps the base
      // no-op.
      SetOnAction((int)ACTION.CANCEL, OnCancel);
      SetOnAction((int)ACTION.CLICK, OnCancel);
      SetOnAction((int)ACTION.LEAVE, OnCancel);
    }

    public override void Dispose()
    {
      if (_updateFunc != null)
      {
        _updateFunc.ForceDispose();
        _updateFunc = null;
      }
      
      base.Dispose();
    }

    /// <summary>
    /// Tokens six and seven are optional bounds and elasticity, each written as
    /// "float,float,float". Missing ones fall back to zero bounds and unit elasticity, and a
    /// malformed one makes SetData fail.
    /// </summary>
    protected override bool SetExtendedData(List<string> tokens)
    {
      if (tokens.Count >= 5)
        SetValue(tokens[4]);

      Vector3 bounds = Vector3.zero;
      if (tokens.Count >= 6)
      {
        if (!Vec3.TryParse(tokens[5], ref bounds))
        {
          Debug.Log("Error! The sixth parameter 'bounds' is not correctly formatted, expected 'float,float,float'! gui.Draggable->SetExtendedData()");
          return false;
        }
      }
      _elasticBounds = bounds;

      Vector3 elasticity = Vector3.one;
      if (tokens.Count >= 7)
      {
        if (!Vec3.TryParse(tokens[6], ref elasticity))
        {
          Debug.Log("Error! The seventh parameter 'elasticity' is not correctly formatted, expected 'float,float,float'! gui.Draggable->SetExtendedData()");
          return false;
        }
      }
      _elasticity = elasticity;

      return true;
    }

    public void SetElasticity(Vector3 elasticity)
    {
      _elasticity = elasticity;
    }

    public void SetElasticBounds(Vector3 bounds)
    {
      _elasticBounds = bounds;
    }

    /// <summary>
    /// Skips base.SetPos so that the elastic offset is added to the GameObject position.
    /// </summary>
    public override void SetPos(Vector3 pos)
    {
      _pos = pos;
      UpdatePos();
    }

    public override void SetSize(Vector3 size)
    {
      base.SetSize(size);
      UpdatePos();
    }

    /// <summary>
    /// Positions the visuals from the offset GameObject position, not from GetPos.
    /// </summary>
    public void UpdatePos()
    {
      _go.transform.localPosition = _pos + _elasticOffset;
      for (int i = 0; i < _visuals.Count; i++)
        _visuals[i].SetParentPosSize(_go.transform.localPosition, _size);
    }

    public override bool DoTouch(TouchPhase phase, int fId, Vector3 hitPoint)
    {
      if (phase != TouchPhase.Began && fId != touchId)
        return false;

      switch (phase)
      {
        case TouchPhase.Began:
        {
          touchId = fId;
          _isOver = true;
          SetState("pressed");
          // A touch during a return tween keeps the current offset. The drag start is shifted back
          // by that offset, and the tween is stopped with _time reset so that the next
          // SetElasticTarget adds the update again.
          if (_time > 0)
          {
            _dragStart = hitPoint - _elasticOffset;
            UpdateManager.mgr.StopUpdatable(_updateFunc, false);
            _time = 0;
          }
          else
            _dragStart = hitPoint;

          _drags.Enqueue(PoolManager.mgr.GetVT().Set(hitPoint, Time.time));
          
          OnAction((int)ACTION.ENTER);
          return true;
        }

        case TouchPhase.Moved:
        {
          // Example: drag start (0,0,0), hit (40,0,10) and elasticity (1,0,0.5) give an offset of
          // (40,0,5) before clamping.
          _elasticOffset = Vec3.Mul(hitPoint - _dragStart, _elasticity);
          Vec3.Clamp(ref _elasticOffset, _elasticBounds);
          UpdatePos();
          // Drops pooled samples older than the window from the front of the queue. For example,
          // at time 1.16, samples from 1.00 and 1.05 are dropped and one from 1.12 stays.
          while (_drags.Count > 0 && Time.time - _drags.Peek().t > DRAG_TIME_WINDOW)
            PoolManager.mgr.PutVT(_drags.Dequeue());
          _drags.Enqueue(PoolManager.mgr.GetVT().Set(hitPoint, Time.time));
          
          return false;
        }

        case TouchPhase.Ended:
        {
          SetState("normal");
          // Speed is measured from the oldest sample still in the window to the release point,
          // scaled by elasticity. Example: a delta of (60,0,0) over 0.1 seconds gives 600, which
          // is above 300, so it is a flick.
          lastDragDelta = hitPoint - _drags.Peek().v;
          lastDragDelta = Vec3.Mul(lastDragDelta, _elasticity);
          float dragTime = Time.time - _drags.Peek().t;
          lastFlickVelocity = lastDragDelta.magnitude / dragTime;
          if (lastFlickVelocity > FLICK_VELOCITY)
            OnAction((int)ACTION.CLICK);
          else
            OnAction((int)ACTION.LEAVE);
          ResetTouch();
          return false;
        }

        case TouchPhase.Canceled:
        {
          Debug.Log("draggable cancel");
          SetState("normal");
          OnAction((int)ACTION.CANCEL);
          ResetTouch();
          return false;
        }

      }

      return false;
    }

    /// <summary>
    /// Returns all queued samples to the pool so the next touch starts with an empty window.
    /// </summary>
    protected override void ResetTouch()
    {
      base.ResetTouch();
      while (_drags.Count > 0)
        PoolManager.mgr.PutVT(_drags.Dequeue());
    }
    
    /// <summary>
    /// Types other than the four actions become -1, which base.OnAction ignores.
    /// </summary>
    public override void OnAction(int type)
    {
      int convType = -1;
      switch (type)
      {
        case (int)ACTION.ENTER:
          convType = (int)DRAG_ACTION.ENTER;
          break;

        case (int)ACTION.CLICK:
          convType = (int)DRAG_ACTION.FLICK;
          break;

        case (int)ACTION.LEAVE:
          convType = (int)DRAG_ACTION.MOVE_FINISH;
          break;

        case (int)ACTION.CANCEL:
          convType = (int)DRAG_ACTION.CANCEL;
          break;
      }
      
      base.OnAction(convType);
    }

    public void OnCancel()
    {
      SetElasticTarget(Vector3.zero, 0.3f, (int)TweenType.SMOOTHER_STEP);
    }

    /// <summary>
    /// Adds the update only when no tween is running, then restarts from the current offset with
    /// the full duration and picks the easing curve. Unknown types use a linear curve.
    /// </summary>
    public void SetElasticTarget(Vector3 target, float time, int tweenType)
    {
      if (_time <= 0f)
        UpdateManager.mgr.AddUpdatable(_updateFunc);

      _elasticOffsetStart = _elasticOffset;
      _elasticOffsetTarget = target;
      _timeStart = time;
      _time = _timeStart;
      switch (tweenType)
      {
        case (int)TweenType.SMOOTH_STEP:
          _tweenFunc = SmoothStep;
          break;
        case (int)TweenType.SMOOTHER_STEP:
          _tweenFunc = SmootherStep;
          break;
        case (int)TweenType.DECELERATE:
          _tweenFunc = Decelerate;
          break;
        case (int)TweenType.ACCELERATE:
          _tweenFunc = delegate (float x) { return (x * x); };
          break;

        default:
          _tweenFunc = delegate (float x) { return x; };
          break;
      }
    }

    public void SetElasticOffset(Vector3 eo)
    {
      _elasticOffset = eo;
      UpdatePos();
    }

    public Vector3 GetElasticOffset()
    {
      return _elasticOffset;
    }

    /// <summary>
    /// Counts down the time, eases the offset from start to target by the progress 1 -
    /// remaining/total, and returns true once the time reaches zero. Example: with 0.3 s in total
    /// and 0.15 s left, the progress is 0.5.
    /// </summary>
    public bool Update()
    {
      _time -= Time.deltaTime;
      if (_time <= 0f)
        _time = 0f;

      _elasticOffset = Vector3.Lerp(_elasticOffsetStart, _elasticOffsetTarget, _tweenFunc.Invoke(1f - _time / _timeStart));
      UpdatePos();

      return _time <= 0f;
    }

    /// <summary>
    /// These easing curves work on 0..1 and map 0 to 0 and 1 to 1. Smooth step and smoother step
    /// ease both ends, while the square root starts fast and ends slow.
    /// </summary>
    private float SmoothStep(float x)
    {
      return x * x * (3f - 2f * x);
    }

    private float SmootherStep(float x)
    {
      return x * x * x * (x * (x * 6f - 15f) + 10f);
    }

    private float Decelerate(float x)
    {
      return Mathf.Sqrt(x);
    }
  }

  /// <summary>
  /// Pairs a hit point with its Time.time and is taken from and returned through PoolManager's
  /// GetVT and PutVT. Set returns the object itself, so a pooled sample can be filled and enqueued
  /// in one expression.
  /// </summary>
  public class VectorTime
  {
    public Vector3 v;
    public float t;

    public VectorTime(Vector3 vec, float time)
    {
      Set(vec, time);
    }

    public VectorTime Set(Vector3 vec, float time)
    {
      v = vec;
      t = time;
      return this;
    }
  }
}
