/*
 * Loads a descriptor line by line. The "class" line must name the runtime type, and "#" and blank
 * lines are skipped. Every other line goes to LoadLine, and the first line it rejects ends loading
 * with false.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using io;

namespace gui.descriptor
{
  // a text file describing a gui part: a "class <Type>" line, then keyword lines read by LoadLine
  public class Descriptor
  {
    public virtual bool Load(StringReader rdr, Manager mgr)
    {
      for (string line = rdr.ReadLine(); line != null; line = rdr.ReadLine())
      {
        List<string> tokens = IOManager.TokenizeText(line, '/', '"');

        switch (tokens[0])
        {
          case "class":
            // Uses the runtime type, so a DescButton file needs "class DescButton".
            if (tokens.Count < 2 || tokens[1] != GetType().Name)
            {
              Debug.Log("Error! class (" + line + ") attempted to load as a '" + GetType().Name + "'. gui.descriptor.Descriptor->Load()");
              return false;
            }
          continue;

          // Only a standalone "#" token counts; "#note" goes on to LoadLine.
          case "#":
          continue;

          // A blank line or a line with only a "//" comment tokenizes to one empty token.
          case "":
          continue;
        }

        if (!LoadLine(tokens))
        {
          Debug.Log("(" + line + ") <--- Error! can't recognize data. " + GetType().Name + "->Load()");
          return false;
        }
      }

      return true;
    }

    protected virtual bool LoadLine(List<string> tokens)
    {
      // The base type accepts no keyword lines.
      return false;
    }

    // "<keyword> <id> <url>"
    protected static VisualEntry LoadVisualEntry(List<string> tokens)
    {
      VisualEntry ve = new VisualEntry();
      if (tokens.Count < 3 || !int.TryParse(tokens[1], out ve.id))
        return null;

      ve.url = tokens[2];
      // Keeps all the tokens, so fields after the url stay available.
      ve.line = tokens;
      return ve;
    }
  }
}
