// The host's part of the game: builds in code the scene that the Unity editor held, then plays it.
// dotnet run --project Game -- SECONDS [Killer]
using System.Globalization;
using UnityEngine;

public static class Program
{
    static void Main(string[] args)
    {
        // Killer is added only when the second argument is exactly "Killer".
        bool killer = args.Length > 1 && args[1] == "Killer";
        Engine.Load(() => BuildScene(killer));
        // The invariant culture makes "2.5" parse the same on every machine.
        Engine.Run(float.Parse(args[0], CultureInfo.InvariantCulture));
        Engine.Stop(); //Play stops: the scene is unloaded
    }

    public static void BuildScene(bool killer) //In creation order: Player.Start must run before ArduinoHandler.Start
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Player>();
        player.AddComponent<MotorManager>();
        // Without a collider the player would get no contact messages from monsters.
        player.AddComponent<Collider>();
        string[] motorNames = { "ForwardCenter", "ForwardRight", "RearRight", "RearLeft", "ForwardLeft" };
        for (int i = 0; i < motorNames.Length; i++) //On a ring of radius 1, clockwise from up
        {
            GameObject motor = new GameObject(motorNames[i]);
            motor.AddComponent<MotorPosition>();
            motor.transform.parent = player.transform;
            // A negative z turn is clockwise, so motor i sits at 72·i degrees from up, in the
            // ascending order MotorManager needs.
            motor.transform.localPosition = Quaternion.Euler(0, 0, -72 * i) * Vector3.up;
        }

        new GameObject("ArduinoHandler") { tag = "ArduinoHandler" }.AddComponent<ArduinoHandler>();

        // Kept out of the scene so that the template itself never updates or touches the player;
        // the spawner copies it.
        GameObject monster = Engine.Prefab(new GameObject("Monster") { tag = "Monster" });
        monster.AddComponent<Monster>();
        monster.AddComponent<Collider>().isTrigger = true;
        new GameObject("MonsterSpawner") { tag = "MonsterSpawner" }.AddComponent<MonsterSpawner>().monsterPrefab = monster;

        if (killer) //A debug script, as a developer drops it into the scene
        {
            new GameObject("Killer").AddComponent<Killer>();
        }
    }
}
