/*
 * Drives a built scene through text commands and engine steps the way a player would, then checks
 * scene objects, UI texts, saved preferences and console output. The constructor wipes preferences
 * and achievement unlock flags, and tests run one at a time, because this state and
 * `Game.instance` are shared by every test. The helpers build on each other: `StartAndLand` starts
 * a run and waits for the first landing, `AimAtNextPlanet` steps time until a predicted jump would
 * hit the next planet, `JumpToNextPlanet` jumps and waits to land, and `FallOff` jumps backwards
 * off the screen to end the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene with its commands, as a user does.
public class GameTests {
    public GameTests() {
        // Each test gets a fresh preferences file in the temp folder, so banked atoms, levels and
        // bests from one test never leak into the next.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "MajorTomTests", "PlayerPrefs.txt");
        PlayerPrefs.DeleteAll();
        // The achievement lists are static, so their `isUnlocked` flags would otherwise stay set
        // after earlier tests and stop goals from unlocking again.
        foreach (List<Achievement> list in new[] { AchievementData.AtomsAchievments, AchievementData.SpecialAtomsAchievments,
            AchievementData.GameAchievments, AchievementData.DeathAchievments }) list.ForEach(a => a.isUnlocked = false);
    }

    static void Do(params string[] commands) { foreach (string c in commands) MajorTomScene.Command(c); }
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    static Transform Player => GameObject.Find("_Major_Tom").transform;
    static Transform Planets => GameObject.Find("_Planet Holder").transform;
    static AudioSource Sounds => GameObject.Find("_Game").GetComponent<AudioSource>();

    /// <summary>
    /// A screen counts as shown when its first tween's transform sits at (640, 360, 0). A screen
    /// still tweening is away from that point, so a mid-change check returns an empty array, which
    /// the screen-change test relies on.
    /// </summary>
    static string[] ScreensShown() => Object.FindObjectOfType<InterfaceManager>().tweenGroups
        .Where(g => g.tweens[0].transform.position == new Vector3(640, 360, 0)).Select(g => g.name).ToArray();

    static string Output(Action action) {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // The console is restored in `finally`, so a throwing action cannot leave later tests
        // writing into a discarded writer.
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    static void StartAndLand(int seed = 1) {
        MajorTomScene.Build(seed);
        // One second is enough for the player to drop onto the first planet. Being parented to
        // that planet is how the tests tell that the player has landed; in the air the parent is
        // null.
        Do("click InterfaceManager.SelectGame", "wait 1");
        Assert.Equal(Planets.GetChild(0), Player.parent);
    }

    // Waits until the player's up direction would carry it onto the next planet.
    static Transform AimAtNextPlanet() {
        // The next planet is taken as the next sibling under the holder, so planets are assumed to
        // be kept in jump order.
        Transform next = Planets.GetChild(Player.parent.GetSiblingIndex() + 1);
        // The loop is capped at 600 steps, so a run that never lines up ends instead of hanging.
        // The later landing assertion then fails.
        for (int i = 0; i < 600 && !WouldLand(next); i++) Engine.Step();
        return next;
    }

    static void JumpToNextPlanet() {
        AimAtNextPlanet();
        // A short press followed by a release makes a jump rather than a held squat. The 0.1
        // second wait lets the player leave the planet before `WaitForLanding` starts watching for
        // a new parent.
        Do("press", "wait 0.05", "release", "wait 0.1");
        WaitForLanding();
    }

    static void WaitForLanding() {
        for (int i = 0; i < 240 && Player.parent == null; i++) Engine.Step();
    }

    static void FallOff() {
        while (Player.TransformDirection(Vector3.up).x > -0.7f) Engine.Step();
        Do("press", "wait 0.05", "release", "wait 3");
    }

    static bool WouldLand(Transform planet) {
        // Takes 12.4 as the launch speed along the player's up direction. The path start + v·t +
        // g·t²/2 is sampled every 0.02 s for 3 s. For example, at t = 1 the point is start + v +
        // gravity/2. It counts as a landing when some sample lies within 0.8 of the planet's x
        // scale from its centre.
        Vector2 start = Player.position, velocity = Player.TransformDirection(Vector3.up) * 12.4f;
        for (float t = 0; t < 3; t += 0.02f)
            if (Vector2.Distance(start + velocity * t + Physics2D.gravity * (t * t / 2), planet.position) < planet.localScale.x * 0.8f) return true;
        return false;
    }

    // Lands, jumps, and meets a fireball in the air.
    static void DieOnAFireBall() {
        // Waits to land, jumps, and is airborne after 0.3 s. The fireball is then spawned right on
        // the player. Half a second lets the hit register, and destroying the fireball keeps it
        // from hitting a later run.
        Do("wait 1", "press", "release", "wait 0.3");
        Object fireBall = Object.Instantiate(Game.instance.visuals.FireBall, Player.position, Quaternion.identity);
        Do("wait 0.5");
        Object.Destroy(fireBall);
    }

    [Fact]
    public void SelectGameStartsARunWithTwoPlanetsAtomsAndZeroCounters() {
        MajorTomScene.Build(1);
        MajorTomScene.Command("click InterfaceManager.SelectGame");
        // Checked before any wait: starting a run builds two planets at once, while the screen
        // change still needs the 0.5 s wait below.
        Assert.Equal(2, Planets.childCount);
        Assert.True(GameObject.Find("_Atom Holder").transform.childCount >= 10);
        Assert.Equal(new Vector3(0, 3.5f, -0.001f), Player.position);
        Assert.Equal(("0000M", "0"), (Text("MetersText"), Text("AtomsText")));
        Do("wait 0.5");
        Assert.Equal(new[] { "Game" }, ScreensShown());
        Assert.Equal(0f, GameObject.Find("Menu_Background").GetComponent<Image>().color.a);
    }

    [Fact]
    public void ThePlayerLandsSquatsToStopThePlanetAndJumpsOntoTheNextOne() {
        StartAndLand();
        // Each landing adds a planet, so the count goes from 2 to 3 here and reaches 4 after the
        // next landing.
        Assert.Equal(3, Planets.childCount);
        Transform next = AimAtNextPlanet();
        Do("press", "wait 0.1");
        Vector3 held = Player.position;
        Do("wait 0.5");
        // While the button is held the player squats and the planet stops turning, so the position
        // does not change.
        Assert.Equal(held, Player.position);
        Assert.True(Player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Squat"));
        Do("release", "wait 0.1");
        Assert.Null(Player.parent);
        WaitForLanding();
        Assert.Equal(next, Player.parent);
        Assert.Equal(4, Planets.childCount);
        // The first four characters of the meters text are the distance, which should match the
        // player's rounded x within one.
        Assert.InRange(int.Parse(Text("MetersText")[..4]), Mathf.RoundToInt(Player.position.x) - 1, Mathf.RoundToInt(Player.position.x) + 1);
        Do("wait 1");
        Assert.InRange(Camera.main.transform.position.x, Planets.GetChild(1).position.x, Planets.GetChild(2).position.x);
    }

    [Fact]
    public void AtomsNearThePlayerAreCountedOnceTimesTheMultiplierWithASound() {
        StartAndLand();
        JumpToNextPlanet();
        Assert.True(int.Parse(Text("AtomsText")) >= 3);
        Assert.Contains(Sounds.oneShots, c => c.name.StartsWith("Atom_"));

        PlayerPrefs.SetInt("_AtomMultiplier", 1);
        // Going back to the menu and starting again zeroes the atom counter, and the new run uses
        // the saved multiplier level.
        Do("click InterfaceManager.SelectMenu", "wait 0.5", "click InterfaceManager.SelectGame");
        Atom atom = new Atom(3, new Vector2(50, 50), 0.3f, Game.instance.visuals.atoms[0], AtomType.Normal);
        Game.instance.ProcessAtom(atom);
        Game.instance.ProcessAtom(atom);
        // The atom is worth 3. With multiplier level 1 it counts 3 × 2 = 6 the first time, and the
        // second call on the same atom adds nothing.
        Assert.Equal("6", Text("AtomsText"));
    }

    [Fact]
    public void FallingOffTheScreenEndsTheRunBanksTheAtomsAndShowsTheAd() {
        StartAndLand();
        JumpToNextPlanet();
        int atoms = int.Parse(Text("AtomsText"));
        string output = Output(FallOff);

        Assert.Contains("Chartboost: interstitial shown for location None", output);
        Assert.Equal(new[] { "Death" }, ScreensShown());
        // The bank started at 0, so after the death it holds exactly this run's atoms.
        Assert.Equal((atoms.ToString(), "Banco monedas: " + atoms), (Text("Final_Atoms_Text"), Text("Bank_Text")));
        Assert.Equal(PlayerPrefs.GetInt("_BestMeters") + "M", Text("Final_Meters_Text"));
        Assert.Equal((atoms, "Record : " + atoms), (PlayerPrefs.GetInt("_BankBalance"), Text("Best_Atoms_Text")));
        Assert.True(PlayerPrefs.GetInt("_BestMeters") > 5);
        // Ending the run clears every planet; starting a new run rebuilds two of them and resets
        // the counter.
        Assert.Equal(0, Planets.childCount);

        Do("click InterfaceManager.SelectGame");
        Assert.Equal((2, "0"), (Planets.childCount, Text("AtomsText")));
    }

    [Fact]
    public void TouchingAFireBallEndsTheRun() {
        MajorTomScene.Build(1);
        Do("click InterfaceManager.SelectGame");
        DieOnAFireBall();
        Assert.False(Game.instance._IsRunning);
        Assert.Equal(new[] { "Death" }, ScreensShown());
    }

    [Fact]
    public void SelectMenuDuringARunEndsItWithoutBankingOrStats() {
        StartAndLand();
        JumpToNextPlanet();
        Do("click InterfaceManager.SelectMenu", "wait 0.5");
        Assert.Equal(new[] { "Menu" }, ScreensShown());
        Assert.False(Game.instance._IsRunning);
        // Quitting through the menu leaves the bank, the best distance and the final-meters text
        // untouched.
        Assert.Equal((0, 0, ""), (PlayerPrefs.GetInt("_BankBalance"), PlayerPrefs.GetInt("_BestMeters"), Text("Final_Meters_Text")));
    }

    [Fact]
    public void PauseStopsThePlanetAndIgnoresTapsUntilResumed() {
        StartAndLand();
        Do("click Game.PauseGame", "click InterfaceManager.SelectOptions");
        Vector3 paused = Player.position;
        Do("press", "wait 0.05", "release", "wait 0.5");
        Assert.Equal(paused, Player.position);

        // Both the interface and the game have to be resumed. After that, the first tap only
        // squats, so the player stays on the planet, but the planet has turned since the pause.
        Do("click InterfaceManager.ResumeGame", "click Game.ResumeGame", "press", "wait 0.05", "release", "wait 0.05");
        Assert.NotNull(Player.parent);
        Assert.NotEqual(paused, Player.position);
        // The second tap, with no pause in between, does launch the player.
        Do("wait 0.1", "press", "wait 0.05", "release", "wait 0.05");
        Assert.Null(Player.parent);
        Do("wait 0.4");
        Assert.Equal(new[] { "Game" }, ScreensShown());
    }

    [Fact]
    public void UpgradesAreBoughtWhenTheBankHoldsEnoughUpToLevelThree() {
        PlayerPrefs.SetInt("_BankBalance", 12500);
        MajorTomScene.Build(1);
        Do("click InterfaceManager.SelectUpgrades");
        // A new save starts every upgrade at level 0, and the jump upgrade costs 2,000.
        Assert.Equal(("12,500", "2,000", "Level_0", "Jump_Icon_0"), (Text("AtomBankText"), Text("Jump_Price_Text"),
            Game.instance.visuals.upgradeVisuals.items[0].levelIndicator.sprite.name, Game.instance.visuals.upgradeVisuals.items[0].iconImage.sprite.name));

        Do("click InterfaceManager.UpgradeMagnet", "click InterfaceManager.UpgradeMagnet");
        // Two magnet levels cost 7,500 in all: 12,500 − 7,500 = 5,000. The next magnet level costs
        // 10,000.
        Assert.Equal((2, "5,000", "10,000"), (PlayerPrefs.GetInt("_MagnetLevel"), Text("AtomBankText"), Text("Magnet_Price_Text")));
        Do("click InterfaceManager.UpgradeMultiplier");
        // The multiplier upgrade costs more than the 5,000 left, so the click changes neither the
        // level nor the bank.
        Assert.Equal((0, "5,000"), (PlayerPrefs.GetInt("_AtomMultiplier"), Text("AtomBankText")));
        Do("click InterfaceManager.UpgradeJump", "click InterfaceManager.UpgradeMagnet");
        // The jump upgrade costs 2,000, leaving 3,000. The third magnet level at 10,000 is
        // refused.
        Assert.Equal((1, 2, "3,000"), (PlayerPrefs.GetInt("_JumpLevel"), PlayerPrefs.GetInt("_MagnetLevel"), Text("AtomBankText")));

        PlayerPrefs.SetInt("_BankBalance", 50000);
        foreach (string level in new[] { "_JumpLevel", "_MagnetLevel", "_AtomMultiplier" }) PlayerPrefs.SetInt(level, 3);
        MajorTomScene.Build(1);
        // At level 3 every upgrade click is refused and the bank stays at 50,000. Reopening the
        // upgrades screen refreshes the price texts to MAX.
        Do("click InterfaceManager.UpgradeJump", "click InterfaceManager.UpgradeMagnet", "click InterfaceManager.UpgradeMultiplier", "click InterfaceManager.SelectUpgrades");
        Assert.Equal((3, 3, 3, "50,000"), (PlayerPrefs.GetInt("_JumpLevel"), PlayerPrefs.GetInt("_MagnetLevel"), PlayerPrefs.GetInt("_AtomMultiplier"), Text("AtomBankText")));
        Assert.Equal(("MAX", "MAX", "MAX"), (Text("Jump_Price_Text"), Text("Magnet_Price_Text"), Text("Multiplier_Price_Text")));
    }

    [Fact]
    public void ToggleMusicAndToggleSoundPauseAndMute() {
        MajorTomScene.Build(1);
        AudioSource music = Camera.main.audio;
        Do("click InterfaceManager.ToggleMusic", "click InterfaceManager.ToggleSound");
        Assert.Equal((false, 0f, 0f), (music.isPlaying, music.volume, Sounds.volume));
        Do("click InterfaceManager.ToggleMusic", "click InterfaceManager.ToggleSound");
        // A second toggle restores play, full music volume and a sound volume of 0.2.
        Assert.Equal((true, 1f, 0.2f), (music.isPlaying, music.volume, Sounds.volume));
    }

    [Fact]
    public void EachScreenChangeTweensTheOldScreenOffAndTheNewOneOn() {
        MajorTomScene.Build(1);
        Assert.Equal(new[] { "Menu" }, ScreensShown());
        foreach ((string button, string screen) in new[] { ("SelectUpgrades", "Upgrades"), ("SelectOptions", "Options"),
            ("ViewGoals", "Goals"), ("SelectMenu", "Menu"), ("SelectGame", "Game") }) {
            // At 0.2 s neither the old screen nor the new one is centred. By 0.5 s the new one is.
            Do("click InterfaceManager." + button, "wait 0.2");
            Assert.Empty(ScreensShown());
            Do("wait 0.3");
            Assert.Equal(new[] { screen }, ScreensShown());
        }
    }

    [Fact]
    public void AShownGoalReachedPaysItsRewardAndIsReplacedAndKept() {
        // Saves three active goals before the build, so the goal screen loads them in this order.
        PlayerPrefs.SetString("_ActiveAchievements", SaveUtils.ObjectToStr(new List<Achievement> {
            AchievementData.DeathAchievments[0], AchievementData.GameAchievments[2], AchievementData.AtomsAchievments[4] }));
        MajorTomScene.Build(1);
        Assert.Equal(("Die 3 times.", "Play 50 games."), (Text("Goal_Description_1"), Text("Goal_Description_2")));
        for (int i = 0; i < 3; i++) {
            Do("click InterfaceManager.SelectGame");
            DieOnAFireBall();
        }
        Assert.Equal("Die 3 times. ( 100 )", Text("_Achievement_Data_Text"));
        // The death goal's reward of 100 goes into the bank, which started at 0.
        Assert.Equal(100, PlayerPrefs.GetInt("_BankBalance"));
        string[] goals = { Text("Goal_Description_1"), Text("Goal_Description_2"), Text("Goal_Description_3") };
        Assert.NotEqual("Die 3 times.", goals[0]);

        MajorTomScene.Build(2);
        // Rebuilding with another seed reloads the same goals from the save, and a fresh manager
        // reads the completed goal back.
        Assert.Equal(goals, new[] { Text("Goal_Description_1"), Text("Goal_Description_2"), Text("Goal_Description_3") });
        AchievementsManager saved = new AchievementsManager();
        saved.LoadAchievements();
        Assert.Equal(new[] { "Die 3 times." }, saved.GetCompletedAchievements().Select(a => a.Message));
    }

    [Fact]
    public void ADeathReportsTheDistanceToTheLeaderboard() {
        StartAndLand();
        JumpToNextPlanet();
        string output = Output(() => { FallOff(); Do("click InterfaceManager.ShowGamecenter"); });
        // The score reported is the best distance, followed by a success line.
        Assert.Contains("Reporting score " + PlayerPrefs.GetInt("_BestMeters") + " on leaderboard " + Game.LEADERBOARD_ID + "\nReported score successfully", output);
        Assert.Contains("Leaderboard " + Game.LEADERBOARD_ID + ": ", output);
    }

    [Fact]
    public void AGoalUnlocksOnceWhenItsCountIsReachedAndStaysUnlockedThroughSaving() {
        AchievementsManager manager = new AchievementsManager();
        manager.LoadAchievements();
        List<string> unlocked = new List<string>();
        manager.AchievementUnlocked += (sender, e) => unlocked.Add(e.Data.Message);
        // The third argument adds several events at once: 2 here, then 1 more, reaches 3 and
        // unlocks the first goal.
        manager.RegisterEvent(AchievementType.DeathCount, new Achievement[0], 2);
        Assert.Empty(unlocked);
        manager.RegisterEvent(AchievementType.DeathCount, new Achievement[0]);
        Assert.Equal(new[] { "Die 3 times." }, unlocked);
        // Three more events (6 in all) pass no new goal, and the first does not fire again.
        for (int i = 0; i < 3; i++) manager.RegisterEvent(AchievementType.DeathCount, new Achievement[0]);
        Assert.Single(unlocked);
        // Adding 8 brings the count to 14, which passes 10 and unlocks the second goal.
        manager.RegisterEvent(AchievementType.DeathCount, new Achievement[0], 8);
        Assert.Equal(new[] { "Die 3 times.", "Die 10 times." }, unlocked);

        manager.SaveAchievements();
        AchievementsManager loaded = new AchievementsManager();
        loaded.LoadAchievements();
        Assert.Equal(new[] { "Die 3 times.", "Die 10 times." }, loaded.GetCompletedAchievements().Select(a => a.Message));
    }

    [Fact]
    public void AStoppedTimerCallsBackNoMore() {
        MajorTomScene.Build(1);
        int calls = 0;
        // A repeating one-second timer. In 2.5 s it fires at 1 s and 2 s, and after `Stop` the
        // next 2 s add no calls.
        Timer timer = new Timer(1, true, () => calls++);
        Game.instance.StartCoroutine(timer.Start());
        Do("wait 2.5");
        timer.Stop();
        Do("wait 2");
        Assert.Equal(2, calls);
    }
}
