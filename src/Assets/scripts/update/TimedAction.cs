using System;

namespace update
{
  // a delegate and its arguments, invoked once by the UpdateManager when its time comes
  public class TimedAction
  {
    // false keeps the delegate after it ran or was stopped, so the owner can add it again
    public bool allowDispose = true;

    private Delegate _func;
    private object[] _args;

    public TimedAction(Action func)
    {
      _func = func;
    }

    public TimedAction(Delegate func, params object[] args)
    {
      _func = func;
      _args = args;
    }

    public void Invoke()
    {
      if (_func != null)
        _func.DynamicInvoke(_args);
    }

    public void Dispose()
    {
      if (allowDispose)
        ForceDispose();
    }

    public void ForceDispose()
    {
      _func = null;
      _args = null;
    }
  }
}
