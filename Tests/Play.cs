// Plays the game's own scene (Program.BuildScene) in the engine stand-in, with the controller stand-in on COM4.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Arduino;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)] //The engine stand-in is one world

public class Play
{
    public const string Still = "100000 0,128,128,0,0,0,1,1"; //The nunchuck held still, gyro 0, no button
    readonly Controller controller;
    readonly StringWriter screen = new StringWriter();

    public Play(bool killer, params string[] replies)
    {
        // The controller comes first, so the port link exists when the handler opens it.
        controller = new Controller("COM4", replies);
        // Everything the engine prints lands here for Screen().
        Console.SetOut(screen);
        Engine.Load(() => Program.BuildScene(killer));
    }

    public Player Player => GameObject.FindWithTag("Player").GetComponent<Player>();
    public ArduinoHandler Handler => GameObject.FindWithTag("ArduinoHandler").GetComponent<ArduinoHandler>();
    public MonsterSpawner Spawner => GameObject.FindWithTag("MonsterSpawner").GetComponent<MonsterSpawner>();

    public void Run(float seconds)
    {
        Engine.Run(seconds);
        int count = -1;
        // The controller reads on its own thread; two counts 50 ms apart that agree are taken to
        // mean it has caught up.
        while (count != Received.Count) //Until the controller has read all that the game wrote
        {
            count = Received.Count;
            Thread.Sleep(50);
        }
    }

    public Monster Spawn(float x, float y) //The spawner's next monster, started and moved to (x, y)
    {
        // Forces a spawn on the next frame, and the two frames also give the new monster its Start
        // before it is moved.
        Spawner.timeSinceSpawn = Spawner.spawnInterval;
        Run(0.04f);
        Monster monster = Spawner.monsters.Last();
        monster.transform.position = new Vector3(x, y, 0);
        return monster;
    }

    public List<string> Received
    {
        get
        {
            // The same lock that Controller.Print takes while it adds a line.
            lock (controller.Received)
            {
                return controller.Received.ToList();
            }
        }
    }

    public List<string> Screen() //What was printed since the last call
    {
        List<string> lines = screen.ToString().Split(Environment.NewLine).ToList();
        // Each call sees only what was printed since the previous one.
        screen.GetStringBuilder().Clear();
        return lines;
    }
}
