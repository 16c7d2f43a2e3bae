/*
 * Registers the scenes, loads scene 0 and runs one frame, then passes each stdin line to
 * Commands.Run until quit or end of input, printing non-empty output.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.mobile = Array.IndexOf(args, "--mobile") >= 0;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Commands.Frames(1);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Commands.Run(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
    }
}
