/*
 * Reads a bar descriptor made of bg, fill and marker visual entries and a ratio vector. Loading
 * fails when LoadLine rejects a line or when no bg was given.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using io;

namespace gui.descriptor
{
  public class DescBar : Descriptor
  {
    public VisualEntry bg;
    public VisualEntry fill;
    public VisualEntry marker;
    public Vector3 ratio = Vector3.zero;

    public override bool Load(StringReader rdr, Manager mgr)
    {
      if (!base.Load(rdr, mgr))
        return false;

      // Checked after the base load, because the bg line may come anywhere in the text.
      if (bg == null)
      {
        Debug.Log("Error! a bar needs a 'bg' visual. gui.descriptor.DescBar->Load()");
        return false;
      }
      return true;
    }

    protected override bool LoadLine(List<string> tokens)
    {
      switch (tokens[0])
      {
        case "bg":
          bg = LoadVisualEntry(tokens);
          return bg != null;

        case "fill":
          fill = LoadVisualEntry(tokens);
          return fill != null;

        case "marker":
          marker = LoadVisualEntry(tokens);
          return marker != null;

        case "ratio":
          // Needs a second token "x,y,z"; on a bad value, ratio keeps its previous value and the
          // line is rejected.
          return tokens.Count >= 2 && Vec3.TryParse(tokens[1], ref ratio);
      }

      return false;
    }
  }
}
