/*
 * Holds the entries of one descriptor state in a public list.
 */
using System.Collections.Generic;

namespace gui.descriptor
{
  public class State
  {
    public List<StateEntry> _entries = new List<StateEntry>();
  }
}
