using UnityEngine;
using System.Collections.Generic;
using io;
using gui.descriptor;

namespace gui.text
{
  // monospaced glyph cells of cell.x by cell.z texture pixels, laid out row by row in the texture in the order of chars
  public class BitmapFont : Descriptor
  {
    public Texture2D texture;
    public Vector3 cell = Vector3.zero;
    public string chars = "";

    protected override bool LoadLine(List<string> tokens)
    {
      switch (tokens[0])
      {
        case "cell":
          return tokens.Count >= 2 && Vec3.TryParse(tokens[1], ref cell) && cell.x > 0 && cell.z > 0;

        case "chars":
          if (tokens.Count < 2)
            return false;
          chars = tokens[1];
          return true;
      }

      return false;
    }

    // texture coordinates of the glyph at index in chars
    public void GetUV(int index, out Vector2 min, out Vector2 max)
    {
      int cols = (int)(texture.width / cell.x);
      float w = cell.x / texture.width;
      float h = cell.z / texture.height;
      min = new Vector2((index % cols) * w, 1f - (index / cols + 1) * h);
      max = new Vector2(min.x + w, min.y + h);
    }
  }
}
