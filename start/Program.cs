using System;
using UnityEngine;

namespace Host
{
    // The start: plays the engine's part for the game's scripts, from a terminal.
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine(Commands.Help);
            Commands.Boot();
            Console.WriteLine(Commands.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string output = Commands.Run(line);
                if (output == null)
                    break;
                Console.WriteLine(output);
            }
            EngineHost.Shutdown();
        }
    }
}
