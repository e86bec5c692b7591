// The rules and branches that the jobs rest on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    const string Jolt = "100000 0,128,128,500,0,0,1,1"; //After five still readings

    [Fact]
    public void Strike_ReachesFortyFiveDegreesEitherSideAndFiveUnits()
    {
        // Five still readings come first, then the jolt repeats for the rest of the run.
        Play play = new Play(false, "5 0,128,128,0,0,0,1,1", Jolt);
        // (0, 4.9) is ahead and in reach; (3, 3.5) is about 41 degrees off and 4.6 away; (3.5, 3)
        // is about 49 degrees off; (0, -4) is behind; (0, 5.2) is past 5 units.
        float[][] places = { new[] { 0, 4.9f }, new[] { 3, 3.5f }, new[] { 3.5f, 3 }, new[] { 0, -4f }, new[] { 0, 5.2f } };
        List<Monster> monsters = places.Select(p => play.Spawn(p[0], p[1])).ToList();
        monsters.ForEach(m => m.movementSpeed = 0);
        play.Run(2.5f);

        // Only the first two are destroyed, each counted by one K.
        Assert.Equal(new[] { false, false, true, true, true }, monsters.Select(m => (bool)m));
        Assert.Equal(2, play.Received.Count(r => r == "K"));
    }

    [Fact]
    public void Strike_NeedsAChangeOver400AndTheCooldownPast()
    {
        string still = "1 0,128,128,0,0,0,1,1", jolt = "1 0,128,128,500,0,0,1,1";
        // A change of exactly 400 must not strike; single-reply jolts then alternate with still
        // readings, and Still repeats at the end.
        Play play = new Play(false, "5 0,128,128,0,0,0,1,1", "1 0,128,128,400,0,0,1,1", still, jolt, still, jolt, still, Play.Still);
        play.Run(2.46f);
        Assert.Empty(play.Player.attackData);

        play.Run(0.5f);
        Assert.Single(play.Player.attackData);
    }

    [Fact]
    public void AtHealthZero_NoStrikeAndNoDamage()
    {
        Play play = new Play(false, "5 0,128,128,0,0,0,1,1", Jolt);
        Monster monster = play.Spawn(0, 1.5f);
        // Health is set before the first frame, so the jolt and the contact at 1.5 units both come
        // while health is 0.
        play.Player.health = 0;
        play.Run(2.5f);

        Assert.Empty(play.Player.attackData);
        Assert.DoesNotContain("K", play.Received);
        Assert.DoesNotContain("Z", play.Received);
        Assert.Equal(0, play.Player.health);
        Assert.True(monster);
    }

    [Fact]
    public void Turning_NotAtFifteenOrLess()
    {
        // A gyro reading of 15 must not turn the player.
        Play play = new Play(false, "100000 15,128,128,0,0,0,1,1");
        play.Run(3);

        Assert.Equal(0, play.Player.transform.eulerAngles.z);
    }

    [Fact]
    public void ShortReply_LeavesTheNunchuckAsItWas()
    {
        // The second reply has only four fields: gyroVal takes 20, but the nunchuck keeps the
        // values from the full reply.
        Play play = new Play(false, "1 12,100,200,300,400,500,0,1", "1000 20,1,2,3");
        play.Run(2.2f);

        Assert.Equal(20, play.Handler.gyroVal);
        Assert.Equal(100, play.Handler.Nunchuck.JoyX);
        Assert.Equal(500, play.Handler.Nunchuck.AccelZ);
    }

    [Fact]
    public void RestartButton_EarlierThanTwoAndAHalfSecondsReadsTheNextLine()
    {
        // The first request is answered with S and the next line's reading together; the restart
        // comes too early to load level 0, yet the reading after it is still applied.
        Play play = new Play(false, "1 S", "1000 12,100,200,300,400,500,0,1");
        play.Run(2.1f);

        Assert.DoesNotContain("Application.LoadLevel(0)", play.Screen());
        Assert.Equal(12, play.Handler.gyroVal);
    }
}
