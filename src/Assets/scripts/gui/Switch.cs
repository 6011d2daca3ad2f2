/*
 * Extends the Button with a remembered on or off flag. The flag decides whether the visual state
 * reads "selected" or "normal". After loading and after each touch, the flag is put back onto
 * whatever state the base class left.
 */
using UnityEngine;
using gui.descriptor;

namespace gui
{
  // a button that flips on each click (before the click callback runs); selected, it shows state "selected" instead of "normal"
  public class Switch : Button
  {
    private bool _selected = false;

    public Switch(Manager mgr, DescButton desc) : base(mgr, desc)
    {
      _go.name = "GUI Switch";
    }

    public void SetSelected(bool selected)
    {
      // Sets the state directly, even when the current state is neither "normal" nor "selected".
      _selected = selected;
      SetState(selected ? "selected" : "normal");
    }

    public bool GetSelected()
    {
      return _selected;
    }

    protected override void OnSetDataComplete()
    {
      // Re-applies the flag once the descriptor data is in place, so a switch preselected before
      // loading still shows "selected".
      base.OnSetDataComplete();
      ShowSelected();
    }

    public override bool DoTouch(TouchPhase phase, int fId, Vector3 hitPoint)
    {
      // The base touch handling may change the state, so the flag is laid over it again
      // afterwards.
      bool ret = base.DoTouch(phase, fId, hitPoint);
      ShowSelected();
      return ret;
    }

    public override void OnAction(int type)
    {
      if (type == (int)ACTION.CLICK)
      {
        _selected = !_selected;
        ShowSelected();
      }
      base.OnAction(type);
    }

    /// <summary>
    /// Swaps only between "normal" and "selected"; any other current state is left unchanged.
    /// </summary>
    private void ShowSelected()
    {
      if (_selected && _currentState == "normal")
        SetState("selected");
      else if (!_selected && _currentState == "selected")
        SetState("normal");
    }
  }
}
