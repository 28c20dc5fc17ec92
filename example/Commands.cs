using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The user's input: each command acts like the player would, then the game runs until it is idle.
    /// </summary>
    public static class Commands
    {
        /// <summary>Runs one command line; false when the program should quit.</summary>
        public static bool Run(string line)
        {
            string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            string argument = parts.Length > 1 ? parts[1] : null;
            string rest = parts.Length > 2 ? parts[2] : "";
            string whole = parts.Length > 1 ? line.Trim().Substring(parts[0].Length).Trim() : null;
            try
            {
                switch (parts[0].ToLowerInvariant())
                {
                    case "quit": return false;
                    case "click": EngineHost.Click(Find(whole)); break;
                    case "type": EngineHost.Type(Find(argument), rest); break;
                    case "select": EngineHost.SelectDropdown(Find(argument), int.Parse(rest)); break;
                    case "swipe": EngineHost.Swipe(Find(argument), Number(rest.Split(' ')[0]), Number(rest.Split(' ')[1])); break;
                    case "key": EngineHost.PressKey(Enum.Parse<KeyCode>(argument, true)); break;
                    case "walk": Walk(Number(argument)); break;
                    case "custom": StartManager.Instance.OnConnectCustomScene(new System.Collections.Generic.List<string>(whole.Split(' '))); break;
                    case "profile": Peers.Profile(argument); break;
                    case "drag": EngineHost.Drag(Number(argument), Number(rest)); break;
                    case "scroll": EngineHost.Scroll(Number(argument)); break;
                    case "frames": EngineHost.Frame(int.Parse(argument)); return true;
                    case "wait": EngineHost.Wait(Number(argument)); return true;
                    case "idle": break;
                    case "tree": Console.WriteLine(EngineHost.Tree(whole)); return true;
                    case "join": Peers.Join(argument, rest); break;
                    case "say": Peers.Say(argument, rest); break;
                    case "whisper": Peers.Whisper(argument, rest); break;
                    case "leave": Peers.Leave(argument); break;
                    case "disconnect": Peers.Disconnect(whole); break;
                    case "fail": Peers.FailNextConnect(whole); break;
                    default: Console.WriteLine($"Unknown command: {parts[0]}"); return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"Command failed: {e.Message}");
            }

            EngineHost.Frame();
            EngineHost.RunUntilIdle();
            return true;
        }

        static GameObject Find(string path) =>
            EngineHost.Find(path) ?? throw new ArgumentException($"No object at {path}");

        /// <summary>
        /// The player walks ahead, the way the camera looks (the rig's locomotion in Unity), and the walk cycle's
        /// animation event calls PlayFootstep on the visible avatar once a stride.
        /// </summary>
        static void Walk(float metres)
        {
            var forward = Camera.main.transform.forward;
            forward.y = 0;
            GameObject.FindGameObjectWithTag("Player").transform.position += forward.normalized * metres;
            var avatar = NetworkedPlayer.Local != null ? NetworkedPlayer.Local.GetComponentInChildren<Animator>() : null;
            for (int step = 0; avatar != null && step < Mathf.CeilToInt(Mathf.Abs(metres) / Stride); step++)
                avatar.gameObject.SendMessage("PlayFootstep", null, SendMessageOptions.DontRequireReceiver);
        }

        const float Stride = 0.7f;

        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    }
}
