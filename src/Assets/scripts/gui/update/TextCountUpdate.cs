using System;

namespace gui.update
{
  // a TextUpdate that calls its cap function each time the count passes a multiple of the cap,
  // and from then on shows the count less the caps passed
  public class TextCountUpdate : TextUpdate
  {
    private int _cap;
    private int _capsPassed;
    private Action _onCap;

    public void Init(Entity entity, int from, int to, int cap, float time)
    {
      Init(entity, from, to, time);
      _cap = cap;
      _capsPassed = 0;
    }

    public void SetOnCap(Action onCap)
    {
      _onCap = onCap;
    }

    protected override int Shown(int value, int from)
    {
      while (value / _cap > from / _cap + _capsPassed)
      {
        _capsPassed++;
        _onCap();
      }
      return value - _capsPassed * _cap;
    }
  }
}
