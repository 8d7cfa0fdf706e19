// The example host: builds the game's scene, runs frames of 1/60 s and takes commands from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string crossPromotion = "http://127.0.0.1:5080/";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
            else if (args[i] == "--crosspromotion") crossPromotion = args[++i];
        }
        Host host = new Host(Scene.Build(crossPromotion));
        Engine.Step();
        Console.WriteLine("Ready. Commands: click NAME, type NAME TEXT, stick X Y, wait SECONDS, screen, look");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            host.Execute(line);
        }
        return 0;
    }
}
