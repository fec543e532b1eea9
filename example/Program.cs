/*
 * Registers the scene builders, loads the scene named by the first argument ("Loading" when none
 * is given), then hands each trimmed line of standard input to Run until input ends or Run returns
 * false, and quits the host in both cases. Run splits a line on spaces and maps its first word to
 * one Host call. Missing arguments, bad numbers and InvalidOperationException are printed as
 * "error:" lines and reading goes on; any other exception leaves Main without reaching Host.Quit.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: `dotnet run --project example -- Loading` (or Game, Edit). Builds the scene, then
/// runs frames and reads commands from standard input; the end of input quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Host.LoadScene(args.Length > 0 ? args[0] : "Loading");
        string line;
        while ((line = Console.ReadLine()) != null && Run(line.Trim()))
        {
        }
        Host.Quit();
    }

    // One command; false on quit.
    static bool Run(string line)
    {
        // At most four parts, with runs of spaces counting as one separator: "send a b c d" gives
        // p[3] = "c d".
        string[] p = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // An empty line has no parts and falls into the empty case, which does nothing.
            switch (p.Length == 0 ? string.Empty : p[0])
            {
                case "":
                    break;
                case "wait":
                    // The invariant culture reads "0.5" the same way under any locale.
                    Host.Run(float.Parse(p[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Host.Click(p[1]);
                    break;
                case "down":
                    Host.Down(p[1]);
                    break;
                case "up":
                    Host.Up(p[1]);
                    break;
                case "type":
                    // The line is split again into three parts so all the text after the target
                    // name, spaces kept, is typed: "type InputPath a b" sends "a b".
                    Host.Type(p[1], line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)[2]);
                    break;
                case "drag":
                    Host.Drag(p[1], float.Parse(p[2], CultureInfo.InvariantCulture));
                    break;
                case "trigger":
                    Host.Trigger(p[1], p[2]);
                    break;
                case "leave":
                    Host.Leave(p[1], p[2]);
                    break;
                case "send":
                    Host.Send(p[1], p[2], p.Length > 3 ? p[3] : null);
                    break;
                case "pause":
                    Host.Pause();
                    break;
                case "resume":
                    Host.Resume();
                    break;
                case "show":
                    Host.Output.Write(Host.Show(p.Length > 1 ? p[1] : null));
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + p[0]);
                    break;
            }
        }
        catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("error: " + e.Message);
        }
        return true;
    }
}
