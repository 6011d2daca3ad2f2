using System;

namespace update
{
  // runs a function every frame until it returns true
  public class FuncUpdate : IUpdate
  {
    // false keeps the function after it finishes or is stopped, so the owner can add it again
    public bool allowDispose = true;

    private Func<bool> _func;

    public void Init(Func<bool> func)
    {
      _func = func;
    }

    public bool Update()
    {
      return _func == null || _func();
    }

    public void Dispose()
    {
      if (allowDispose)
        ForceDispose();
    }

    public void ForceDispose()
    {
      _func = null;
    }
  }
}
