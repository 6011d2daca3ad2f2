/*
 * One parsed visual line: its id, url and all its tokens.
 */
using System.Collections.Generic;

namespace gui.descriptor
{
  public class VisualEntry
  {
    public int id;
    public string url;
    public List<string> line;
  }
}
