// A game as the example host runs it, started afresh (or on the saves of the last one) for each test.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "arena-test-prefs-" + Environment.ProcessId + ".txt");
    public readonly Scene scene;
    public readonly Host host;
    public readonly StringWriter log = new StringWriter();

    public Game(bool freshSaves = true, string crossPromotionUrl = "http://127.0.0.1:9/", string key = "demo-key")
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        if (freshSaves) PlayerPrefs.DeleteAll();
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Console.SetOut(log);
        scene = Scene.Build(crossPromotionUrl, key);
        host = new Host(scene) { output = log };
        Engine.Step();
    }

    // Starts on the saves that earlier sessions left.
    public static Game From((string key, int value)[] saves, string crossPromotionUrl = "http://127.0.0.1:9/", string key = "demo-key")
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        PlayerPrefs.DeleteAll();
        foreach ((string key, int value) save in saves) PlayerPrefs.SetInt(save.key, save.value);
        return new Game(false, crossPromotionUrl, key);
    }

    public GameManager manager { get { return scene.game; } }
    public Ninja player { get { return scene.player; } }
    public PlayerController playerController { get { return scene.playerController; } }
    public Ninja[] fighters { get { return manager.ninjas.Select(n => n.GetComponent<Ninja>()).ToArray(); } }

    public void Run(string commands)
    {
        foreach (string line in commands.Split('\n')) host.Execute(line);
    }

    // Starts a game from the main screen, through the tutorial on a first play.
    public void Play()
    {
        Assert.True(host.Click("play"));
        if (manager.tutorialScene.activeSelf) Assert.True(host.Click("closeTutorial"));
        host.Wait(0.2f);
    }

    // Puts a live fighter (the highest level one, or the lowest) where the thrower's next axe flies.
    public Ninja Target(Ninja thrower, bool highest = true)
    {
        Ninja[] live = fighters.Where(f => !f.isDead && f.gameObject.activeSelf && !f.isRaging).OrderBy(f => f.level).ToArray();
        Ninja target = highest ? live.Last() : live.First();
        target.transform.position = thrower.transform.position + (Vector3)(thrower.direction * 3.5f);
        return target;
    }

    // Kills the highest level fighters until the player has that many points.
    public void ScoreAtLeast(int points)
    {
        while (manager.playerScore < points)
        {
            Target(player);
            Assert.True(host.Click("shoot"));
            host.Wait(0.5f);
        }
    }

    // A fighter throws its axe at the player from close by.
    public void KillPlayer()
    {
        Ninja killer = fighters.First(f => !f.isDead && f.ownedAxes.Count > 0 && !f.isRaging && !f.isDashing);
        killer.transform.position = player.transform.position + new Vector3(3.5f, 0f, 0f);
        killer.direction = new Vector2(-1f, 0f);
        killer.body.rotation = Quaternion.identity;
        killer.throwAxe();
        host.Wait(0.5f);
        Assert.True(player.isDead);
    }

    // Drops a piece onto the player.
    public void Collect()
    {
        GameObject piece = GameObject.FindGameObjectsWithTag("Piece").First();
        piece.transform.position = player.transform.position;
        host.Wait(0.2f);
    }

    public bool Shown(GameObject panel) { return panel.activeInHierarchy; }
}
