using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the backend replacement and the game at its first scene, then reads the user's
    /// commands from standard input, one a line, until the end of input or "quit".
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            Scenes.Start();
            Console.WriteLine("Commands: click <path> | type <path> <text> | key <KeyCode> | drag <dx> <dy> | scroll <d> | select <path> <i> | swipe <path> <dx> <dy> | walk <m> | custom <scene> [scene] | profile <userId> | frames <n> | wait <s> | idle | tree [path] | join <userId> <name> | say <userId> <text> | whisper <userId> <text> | leave <userId> | disconnect <reason> | fail <reason> | quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Commands.Run(line) || Application.QuitRequested)
                    break;
            }

            Scenes.Stop();
            return 0;
        }
    }
}
