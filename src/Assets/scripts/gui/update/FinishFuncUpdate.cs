using System;

namespace gui.update
{
  // waits a time, then runs a function and finishes
  public class FinishFuncUpdate : TimeUpdate
  {
    private Action _func;

    public void Init(float time, Action func)
    {
      _func = func;
      Start(time);
    }

    protected override void Apply(float t)
    {
      if (t >= 1f)
        _func();
    }

    public override void Dispose()
    {
      _func = null;
    }
  }
}
