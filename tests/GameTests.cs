/*
 * Plays the game end to end by sending text commands to Program.Command, then checks scene
 * objects, saved prefs and static engine state for levels, timers, pausing, parking, damage, scene
 * loads and ads. Tests move time forward with run commands. They read private fields by reflection
 * where the game keeps its state hidden. xUnit builds a new instance of the class for every test,
 * so the constructor's reset runs before each one, and the tests share static state only one after
 * another.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game as the example does: its scenes, its commands, the stand-in's frames.
public class GameTests
{
    public GameTests()
    {
        // Clears saved values such as LevelsUnlocked, Score and Removeads so that one test's wins
        // or settings don't carry into the next.
        PlayerPrefs.DeleteAll();
        Scenes.Register();
    }

    static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            // The command text is the failure message, so a command that returns false names
            // itself in the test output.
            Assert.True(Program.Command(command), command);
        }
    }

    /// <summary>
    /// Reads an instance field of any visibility by name. A name that doesn't exist makes GetField
    /// return null and the GetValue call throw, and a wrong T fails the cast.
    /// </summary>
    static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// The tests use panel 0 as the pause menu, 1 as the win panel, 2 as the lose panel, 3 as the
    /// in-play panel and 4 as the video offer.
    /// </summary>
    static bool Shown(int panel) => Scenes.panels[panel].activeSelf;

    static Vector3 DoorOf(int bus) => Scenes.doors[bus].transform.position;

    static Vector3 PassengerPosition => GameObject.Find("Passenger").transform.position;

    [Fact]
    public void LevelStartPlacesTheChosenBusOnTheLevelsSpawn()
    {
        // Level 3 uses index 2 both for its layout and for its spawn point and rotation, so level
        // N maps to index N - 1. Level 5 showing layouts[4] later confirms the same rule.
        Do("level 3", "bus 1", "mode 3", "sound 1", "play");
        Assert.Equal(new[] { false, true, false }, Scenes.buses.Select(bus => bus.activeSelf));
        Assert.True(Field<GameObject>(Scenes.manager, "m2").activeSelf);
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 10).Where(i => Scenes.layouts[i].activeSelf));
        Assert.Equal(Scenes.points[2].position, Scenes.buses[1].transform.position);
        Assert.Equal(Quaternion.Euler(Field<Vector3[]>(Scenes.manager, "rotation")[2]), Scenes.buses[1].transform.rotation);
        Assert.Same(Field<Material[]>(Scenes.manager, "mat")[1], Field<MeshRenderer>(Scenes.manager, "carrender").material);
        Assert.True(Scenes.timer.transform.parent.gameObject.activeSelf);
        Assert.Equal(1, Scenes.manager.GetComponent<AudioSource>().volume);

        // Mode 1 hides the timer's parent, and sound 0 sets the manager's volume to 0.
        Do("mode 1", "sound 0", "play");
        Assert.False(Scenes.timer.transform.parent.gameObject.activeSelf);
        Assert.Equal(0, Scenes.manager.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void LevelRulesSetTimeLimitsByBusAndSpawnAboveTwentyOnTheRandomLayout()
    {
        // On level 12 in mode 3, the time limit depends only on the bus: 47, 40 and 48 seconds for
        // buses 0, 1 and 2.
        Do("level 12", "mode 3");
        foreach ((int bus, string limit) in new[] { (0, "0:47"), (1, "0:40"), (2, "0:48") })
        {
            Do("bus " + bus, "play");
            Assert.Equal(limit, Scenes.timer.text);
        }

        // Layout 6's own spawn can't tell its point from another's, so play until another comes up.
        int layout;
        do
        {
            Do("level 25", "play");
            layout = Array.FindIndex(Scenes.layouts, l => l.activeSelf);
        } while (layout == 5);
        Assert.Equal(Scenes.points[layout].position, Scenes.buses[2].transform.position);

        // Bus 5 has no bus object, so after play there is no active bus.
        Do("bus 5", "play");
        Assert.Null(Program.ActiveBus());
    }

    [Fact]
    public void TimedModeCountsDownThenOffersAVideoThenLoses()
    {
        // After 30 seconds the timer shows 1:10, which puts level 1's limit for bus 0 at 100
        // seconds.
        Do("level 1", "bus 0", "mode 3", "play", "run 30");
        Assert.Equal("1:10", Scenes.timer.text);
        // 30 + 70.2 passes the 100-second limit. The game then shows the video offer and nearly
        // stops the time scale instead of losing at once.
        Do("run 70.2");
        Assert.True(Shown(4));
        Assert.True(Time.timeScale < 0.001f);
        // The loss lands between 7.5 and 8.2 seconds after the offer appears, and it also hides
        // the offer.
        Do("run 7.5");
        Assert.False(Shown(2));
        Do("run 0.7");
        Assert.True(Shown(2));
        Assert.False(Shown(4));
    }

    [Fact]
    public void WatchingTheVideoGivesFifteenSecondsAndQuittingLoses()
    {
        // Watching the video closes the offer, restores the time scale to 1 and sets 15 seconds.
        // One second later the timer reads 0:14.
        Do("level 1", "bus 0", "mode 3", "play", "run 100.2", "click watchbtn");
        Assert.False(Shown(4));
        Assert.Equal(1, Time.timeScale);
        Do("run 1");
        Assert.Equal("0:14", Scenes.timer.text);

        Do("play", "run 100.2", "click quitwatch");
        Assert.True(Shown(2));
        Assert.False(Shown(4));

        // With ads removed the video service never started, so the video is not ready.
        PlayerPrefs.SetInt("Removeads", 1);
        // Marks the ad service as not started, as it is when ads are removed, so the watch button
        // falls straight through to the loss.
        Advertisement.isInitialized = false;
        Do("play", "run 100.2", "click watchbtn");
        Assert.True(Shown(2));
    }

    [Fact]
    public void EscapeAndThePauseButtonsPauseAndResume()
    {
        Do("level 1", "bus 0", "play");
        // Both the Escape key and the on-screen buttons must toggle the same panels and the same
        // time scale.
        foreach ((string pause, string resume) in new[] { ("escape", "escape"), ("click Pause", "click Resume") })
        {
            Do(pause);
            Assert.True(Shown(0));
            Assert.False(Shown(3));
            Assert.True(Time.timeScale < 0.001f);
            Do(resume);
            Assert.False(Shown(0));
            Assert.True(Shown(3));
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void AfterParkingThePassengerWalksToTheActiveBusAndStaysOnEvenLevels()
    {
        // The first second of play records how far the passenger is from bus 2's door before
        // parking.
        Do("level 2", "bus 2", "play", "run 1");
        float start = Vector3.Distance(PassengerPosition, DoorOf(2));
        Do("park", "run 1");
        Assert.True(Scenes.fade.activeSelf);
        // The passenger must have closed more than one unit of that distance within a second of
        // parking, with the fade shown and the walk clip playing.
        Assert.True(Vector3.Distance(PassengerPosition, DoorOf(2)) < start - 1);
        Assert.Equal("maleWalk", GameObject.Find("Passenger").GetComponent<Animation>().clip);
        // By the third second the passenger is within half a unit of the door and idle. On an even
        // level the passenger stays in the scene instead of being removed.
        Do("run 2");
        Assert.True(Vector3.Distance(PassengerPosition, DoorOf(2)) < 0.5f);
        Assert.Equal("maleIdle", GameObject.Find("Passenger").GetComponent<Animation>().clip);
    }

    [Fact]
    public void WinningTheHighestLevelUnlocksTheNextAndEscapeThenDoesNothing()
    {
        // On level 1 the passenger is gone 2.2 seconds after parking, but the win panel only shows
        // by 2.8 seconds.
        Do("menu", "level 1", "bus 0", "play", "park", "run 2.2");
        Assert.Null(GameObject.Find("Passenger"));
        Assert.False(Shown(1));
        Do("run 0.6");
        Assert.True(Shown(1));
        Assert.False(Scenes.fade.activeSelf);
        // Beating the highest unlocked level raises the count from 1 to 2 and adds 500 to Score.
        Assert.Equal(2, PlayerPrefs.GetInt("LevelsUnlocked"));
        Assert.Equal(500, PlayerPrefs.GetInt("Score"));
        // Escape opens no pause menu once the game is won.
        Do("escape");
        Assert.False(Shown(0));
    }

    [Fact]
    public void WinningALowerLevelOrLevelTwentyOneAddsNothing()
    {
        // With 21 unlocked, level 2 is below the highest unlocked level and 21 is the last level.
        // Neither win changes the count or adds score.
        PlayerPrefs.SetInt("LevelsUnlocked", 21);
        foreach (string level in new[] { "level 2", "level 21" })
        {
            Do(level, "bus 0", "play", "park", "run 4");
            Assert.True(Shown(1));
            Assert.Equal(21, PlayerPrefs.GetInt("LevelsUnlocked"));
            Assert.Equal(0, PlayerPrefs.GetInt("Score"));
        }
    }

    [Fact]
    public void DamageRaisesSmokeAndAtZeroTheBusBreaksApartAndLoses()
    {
        Do("level 1", "bus 0", "play", "hit 40");
        GameObject bus = Scenes.buses[0];
        // A 40-point hit leaves the bar at 0.8, so every 40 points take 0.2 of the bar.
        Assert.Equal(0.8f, Scenes.healthBar.localScale.x, 3);
        Assert.Equal(4f, bus.GetComponentsInChildren<ParticleSystem>()[0].emissionRate, 3);

        Do("hit 200");
        HealthManager health = bus.GetComponent<HealthManager>();
        Assert.Equal(0f, Scenes.healthBar.localScale.x);
        // Breaking apart hides each of the twelve parts, fields a through l, and makes the bus
        // kinematic. It also pushes the body and every tire with a nonzero velocity and mutes all
        // sources under All Audio Sources.
        Assert.All("abcdefghijkl", part => Assert.False(Field<GameObject>(health, part.ToString()).activeSelf));
        Assert.True(bus.GetComponent<Rigidbody>().isKinematic);
        Rigidbody body = Field<GameObject>(health, "_carBody").GetComponent<Rigidbody>();
        Assert.True(Vector3.Distance(body.velocity, Vector3.zero) > 0);
        Assert.All(Field<GameObject[]>(health, "_tires"), tire => Assert.True(Vector3.Distance(tire.GetComponent<Rigidbody>().velocity, Vector3.zero) > 0));
        Assert.All(GameObject.Find("All Audio Sources").GetComponentsInChildren<AudioSource>(), source => Assert.True(source.mute));

        // A further hit after the break adds no rigidbody under the car body.
        Do("hit 50");
        Assert.Single(Field<GameObject>(health, "_carBody").GetComponentsInChildren<Rigidbody>());
        // The loss comes between 1.9 and 2.1 seconds after the break.
        Do("run 1.9");
        Assert.False(Shown(2));
        Do("run 0.2");
        Assert.True(Shown(2));
        Do("escape");
        Assert.False(Shown(0));
    }

    [Fact]
    public void TheCameraShakesAfterTheBreakAndComesBackToItsPose()
    {
        // A tenth of a second after the break, the camera under the bus is off its local origin.
        Do("level 1", "bus 0", "play", "hit 200", "run 0.1");
        Transform camera = Scenes.buses[0].GetComponentsInChildren<CameraShake>()[0].transform;
        Assert.True(Vector3.Distance(camera.localPosition, Vector3.zero) > 0);
        // After the shake the camera is back exactly at zero position and identity rotation.
        Do("run 0.5");
        Assert.Equal(Vector3.zero, camera.localPosition);
        Assert.Equal(Quaternion.identity, camera.localRotation);
    }

    [Fact]
    public void RestartMainMenuAndNextLoadTheirScenes()
    {
        // Restart reloads the level with the game-over flag cleared, the lose panel hidden and the
        // bar full.
        Do("level 4", "bus 0", "play", "hit 200", "run 2.1", "click Restart");
        Assert.False(GameManager.gameover);
        Assert.False(Shown(2));
        Assert.Equal(1f, Scenes.healthBar.localScale.x);

        Do("click MainMenu");
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

        // Next loads Gameplay for the level after 4, so the selected level becomes 5.
        Do("play", "click Next");
        Assert.Equal("Gameplay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(5, MainMenuManager.LevelSelected);
        Assert.True(Scenes.layouts[4].activeSelf);
    }

    [Fact]
    public void LevelButtonsAboveTheUnlockedCountShowTheLockedSprite()
    {
        Do("menu");
        // With nothing saved only level 1 is open, and levels 2 to 21 are locked.
        Assert.Equal(Enumerable.Range(2, 20), Program.LockedLevels());
        PlayerPrefs.SetInt("LevelsUnlocked", 5);
        Do("menu");
        Assert.Equal(Enumerable.Range(6, 16), Program.LockedLevels());
    }

    [Fact]
    public void AdsAreAskedOnlyWhileAdsAreNotRemoved()
    {
        // The ad messages are read from the console, so the real writer is kept here and restored
        // even when an assertion fails.
        TextWriter console = Console.Out;
        try
        {
            foreach ((int removeads, bool asked) in new[] { (0, true), (1, false) })
            {
                StringWriter output = new StringWriter();
                Console.SetOut(output);
                PlayerPrefs.SetInt("Removeads", removeads);
                Do("level 1", "bus 0", "play");
                // Ads start at play only while Removeads is 0, and the interstitial then shows on
                // pause.
                Assert.Equal(asked, output.ToString().Contains("AdMob: started"));
                Do("escape");
                Assert.Equal(asked, output.ToString().Contains("interstitial shown"));
            }
        }
        finally
        {
            Console.SetOut(console);
        }
    }
}
