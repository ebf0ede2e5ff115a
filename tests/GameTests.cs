/*
 * Drives the game end to end through Game's helpers. Each test starts a fresh process with a
 * command script: Play prepends seed 1, and a later seed command reseeds. The test then picks
 * apart the printed text with Shows, Last, Get, Num, Vec and Count. Index arithmetic on Shows
 * relies on each repeated show printing one block per step, so index i of a loop of "wait t" comes
 * after (i+1)·t seconds. Runs that share a directory through NewDir and PlayIn also share the
 * PlayerPrefs.txt the game writes there.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Game;

// The engine is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each thing the game does, each run from the start as a user runs it.</summary>
public class FeatureTests
{
    /// <summary>
    /// Most scripts start here rather than on the title screen the process opens with.
    /// </summary>
    const string Main = "load Scenes/MainScene";

    [Fact]
    public void TitleScreen()
    {
        // The Star 1 shows come 0.1 s and 1.1 s after StartSTARS, so the first catches a star
        // still visible and the second one already faded.
        string o = Play("wait 1", "show Main Camera", "show Spinner", "send Stars StartSTARS", "wait 0.1", "show Star 1",
            "wait 1", "show Star 1", "show Star 4", Main, "wait 0.1", "show SoundManager");
        // Count also adds up "[N times]" suffixes, so a collapsed repeat of the title music would
        // fail this.
        Assert.Equal(1, Count(o, "sound titleMusic (loop)"));
        Assert.Equal(1, Count(o, "audio init"));
        Assert.Equal(new[] { -5f, 2f, -8.66f }, Vec(Last(o, "Main Camera")));
        Assert.Equal(new[] { 0f, 30f, 0f }, Vec(Last(o, "Main Camera"), "rotation"));
        // After one second the spinner's y rotation reads 360, a full turn.
        Assert.Equal(new[] { 0f, 360f, 0f }, Vec(Last(o, "Spinner"), "rotation"));
        Assert.Contains("start stars!", o);
        string[] star1 = Shows(o, "Star 1").ToArray();
        // Both alpha and x scale must still be above 0.5 at 0.1 s.
        Assert.True(Num(star1[0], "alpha") > 0.5f && Vec(star1[0], "scale")[0] > 0.5f);
        Assert.Equal(0, Num(star1[1], "alpha"));
        Assert.Equal(0, Num(Last(o, "Star 4"), "alpha"));
        Assert.Single(Shows(o, "SoundManager"));
    }

    [Fact]
    public void TweenExamples()
    {
        // The CubeA, CubeB and Cube shows are taken at 1 s and 2 s, and Cube again at 8.1 s.
        string o = Play("wait 1", "show CubeA", "show CubeB", "show Cube", "wait 1", "show CubeA", "show Cube", "wait 6.1", "show Cube");
        float[] a = Vec(Shows(o, "CubeA")[0]), b = Vec(Last(o, "CubeB")), back = Vec(Last(o, "CubeA"));
        Assert.InRange(a[0], -5.05f, -4.95f);
        Assert.InRange(a[1], 1.95f, 2.05f);
        Assert.InRange(b[0], 0.95f, 1.05f);
        // The second CubeA show, one second later, must be near x -3.
        Assert.InRange(back[0], -3.1f, -2.9f);
        string[] cube = Shows(o, "Cube").ToArray();
        Assert.InRange(Vec(cube[0])[1], 1.9f, 2f);
        Assert.InRange(Vec(cube[0], "rotation")[1], 130f, 135f);
        Assert.InRange(Vec(cube[1])[0], 3.9f, 4f);
        Assert.InRange(Vec(cube[1], "scale")[1], 0.2f, 0.25f);
        // After 8.1 s the Cube is back at (0, -2, 0) with unit scale, so the tween sequence has
        // finished and reset.
        Assert.Equal(new[] { 0f, -2f, 0f }, Vec(cube[2]));
        Assert.Equal(new[] { 1f, 1f, 1f }, Vec(cube[2], "scale"));
    }

    [Fact]
    public void ARLaunchShow()
    {
        // The script moves through the launch: mask before tracking, the rocket rising at 4.6 s,
        // smoke, liftoff, the button, then losing and regaining the picture.
        string o = Play("load Scenes/ARScene", "wait 0.5", "show AR Mask", "show Rocket", "track found", "show AR Mask", "show Rocket",
            "wait 4.6", "show Rocket", "wait 3", "show Smoke", "wait 4.5", "show Rocket", "show Fire", "wait 1.5", "show Button",
            "show Button Effect", "track lost", "show Rocket", "show Button", "show AR Mask", "show Button Effect",
            "track found", "show Rocket");
        // rocket[0..5] follow the six "show Rocket" commands in order, and mask[0..2] the three
        // "show AR Mask" commands.
        string[] mask = Shows(o, "AR Mask").ToArray(), rocket = Shows(o, "Rocket").ToArray();
        Assert.True(Active(mask[0]) && Vec(mask[0], "scale")[0] > 1 && Num(mask[0], "alpha") < 1);
        Assert.False(Active(rocket[0]));
        Assert.False(Active(mask[1]));
        // Right after "track found" the rocket sits at local y -6. After 4.6 s it is at the origin
        // with a full turn.
        Assert.Equal(-6, Vec(rocket[1], "local")[1]);
        Assert.Equal(new[] { 0f, 0f, 0f }, Vec(rocket[2], "local"));
        Assert.Equal(360, Vec(rocket[2], "rotation")[1]);
        Assert.Equal("True", Get(Last(o, "Smoke"), "playing"));
        Assert.Equal(100, Vec(rocket[3], "local")[1]);
        Assert.Equal("True", Get(Last(o, "Fire"), "playing"));
        Assert.Equal(0, Vec(Shows(o, "Button")[0], "local")[1]);
        Assert.True(Active(Shows(o, "Button Effect")[0]));
        // Singleline mode lets .* cross lines, so this only checks the order of the four sounds.
        Assert.Matches(@"(?s)sound prep\n.*sound launch\n.*sound button\n.*sound wait for press \(loop\)", o);
        // Losing the picture hides the rocket, the button and its effect together.
        Assert.False(Active(rocket[4]) || Active(Shows(o, "Button")[1]) || Active(Shows(o, "Button Effect")[1]));
        Assert.True(Active(mask[2]));
        Assert.Equal(-6, Vec(rocket[5], "local")[1]);
        // Tracking was found twice, so the prep sound plays twice.
        Assert.Equal(2, Count(o, "sound prep"));
    }

    [Fact]
    public void ARScreenControls()
    {
        // The first tap comes before tracking and must not count, so only one "sound press" is
        // expected.
        string o = Play("load Scenes/ARScene", "wait 0.5", "tap Button", "track found", "wait 14", "tap Button", "wait 0.4", "show Scene", "wait 0.2");
        Assert.Equal(1, Count(o, "sound press"));
        // The show of a missing "Scene" prints "no object Scene", which pins where the press lands
        // in the output.
        Assert.Matches(@"sound wait for press \(loop\)\nsound press\nno object Scene\nsound menuMusic \(loop\)\nload Scenes/MainScene\n", o);

        o = Play("load Scenes/ARScene", "click btnSoundOnOff", "show btnSoundOnOff", "show SoundManager", "track found", "wait 1",
            "click btnSoundOnOff", "show btnSoundOnOff", "click btnClose", "wait 0.1", "load Scenes/ARScene", "key Escape", "wait 0.1");
        string[] icon = Shows(o, "btnSoundOnOff").ToArray();
        Assert.Equal("soundOFF", Get(icon[0], "sprite"));
        // Splitting on "mute=True" and subtracting one counts its occurrences in the last
        // SoundManager show: two.
        Assert.Equal(2, Last(o, "SoundManager").Split("mute=True").Length - 1);
        Assert.DoesNotContain("sound prep", o);
        Assert.Equal("soundON", Get(icon[1], "sprite"));
        // Both btnClose and the Escape key lead back to the title, and the run expects three title
        // loads and three title-music starts in all.
        Assert.Equal(3, Count(o, "load Scenes/TitleScene"));
        Assert.Equal(3, Count(o, "sound titleMusic (loop)"));

        // A tap cut off by losing the picture leaves the button working, and leaving stops the wait sound.
        o = Play("load Scenes/ARScene", "wait 0.5", "track found", "wait 14", "tap Button", "wait 0.2", "track lost", "track found",
            "wait 14", "tap Button", "wait 0.6", "load Scenes/ARScene", "wait 0.5", "track found", "wait 14", "click btnClose", "wait 0.1",
            "show SoundManager", "load Scenes/ARScene", "wait 0.5", "track found", "wait 14", "key Escape", "wait 0.1", "show SoundManager");
        Assert.Contains("load Scenes/MainScene", o);
        // None of the SoundManager shows, taken after btnClose or Escape, may still have the wait
        // clip playing unmuted.
        Assert.All(Shows(o, "SoundManager"), s => Assert.DoesNotContain("clip=wait for press mute=False isPlaying=True", s));
    }

    [Fact]
    public void StartOfARun()
    {
        // 110 steps of 0.05 s cover 5.5 s after btnStart, and each step shows the player, the
        // timer, both hint panels and the hand.
        string o = Play(Seq(Main, "click btnMenu", "click btnStart", "show btnMenu", "show txtCurrentScore", "show Health Bar Frame", "show btnStart",
            Repeat(110, "wait 0.05", "show Player", "show txtTimer", "show panelTutorLeft", "show panelTutorRight", "show imgHandLeft")));
        // btnMenu is hidden before the run starts, so the first click is refused with this
        // message.
        Assert.Contains("btnMenu is hidden and cannot be clicked", o);
        Assert.Equal(1, Count(o, "sound gameMusic (loop)"));
        Assert.True(Active(Last(o, "btnMenu")) && Active(Last(o, "txtCurrentScore")) && Active(Last(o, "Health Bar Frame")));
        Assert.False(Active(Last(o, "btnStart")));
        // Hints at 1, 2.5 and 4 s, each for 1.5 s, with a blinking hand.
        string[] left = Shows(o, "panelTutorLeft").ToArray(), right = Shows(o, "panelTutorRight").ToArray();
        // Index i is (i+1)·0.05 s after the start, so 15 is 0.8 s, before the first hint. 25 is
        // 1.3 s, 55 is 2.8 s and 85 is 4.3 s.
        Assert.False(Active(left[15]));
        Assert.True(Active(left[25]) && !Active(right[25]));
        Assert.True(Active(right[55]) && !Active(left[55]));
        Assert.True(Active(left[85]) && !Active(right[85]));
        // Steps 20 to 44 span about 1.05 s to 2.25 s. Two distinct enabled values there show that
        // the hand blinked.
        Assert.Equal(2, Shows(o, "imgHandLeft").Skip(20).Take(25).Select(s => Get(s, "enabled")).Distinct().Count());
        float[] speeds = Shows(o, "Player").Select(s => Num(s, "speed")).ToArray();
        Assert.True(speeds[0] >= 10);
        Assert.Equal(30, speeds.Max());
        Assert.Equal(1, speeds.Min());
        // Drop the speeds above 1, then the run of 1s. The first value after that must be 2.
        Assert.Equal(2, speeds.SkipWhile(v => v > 1).SkipWhile(v => v == 1).First());
        // Distinct keeps first-seen order, so this also checks the countdown order.
        string[] timer = Shows(o, "txtTimer").Where(Active).Select(s => Get(s, "text")).Distinct().ToArray();
        Assert.Equal(new[] { "3", "2", "1", "Поехали!" }, timer);
        string[] player = Shows(o, "Player").ToArray();
        // Step 88 is 4.45 s in, where the player still reads dead=True. By 5.5 s it is neither
        // dead nor frozen.
        Assert.Equal("True", Get(player[88], "dead"));
        Assert.Equal("False", Get(player[^1], "dead"));
        Assert.Equal("False", Get(player[^1], "freezed"));
    }

    [Fact]
    public void Steering()
    {
        // The first hold comes before btnStart and must leave the player at x 0.
        string o = Play(Main, "hold right 0.5", "show Player", "click btnStart", "wait 5", "hold right 0.5", "show Player", "wait 0.1", "show Player",
            "hold right 2", "show Player", "hold left 0.5", "show Player", "hold left 3", "show Player");
        string[] p = Shows(o, "Player").ToArray();
        Assert.Equal(0, Vec(p[0])[0]);
        // Half a second of holding right moves x to 1.5, compared to two decimals.
        Assert.Equal(1.5f, Vec(p[1])[0], 2);
        Assert.Equal("True", Get(p[1], "moveRight"));
        Assert.Equal("False", Get(p[2], "moveRight"));
        // Two more seconds to the right stop between 1.9 and 1.95, so x is held at an edge.
        Assert.InRange(Vec(p[3])[0], 1.9f, 1.95f);
        // Holding left for 0.5 s takes back exactly 1.5 from wherever the player stood.
        Assert.Equal(Vec(p[3])[0] - 1.5f, Vec(p[4])[0], 3);
        Assert.Equal("True", Get(p[4], "moveLeft"));
        Assert.Equal("False", Get(p[4], "moveRight"));
        Assert.InRange(Vec(p[5])[0], -1.95f, -1.9f);
    }

    [Fact]
    public void Obstacles()
    {
        string[] props = { "Obstacle", "Hole", "Shield", "Health Kit", "Meteor", "Comet", "Allien" };
        // The first show of each prop comes 8 s into the idle main scene. Then the scene reloads
        // under seed 5 and 300 steps of 0.1 s follow btnStart.
        string o = Play(Seq(Main, "wait 8", props.Select(p => "show " + p).ToArray(), "load Scenes/MainScene", "seed 5", "click btnStart",
            Repeat(300, Seq("wait 0.1", props.Select(p => "show " + p).ToArray()))));
        // Shows(o, p)[0] is the pre-start show; nothing may fall before btnStart.
        Assert.All(props, p => Assert.False(Active(Shows(o, p)[0])));
        foreach (string prop in props)
        {
            string[] shows = Shows(o, prop).Skip(1).ToArray();
            // After Skip(1), index i is (i+1)·0.1 s after btnStart, so index 68 is 6.9 s.
            int first = Array.FindIndex(shows, Active);
            Assert.True(first >= 0, prop + " never fell");
            Assert.True(first >= 68, prop + " fell before 7 s");
            // After a prop first falls, some later show must find it inactive and parked back at y
            // 6.5.
            Assert.Contains(shows.Skip(first), s => !Active(s) && Vec(s)[1] == 6.5f);
            foreach (float[] at in shows.Where(Active).Select(s => Vec(s)))
            {
                // The line runs from (3.5, 6.5) to (-2, -6.5). At x 0 it gives about -1.77, and
                // the meteor must never be below it. The comet line runs (-3.5, 6.5) to (3, -6.5),
                // the Allien line (-3.5, 3) to (3.5, -6.5), each within 0.05. Every other prop
                // keeps |x| ≤ 2.1.
                if (prop == "Meteor") Assert.True(at[1] >= 6.5f - 13 * (3.5f - at[0]) / 5.5f - 0.01f, "the meteor's path bends");
                else if (prop == "Comet") Assert.InRange(at[1] - (6.5f - 13 * (at[0] + 3.5f) / 6.5f), -0.05f, 0.05f);
                else if (prop == "Allien") Assert.InRange(at[1] - (3 - 9.5f * (at[0] + 3.5f) / 7f), -0.05f, 0.05f);
                else Assert.InRange(at[0], -2.1f, 2.1f);
            }
        }
        // At least one meteor point must lie more than 1 above its line, so the path truly bends
        // rather than just touching it.
        Assert.Contains(Shows(o, "Meteor").Where(Active).Select(s => Vec(s)), at => at[1] > 6.5f - 13 * (3.5f - at[0]) / 5.5f + 1);
        // The cow sounds a fifth of the way across, while it is still on the left.
        string cow = Shows(o.Substring(o.IndexOf("delay passed!\nsound cow")), "Allien")[0];
        Assert.True(Active(cow) && Vec(cow)[0] < 0);
    }

    [Fact]
    public void Coins()
    {
        string[] coins = Enumerable.Range(1, 6).Select(i => "show Coin " + i).ToArray();
        // 200 steps of 0.1 s give 20 s of play under seed 2, then the player and score are shown.
        string o = Play(Seq(Main, "wait 8", coins, "load Scenes/MainScene", "seed 2", "click btnStart",
            Repeat(200, Seq("wait 0.1", coins)), "show Player", "show txtCurrentScore"));
        // Substring(5) strips "show " to get the object name.
        Assert.All(coins, c => Assert.False(Active(Shows(o, c.Substring(5))[0])));
        string player = Last(o, "Player");
        int picked = (int)Num(player, "coins");
        Assert.True(picked >= 3);
        Assert.Equal(picked, Count(o, "sound coin"));
        // The displayed score is the whole-number score plus 10 per coin, printed as plain digits.
        Assert.Equal(((int)Num(player, "score") + 10 * picked).ToString(), Get(Last(o, "txtCurrentScore"), "text"));
        foreach (string coin in coins.Select(c => c.Substring(5)))
        {
            string[] shows = Shows(o, coin).Skip(1).ToArray();
            // No coin shows in the first 48 steps, 4.8 s after the start.
            Assert.All(shows.Take(48), s => Assert.False(Active(s)));
            int first = Array.FindIndex(shows, Active);
            Assert.True(first >= 0, coin + " never fell");
            Assert.Contains(shows.Skip(first), s => !Active(s) && Vec(s)[1] == 6.5f);
        }
    }

    [Fact]
    public void WhatThePropsDo()
    {
        // Seed 2 gives a 33 s timeline of 330 steps, each 0.1 s.
        var steps = Timeline(2, 33);
        int hit = steps.FindIndex(s => s.events.Contains("sound hit"));
        Assert.Contains("vibrate\nsound hit", steps[hit].events);
        // Health drops by one between the step before the hit and the hit's step.
        Assert.Equal(Num(steps[hit - 1].player, "health") - 1, Num(steps[hit].player, "health"));
        Assert.Equal("Impact", Get(steps[hit].player, "state"));
        int hole = steps.FindIndex(s => s.events.Contains("Hole!"));
        Assert.Contains("Hole!\nvibrate\nsound freezed", steps[hole].events);
        Assert.Equal("True", Get(steps[hole].player, "freezed"));
        // Still frozen 19 steps (1.9 s) after the hole, free by 21 steps (2.1 s).
        Assert.Equal("True", Get(steps[hole + 19].player, "freezed"));
        Assert.Equal("False", Get(steps[hole + 21].player, "freezed"));

        // One hit, then the bar is shown 0.05 s and 0.75 s later.
        string o = Play(Main, "click btnStart", "wait 6", "send Player getHit", "wait 0.05", "show healthBar", "wait 0.7", "show healthBar");
        Assert.Equal(2 / 3f, Num(Last(o, "healthBar"), "fillAmount"), 4);
        // The bar already reads 2/3 at 0.05 s and still does at 0.75 s, to four decimals.
        Assert.Equal(2 / 3f, Num(Shows(o, "healthBar")[0], "fillAmount"), 4);
    }

    [Fact]
    public void ScoreAndDifficulty()
    {
        // Shows come at 5.5 s, 10.5 s and 11.5 s after btnStart.
        string o = Play("seed 2", Main, "click btnStart", "wait 5.5", "show Player", "show GameManager", "wait 5", "show Player",
            "show GameManager", "wait 1", "show Player", "show txtCurrentScore");
        string[] p = Shows(o, "Player").ToArray(), gm = Shows(o, "GameManager").ToArray();
        Assert.Equal(2.5f, Num(p[0], "speed"));
        Assert.Equal(3f, Num(p[1], "speed"));
        Assert.Equal(1.044f, Num(gm[1], "speedX"), 4);
        // Between 5.5 s and 10.5 s, speedX rises by 0.022, reaching 1.044, and curDelay falls by
        // 0.05.
        Assert.Equal(Num(gm[0], "speedX") + 0.022f, Num(gm[1], "speedX"), 4);
        Assert.Equal(Num(gm[0], "curDelay") - 0.05f, Num(gm[1], "curDelay"), 4);
        // Score grows by 15 over the one second from 10.5 s to 11.5 s.
        Assert.Equal(15, Num(p[2], "score") - Num(p[1], "score"), 3);
        Assert.Equal(((int)Num(p[2], "score") + 10 * (int)Num(p[2], "coins")).ToString(), Get(Last(o, "txtCurrentScore"), "text"));
    }

    /// <summary>Three hits through the inspector's getHit, as the props' hits call it.</summary>
    static readonly string[] ThreeHits = { Main, "click btnStart", "wait 6", "send Player getHit", "send Player getHit", "send Player getHit" };

    [Fact]
    public void DeathAndGameOver()
    {
        // A fresh directory is kept so the PlayerPrefs.txt written on death can be read
        // afterwards.
        string dir = NewDir();
        string o = PlayIn(dir, Seq(ThreeHits, "show Player", "show Player Particles", "wait 2.1", "show Player", "show panelGameOver",
            "show txtFinalScore", "show txtHex", "show Meteor", "show Coin 1"));
        // The third hit plays both the hit sound and the death blast.
        Assert.Contains("sound hit\nsound deathblast", o);
        string dying = Shows(o, "Player")[0], dead = Last(o, "Player");
        // Right after the third hit the player's enabled flag is already False.
        Assert.Equal("False", Get(dying, "enabled"));
        Assert.Equal("True", Get(Last(o, "Player Particles"), "playing"));
        Assert.Contains("sound gameOverMusic\nreset all", o);
        // The final score is the whole score plus 10 per coin. txtFinalScore, txtHex and the saved
        // highscore all use this number.
        int n = (int)Num(dead, "score") + 10 * (int)Num(dead, "coins");
        Assert.True(Active(Last(o, "panelGameOver")));
        Assert.Equal($"ТЫ НАБРАЛ {n} БАЛЛОВ", Get(Last(o, "txtFinalScore"), "text"));
        // The hex text is (n + 432) · 274 in lowercase hex. For n = 0 that is 118368, printed as
        // "1ce60".
        Assert.Equal(((n + 432) * 274).ToString("x"), Get(Last(o, "txtHex"), "text"));
        Assert.Equal($"Player Highscore\t{n}", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")).Trim());
        Assert.False(Active(Last(o, "Meteor")) || Active(Last(o, "Coin 1")));
        // Game over resets props: the meteor is inactive and back at y 6.5.
        Assert.Equal(6.5f, Vec(Last(o, "Meteor"))[1]);
    }

    [Fact]
    public void Retry()
    {
        string o = Play(Seq(ThreeHits, "wait 2.1", "click btnRetry", "show Player", "show txtCurrentScore", "show btnStart", "show panelGameOver",
            "show GameManager", "click btnStart", "wait 6", "show Player"));
        // Everything printed before the first "Player: " block must end with menu music, the last
        // sound of btnRetry.
        Assert.EndsWith("sound menuMusic (loop)", o.Substring(0, o.IndexOf("Player: ")).Trim());
        string p = Shows(o, "Player")[0];
        // After a retry the player is back to these starting values, and the score text reads "0".
        Assert.Equal(12, Num(p, "health"));
        Assert.Equal(2, Num(p, "speed"));
        Assert.Equal(0.3f, Num(p, "score"));
        Assert.Equal("True", Get(p, "enabled"));
        Assert.Equal(new[] { 0f, -3f, 0f }, Vec(p));
        Assert.Equal("0", Get(Last(o, "txtCurrentScore"), "text"));
        Assert.True(Active(Last(o, "btnStart")));
        Assert.False(Active(Last(o, "panelGameOver")));
        Assert.Equal(1, Num(Last(o, "GameManager"), "speedX"));
        Assert.Equal("False", Get(Last(o, "Player"), "dead"));
    }

    [Fact]
    public void Pause()
    {
        // The menu freezes the game for one second, btnContinue resumes it, and btnMenu then
        // btnExit leave.
        string o = Play(Main, "click btnStart", "wait 6", "click btnMenu", "show panelMenu", "show Player", "wait 1", "show Player",
            "click btnContinue", "show panelMenu", "wait 1", "show Player", "click btnMenu", "click btnExit", "wait 0.1");
        string[] p = Shows(o, "Player").ToArray();
        Assert.True(Active(Shows(o, "panelMenu")[0]));
        Assert.Equal("True", Get(p[0], "freezed"));
        // Score is unchanged across the frozen second.
        Assert.Equal(Num(p[0], "score"), Num(p[1], "score"));
        Assert.False(Active(Last(o, "panelMenu")));
        Assert.Equal("False", Get(p[2], "freezed"));
        Assert.True(Num(p[2], "score") > Num(p[1], "score"));
        // After the exit only "startx" lines may come between the title music and the title load,
        // which ends the output.
        Assert.Matches(@"sound titleMusic \(loop\)\n(startx.*\n)*load Scenes/TitleScene\n$", o);
    }

    [Fact]
    public void Rules()
    {
        // The rules panel is opened from the game-over screen, then closed with btnExitAgreements.
        string o = Play(Seq(ThreeHits, "wait 2.1", "click btnRules", "wait 0.1", "show panelAgreements", "show txtRules", "show panelGameOver",
            "click btnExitAgreements", "show panelGameOver", "show panelAgreements"));
        // The expected text is read from the Resources folder beside the test assembly.
        string rules = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "rulestxt.txt"));
        Assert.True(Active(Shows(o, "panelAgreements")[0]));
        Assert.Equal(rules, Get(Last(o, "txtRules"), "text"));
        Assert.Contains("Щит", rules);
        // Opening the rules hides the game-over panel, and closing them brings it back.
        Assert.False(Active(Shows(o, "panelGameOver")[0]));
        Assert.True(Active(Last(o, "panelGameOver")));
        Assert.False(Active(Last(o, "panelAgreements")));
    }

    [Fact]
    public void Share()
    {
        string o = Play(Seq(ThreeHits, "wait 2.1", "show txtFinalScore", "click btnShare", "show panelInstagram", "show panelGameOver", "show txtInstaScore"));
        // The third space-separated word of "ТЫ НАБРАЛ n БАЛЛОВ" is the number.
        string n = Get(Last(o, "txtFinalScore"), "text").Split(' ')[2];
        Assert.True(Active(Last(o, "panelInstagram")));
        Assert.False(Active(Last(o, "panelGameOver")));
        Assert.Equal($"Я НАБРАЛ \n{n}\nБАЛЛОВ", Get(Last(o, "txtInstaScore"), "text"));
        // The share text is empty, so the printed command ends in a pair of empty quotes.
        Assert.Contains("share screenshot with text \"\"", o);
    }

    [Fact]
    public void SoundToggleInTheGame()
    {
        // Sound is switched off, then two scene changes follow before it is switched back on.
        string o = Play(Main, "click btnSoundOnOff", "show btnSoundOnOff", "click btnStart", "wait 0.5", "load Scenes/ARScene", "wait 0.1",
            "show btnSoundOnOff", Main, "wait 0.1", "show btnSoundOnOff", "click btnSoundOnOff", "show btnSoundOnOff", "show SoundManager");
        string[] icon = Shows(o, "btnSoundOnOff").ToArray();
        // The icon stays soundOFF through both scene loads and only turns soundON after the second
        // click.
        Assert.Equal(new[] { "soundOFF", "soundOFF", "soundOFF", "soundON" }, icon.Select(s => Get(s, "sprite")));
        // Game music started while muted is never printed.
        Assert.DoesNotContain("sound gameMusic", o);
        Assert.DoesNotContain("mute=True", Last(o, "SoundManager"));
    }

    [Fact]
    public void MovingBackgrounds()
    {
        string o = Play(Main, "wait 1", "show Background 1", "show Background 2", "show Sky");
        // The third argument is decimal precision: both sides are rounded to one place before
        // comparing.
        Assert.Equal(-1000 + 3235 - 100, Vec(Last(o, "Background 1"), "local")[1], 1);
        Assert.Equal(75 - 100, Vec(Last(o, "Background 2"), "local")[1], 1);
        // The sky's texture offset after one second, as the show prints it to two decimals.
        Assert.Contains("mat=Sky offset (0.00, 0.13)", Last(o, "Sky"));
    }

    [Fact]
    public void FrameRateLabel()
    {
        Assert.Equal("60 FPS", Get(Last(Play(Main, "wait 3", "show FPS Label"), "FPS Label"), "text"));
    }

    [Fact]
    public void PixelSearch()
    {
        string o = Play(Main, "wait 1");
        // The game folds 60 identical lines into one with a "[60 times]" suffix, so the literal
        // suffix is searched for.
        Assert.Contains("startx 79.19999 endx 1000.8 [60 times]", o);
    }

    [Fact]
    public void SpeedHackGuard()
    {
        // The speed change comes 5 s in, and within 2.1 s the game must quit.
        string o = Play(Main, "wait 5", "speedhack 3", "wait 2.1", "show Player");
        // No "Player:" block follows, since the process ended before the show ran.
        Assert.EndsWith("the game quit\n", o);
        Assert.DoesNotContain("Player:", o);
        // A plain 10 s run with no speed change must not quit.
        Assert.DoesNotContain("quit", Play(Main, "wait 10"));
    }
}

/// <summary>The rules those things rest on.</summary>
public class RuleTests
{
    const string Main = "load Scenes/MainScene";

    [Fact]
    public void ShieldBlocksHitsAndHolesAndRestoresTheSpeedFromBeforeTheFirstOfTwoPickups()
    {
        // Seed 9 gives a 60 s timeline. Pickups are searched from step 60 on, 6 s after the start.
        var steps = Timeline(9, 60);
        var pickups = Enumerable.Range(60, steps.Count - 60).Where(i => steps[i].events.Contains("sound shielded")).ToList();
        // A second pickup while the first still holds the speed at 30 or more.
        int second = pickups.First(i => Num(steps[i - 1].player, "speed") >= 30);
        // The first pickup is the latest one before the second.
        int first = pickups.Last(i => i < second);
        int restored = steps.FindIndex(second, s => Num(s.player, "speed") < 30);
        int off = steps.FindIndex(second, s => s.events.Contains("sound shieldoff"));
        // Speed must drop below 30 again before the shield's off sound.
        Assert.True(restored < off);
        Assert.Equal("True", Get(steps[first].player, "shielded"));
        // The restored speed equals the speed before the first pickup, not before the second.
        Assert.Equal(Num(steps[first - 1].player, "speed"), Num(steps[restored].player, "speed"));
        Assert.Equal("False", Get(steps[off].player, "shielded"));
        var shielded = steps.Where(s => Get(s.player, "shielded") == "True").ToArray();
        var blocked = shielded.Where(s => s.events.Contains("sound blocked")).ToArray();
        Assert.Contains(blocked, s => !s.events.Contains("Hole!"));
        // A hole met while shielded is blocked with no freeze, and a plain hit is blocked too.
        Assert.Contains(blocked, s => s.events.Contains("Hole!\nsound blocked"));
        Assert.All(blocked.Where(s => s.events.Contains("Hole!")), s => Assert.Equal("False", Get(s.player, "freezed")));
        // Health stays at 12 through every shielded step.
        Assert.All(shielded, s => Assert.Equal(12, Num(s.player, "health")));
    }

    [Fact]
    public void HealingAtFullHealthDoesNothing()
    {
        // Healing at full health, then one hit and a second heal.
        string o = Play(Main, "click btnStart", "wait 6", "send Player addHealth", "wait 0.1", "show Player", "show panelHeal",
            "send Player getHit", "wait 1", "send Player addHealth", "wait 0.1", "show Player", "show panelHeal");
        // At full health addHealth leaves 12 and shows no heal panel.
        Assert.Equal(12, Num(Shows(o, "Player")[0], "health"));
        Assert.False(Active(Shows(o, "panelHeal")[0]));
        // After one hit the heal brings health back to 12 and shows the panel.
        Assert.Equal(12, Num(Last(o, "Player"), "health"));
        Assert.True(Active(Last(o, "panelHeal")));
    }

    [Fact]
    public void TheTenthCoinHeals()
    {
        var steps = Timeline(2, 60);
        int heal = steps.FindIndex(s => s.events.Contains("HEAL!"));
        // The coin count reads 9.2 before the first HEAL! and 10.2 at it, and the next HEAL! comes
        // at 20.2.
        Assert.Equal(10.2f, Num(steps[heal].player, "coins"), 3);
        Assert.Equal(9.2f, Num(steps[heal - 1].player, "coins"), 3);
        Assert.Equal(20.2f, Num(steps[steps.FindIndex(heal + 1, s => s.events.Contains("HEAL!"))].player, "coins"), 3);
    }

    [Fact]
    public void TouchesDoNothingWhileFrozen()
    {
        string o = Play(Seq(Main, "click btnStart", "wait 6", "send Player getHit", "send Player getHit", "send Player getHit",
            "hold left 1", "show Player", "wait 2", "hold right 1", "show Player"));
        // Three hits leave the player dying or dead, so neither hold moves it off x 0.
        Assert.All(Shows(o, "Player"), p => Assert.Equal(0, Vec(p)[0]));
    }

    [Fact]
    public void ALowerScoreLeavesTheHighScoreAlone()
    {
        // Both runs share one directory, so the second run reads the highscore saved by the first.
        string dir = NewDir(), prefs = Path.Combine(dir, "PlayerPrefs.txt");
        // About 20 s of play before three hits gives the higher score.
        PlayIn(dir, Main, "click btnStart", "wait 20", "send Player getHit", "send Player getHit", "send Player getHit", "wait 2.1");
        string high = File.ReadAllText(prefs);
        string o = PlayIn(dir, Main, "click btnStart", "wait 6", "send Player getHit", "send Player getHit", "send Player getHit", "wait 2.1", "show txtFinalScore");
        // The second score, after only 6 s, must be lower than the saved one, and the file must be
        // byte-for-byte unchanged.
        Assert.True(int.Parse(Get(Last(o, "txtFinalScore"), "text").Split(' ')[2]) < int.Parse(high.Split('\t')[1]));
        Assert.Equal(high, File.ReadAllText(prefs));
    }

    [Fact]
    public void TheBackKeyTriesItsBranchesInOrder()
    {
        // Escape in turn opens the menu, closes it, closes the rules back to game over, leaves
        // game over for the start screen, then leaves for the title.
        string o = Play(Main, "click btnStart", "wait 6", "key Escape", "show panelMenu", "key Escape", "show panelMenu", "show Player",
            "send Player getHit", "send Player getHit", "send Player getHit", "wait 2.1", "click btnRules", "key Escape", "show panelGameOver",
            "show panelAgreements", "key Escape", "show btnStart", "show panelGameOver", "key Escape", "wait 0.1");
        string[] menu = Shows(o, "panelMenu").ToArray();
        Assert.True(Active(menu[0]));
        Assert.False(Active(menu[1]));
        // Closing the menu with Escape also unfreezes the player.
        Assert.Equal("False", Get(Last(o, "Player"), "freezed"));
        Assert.True(Active(Shows(o, "panelGameOver")[0]));
        Assert.False(Active(Last(o, "panelAgreements")));
        Assert.True(Active(Last(o, "btnStart")));
        Assert.False(Active(Last(o, "panelGameOver")));
        // Retry's menu music comes before the title music, and the title load ends the output.
        Assert.Matches(@"sound menuMusic \(loop\)\n(.*\n)*sound titleMusic \(loop\)\n(startx.*\n)*load Scenes/TitleScene\n$", o);
    }
}
