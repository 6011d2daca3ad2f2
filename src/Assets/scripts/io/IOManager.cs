using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace io
{
  public static class IOManager
  {
    // the folder the game saves to, with a trailing slash
    public static string path
    {
      get { return Application.persistentDataPath + "/"; }
    }

    // splits a line into whitespace separated tokens; a quoted text is one token (without the quotes),
    // two comment characters outside quotes end the line; a line without tokens gives one empty token
    public static List<string> TokenizeText(string line, char comment, char quote)
    {
      List<string> tokens = new List<string>();
      StringBuilder token = new StringBuilder();
      bool inToken = false;
      bool inQuote = false;

      for (int i = 0; i < line.Length; i++)
      {
        char c = line[i];
        if (c == quote)
        {
          inQuote = !inQuote;
          inToken = true;
          continue;
        }

        if (!inQuote)
        {
          if (c == comment && i + 1 < line.Length && line[i + 1] == comment)
            break;

          if (char.IsWhiteSpace(c))
          {
            if (inToken)
            {
              tokens.Add(token.ToString());
              token.Length = 0;
              inToken = false;
            }
            continue;
          }
        }

        token.Append(c);
        inToken = true;
      }

      if (inToken || tokens.Count == 0)
        tokens.Add(token.ToString());
      return tokens;
    }
  }
}
