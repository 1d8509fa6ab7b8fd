// The program's start: builds the scene, then runs frames and reads typed commands, one a line, until quit or the end of input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        int width = args.Length > 1 ? int.Parse(args[0]) : 1280;
        int height = args.Length > 1 ? int.Parse(args[1]) : 720;
        Scene scene = Scene.Build(width, height);
        Engine.RunFrame();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                if (!scene.Command(line))
                    Console.WriteLine("unknown command: " + line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
        if (!Engine.quit)
            Application.Quit();
    }
}
