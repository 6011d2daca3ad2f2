using System.Collections.Generic;

namespace gui.descriptor
{
  public class VisualEntry
  {
    public int id;
    public string s;
    public List<string> line;
  }
}
