// Plain stand-in for the Unity player: the command line.
using System.IO;

namespace Player
{
    public static class Program
    {
        // Player [-data DIR] [-sound] [script]; without a script, commands come from standard input.
        public static void Main(string[] args)
        {
            string data = "save/";
            bool sound = false;
            string script = null;
            for (int i = 0; i < args.Length; ++i)
            {
                if (args[i] == "-data")
                    data = args[++i];
                else if (args[i] == "-sound")
                    sound = true;
                else if (script == null)
                    script = args[i];
            }
            GamePlayer player = new GamePlayer(data, sound, System.Console.Out);
            player.Start();
            using (TextReader input = script == null ? System.Console.In : new StreamReader(script))
                player.RunScript(input);
        }
    }
}
