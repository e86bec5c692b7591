// One test a job of GAME.md, through the scene that the program builds.
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a fresh scene through Play, whose reply lines script what the controller
/// answers to each A request. It then runs whole 0.02 s frames and checks the commands the
/// controller printed, or what the engine printed.
/// </summary>
public class JobTests
{
    [Fact]
    public void Link_DrivesTheMotorsAt255ForHalfASecondThenWithMotorManagersSpeeds()
    {
        // Play.Still answers 100000 requests with the same reading, so the input never changes
        // during the test.
        Play play = new Play(false, Play.Still);
        play.Run(3);

        List<string> motors = play.Received.Where(r => r.StartsWith("M")).ToList();
        // Only the leading run of full-speed commands is counted: exactly 24 must come before any
        // other value, and every later command must be the idle 30 on all five motors.
        Assert.Equal(24, motors.TakeWhile(m => m == "M 255 255 255 255 255").Count());
        Assert.Equal(new[] { "M 30 30 30 30 30" }, motors.Skip(24).Distinct());

        // arduinoPort is private, so it is read by reflection.
        FieldInfo port = typeof(ArduinoHandler).GetField("arduinoPort", BindingFlags.Instance | BindingFlags.NonPublic);
        // Taken before Stop removes every object from the scene.
        ArduinoHandler handler = play.Handler;
        Engine.Stop(); //Play stops: the port is let go, so the next play can open it
        Assert.False(((SerialPort)port.GetValue(handler)).IsOpen);
    }

    [Fact]
    public void ControllerInput_FillsTheGyroAndTheNunchuck()
    {
        // The reply's fields, in order, feed gyroVal, then JoyX, JoyY, AccelX, AccelY and AccelZ,
        // then the two buttons.
        Play play = new Play(false, "1000 12,100,200,300,400,500,0,1");
        play.Run(2.2f);

        Assert.Contains("A", play.Received);
        Nunchuck nunchuck = play.Handler.Nunchuck;
        Assert.Equal(12, play.Handler.gyroVal);
        Assert.Equal(new[] { 100, 200, 300, 400, 500 }, new[] { nunchuck.JoyX, nunchuck.JoyY, nunchuck.AccelX, nunchuck.AccelY, nunchuck.AccelZ });
        Assert.True(nunchuck.ButtonZ);
        Assert.False(nunchuck.ButtonC);
    }

    [Fact]
    public void Turning_TurnsThePlayerGyroDegreesASecond()
    {
        // At 90 degrees a second, the roughly 0.94 s from the first reading to the 3 s mark turns
        // the player about 85 degrees, inside the asserted 80 to 88.
        Play play = new Play(false, "100000 90,128,128,0,0,0,1,1");
        play.Run(3);

        Assert.InRange(play.Player.transform.eulerAngles.z, 80, 88); //From the first reading at about 2.06 s
    }

    [Fact]
    public void SwordStrike_KillsTheMonsterInFrontAndDrawsTheCone()
    {
        // Five still readings come first, then AccelX jumps to 500 and stays there; the monster at
        // (0, 4) is straight ahead and within reach.
        Play play = new Play(false, "5 0,128,128,0,0,0,1,1", "100000 0,128,128,500,0,0,1,1");
        Monster monster = play.Spawn(0, 4);
        // Clears the printed output, so the next Screen call shows only what was printed after
        // this point.
        play.Screen();
        play.Run(2.5f);

        Assert.Contains("K", play.Received);
        Assert.Empty(play.Spawner.monsters);
        // A destroyed object converts to false.
        Assert.False(monster);
        List<string> screen = play.Screen();
        // The cone's edges are 5 units long at 45 degrees either side of up: 5 × sin 45° ≈ 3.54
        // gives (-3.54, 3.54) and (3.54, 3.54), drawn in yellow.
        Assert.Contains("Gizmos.DrawLine (0.00, 0.00, 0.00) (-3.54, 3.54, 0.00) RGBA(1, 1, 0, 1)", screen);
        Assert.Contains("Gizmos.DrawLine (0.00, 0.00, 0.00) (3.54, 3.54, 0.00) RGBA(1, 1, 0, 1)", screen);

        play.Run(1); //The cone is drawn for 1 s
        play.Screen();
        // One frame past the second is enough for the cone to be gone.
        play.Run(0.02f);
        Assert.DoesNotContain(play.Screen(), line => line.StartsWith("Gizmos.DrawLine"));
    }

    [Fact]
    public void Spawning_PlacesAMonsterTenUnitsAwayEveryTenSeconds()
    {
        Play play = new Play(false, Play.Still);
        // This is a little past the ten-second interval; at one unit a second the monster has
        // closed so little that it is still between 9.9 and 10 units away.
        play.Run(10.04f);

        Monster monster = Assert.Single(play.Spawner.monsters);
        Assert.Same(play.Spawner.transform, monster.transform.parent);
        Assert.InRange((monster.transform.position - play.Spawner.transform.position).magnitude, 9.9f, 10);

        monster.movementSpeed = 0; //Or it reaches the player at 19 s
        // This makes about 20.1 s in total, past the second interval; the first monster must still
        // exist for the count to be 2.
        play.Run(10.1f);
        Assert.Equal(2, play.Spawner.monsters.Count);
    }

    [Fact]
    public void Chase_WalksTowardThePlayerAtOneUnitASecond()
    {
        Play play = new Play(false, Play.Still);
        // Starts 8 units straight above the player; two seconds at one unit a second bring it to
        // about y = 6, with x unchanged.
        Monster monster = play.Spawn(0, 8);
        play.Run(2);

        // The third argument is the number of decimal places compared.
        Assert.Equal(0, monster.transform.position.x, 3);
        Assert.Equal(6, monster.transform.position.y, 1);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Contact_CostsHealthSendsZAndKillsTheMonster(bool trigger)
    {
        Play play = new Play(false, Play.Still);
        // The player's collider is not a trigger, so Engine.Contacts sends OnTriggerEnter when
        // this is true and OnCollisionEnter when false; both paths must cost one health point.
        play.Spawner.monsterPrefab.GetComponent<Collider>().isTrigger = trigger;
        // At 1.5 units away, the monster closes to under 1 unit, the touching distance, within the
        // second.
        play.Spawn(0, 1.5f);
        play.Run(1);

        Assert.Equal(9, play.Player.health);
        List<string> received = play.Received;
        Assert.Single(received, "Z");
        // Health 9 gives Leds(9): mask (1 << 8) - 1 = 255, the ninth point lit as 10, the tenth
        // off as 0.
        Assert.Equal("L 255 10 0", received[received.IndexOf("Z") + 1]);
        Assert.Empty(play.Spawner.monsters);
    }

    [Fact]
    public void Direction_SharesAMonsterBetweenTheTwoMotorsAroundIt()
    {
        Play play = new Play(false, Play.Still);
        Vector3 place = Quaternion.Euler(0, 0, -18) * Vector3.up * 2; //18 degrees clockwise from up, 2 units away
        // Speed 0 keeps it 2 units away and out of contact, a quarter of the way across the
        // 72-degree gap from ForwardCenter to ForwardRight.
        play.Spawn(place.x, place.y).movementSpeed = 0;
        play.Run(3);

        // The nearer motor gets the larger share and the farther one less, while the other three
        // stay at the idle 30.
        Assert.Equal("M 170 76 30 30 30", play.Received.Last(r => r.StartsWith("M")));
    }

    [Fact]
    public void HealthDisplay_SweepsAtStartThenShowsTheHealth()
    {
        Play play = new Play(false, Play.Still);
        play.Run(0.02f);

        // The sweep goes 0 up to 10, 10 down to 0, then up to 10 again: 33 levels, and the real
        // health of 10 makes 34 commands, all within the first frame.
        int[] sweep = Enumerable.Range(0, 11).Concat(Enumerable.Range(0, 11).Reverse()).Concat(Enumerable.Range(0, 11)).ToArray();
        Assert.Equal(sweep.Select(Leds).Append(Leds(10)), play.Received.Take(34));

        play.Player.health = 5;
        // After one more frame the LEDs show health 5: Leds(5) is (1 << 5) - 1 = 31, with both
        // upper points off.
        play.Run(0.02f);
        Assert.Equal("L 31 0 0", play.Received.Last(r => r.StartsWith("L")));
    }

    /// <summary>
    /// Builds the LED command for a health value: the low eight points as a bitmask capped at 8
    /// bits, then 10 or 0 for points 9 and 10; for example, Leds(10) is L 255 10 10.
    /// </summary>
    static string Leds(int health) => "L " + ((1 << System.Math.Min(health, 8)) - 1) + (health >= 9 ? " 10" : " 0") + (health >= 10 ? " 10" : " 0");

    [Fact]
    public void Death_SignalsBuzzesChasesTheLedsAndRestartsFiveSecondsLater()
    {
        Play play = new Play(false, Play.Still);
        play.Run(0.1f);
        play.Player.health = 0;
        play.Run(5);

        List<string> received = play.Received;
        List<string> afterDeath = received.Skip(received.IndexOf("D")).ToList();
        Assert.Single(received, "D");
        Assert.InRange(afterDeath.Count(r => Regex.IsMatch(r, "^M 0 \\d+ \\d+ \\d+ \\d+$")), 16, 40);
        string[] chase = { "L 1 0 0", "L 2 0 0", "L 4 0 0", "L 8 0 0", "L 16 0 0", "L 32 0 0", "L 64 0 0", "L 128 0 0", "L 0 10 0", "L 0 0 10", "L 0 10 0", "L 128 0 0" };
        // The chase lights each of the eight low LEDs in turn, then point 9, point 10, back to 9,
        // then 128; SkipWhile starts at the chase's first step, since other LED commands may come
        // between the death and the chase.
        Assert.Equal(chase, afterDeath.Where(r => r.StartsWith("L")).SkipWhile(r => r != "L 1 0 0").Take(chase.Length));
        // The level must not reload yet; this Screen call also clears the output for the next
        // check.
        Assert.DoesNotContain("Application.LoadLevel(1)", play.Screen());

        play.Run(0.2f);
        // LoadLevel only sets Engine.levelToLoad, and the scene is rebuilt at the end of that
        // frame, so the tag lookup finds a new Player at full health.
        Assert.Contains("Application.LoadLevel(1)", play.Screen());
        Assert.Equal(10, play.Player.health);
    }

    [Fact]
    public void RestartButton_LoadsLevelZeroAfterTwoAndAHalfSeconds()
    {
        // The S reply sends the restart button followed by the next line's reading, and Still then
        // repeats for the rest of the run.
        Play play = new Play(false, "50 0,128,128,0,0,0,1,1", "1 S", Play.Still);
        play.Run(6);

        Assert.Contains("Application.LoadLevel(0)", play.Screen());
        // timeSinceLevelLoad restarts at 0 when the scene is rebuilt.
        Assert.InRange(Time.timeSinceLevelLoad, 0.5f, 1.5f); //Loaded at about 5.06 s
    }

    [Fact]
    public void Hud_ShowsTheSecondsSinceTheLevelLoadedAndTheHealth()
    {
        Play play = new Play(false, Play.Still);
        play.Run(2.5f);

        // GUI.Box prints line breaks as spaces, so time and health appear on one line.
        Assert.Equal("GUI.Box Time Elapsed: 3 Health: 10", play.Screen().Last(line => line.StartsWith("GUI.Box")));
    }

    [Fact]
    public void Killer_HoldsTheHealthAtZeroSoThePlayerDies()
    {
        // Passing true adds the Killer object, as BuildScene does for the program's Killer
        // argument.
        Play play = new Play(true, Play.Still);
        play.Run(1);

        Assert.Equal(0, play.Player.health);
        Assert.Single(play.Received, "D");
    }

    [Fact]
    public void MotorGizmos_FollowThePlayersTurn()
    {
        Play play = new Play(false, Play.Still);
        play.Run(0.02f);
        // Rotate adds 90 degrees about z, turning each motor's offset counterclockwise;
        // ForwardCenter's (0, 1) becomes (-1, 0).
        play.Player.transform.Rotate(0, 0, 90);
        // Clears the output from before the turn.
        play.Screen();
        play.Run(0.02f);

        List<Vector3> spheres = play.Screen().Where(line => line.StartsWith("Gizmos.DrawWireSphere")).Select(line =>
        {
            // Radius 0.5, in the white that Engine resets before each script.
            Assert.EndsWith(" 0.5 RGBA(1, 1, 1, 1)", line);
            // The first parenthesised group is the centre; the invariant culture parses the
            // printed decimal points.
            float[] v = Regex.Match(line, "\\((.*?)\\)").Groups[1].Value.Split(", ").Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }).ToList();
        // ForwardRight sits 72 degrees clockwise at (0.95, 0.31), which the turn moves to (-0.31,
        // 0.95).
        Vector3[] expected = { new Vector3(-1, 0, 0), new Vector3(-0.31f, 0.95f, 0), new Vector3(0.81f, 0.59f, 0), new Vector3(0.81f, -0.59f, 0), new Vector3(-0.31f, -0.95f, 0) };
        Assert.Equal(expected.Length, spheres.Count);
        for (int i = 0; i < expected.Length; i++)
        {
            // The expected values are rounded to two decimals, so a tolerance of 0.02 is allowed.
            Assert.InRange((spheres[i] - expected[i]).magnitude, 0, 0.02f);
        }
    }
}
