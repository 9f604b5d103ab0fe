/*
 * Drives the game from text. Main sets the invariant culture and registers the two scene builders,
 * then runs Command for each input line and prints either Screen's summary or the usage string.
 * Command changes static menu state and PlayerPrefs, or loads scenes and advances the frame loop
 * through Engine. It forwards clicks, hits and parking to scripts through SendMessage, and those
 * three commands count only while build index 2 is active. Screen reads back the objects that
 * Scenes keeps in static fields, so it relies on a scene build having filled them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's start: does the engine's part for the scenes that Scenes builds. It reads one typed
/// command a line from standard input and prints what the screen would show after each.
/// </summary>
public static class Program
{
    const string Usage = "usage: level N | bus N | mode N | sound N | menu | play | run S | escape | click NAME | hit M | park";

    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        string line;
        // ReadLine gives null at the end of input, which ends the loop.
        while ((line = Console.ReadLine()) != null)
        {
            // Command gives false for an unknown word, a missing or unparsable argument, or click,
            // hit or park outside play, and the usage line is printed instead.
            Console.WriteLine(Command(line) ? Screen() : Usage);
        }
    }

    // What the menu sets before a level, scene loads, frames, input and physics events.
    public static bool Command(string line)
    {
        // Empty entries are dropped, so a blank line gives no words, and words[0] throws
        // IndexOutOfRangeException, which the catch below turns into usage.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Build index 2 is the Gameplay scene registered by Scenes. The guarded cases below need
        // its objects, so outside it they fall through to default.
        bool playing = SceneManager.GetActiveScene().buildIndex == 2;
        try
        {
            switch (words[0])
            {
                case "level":
                    MainMenuManager.LevelSelected = int.Parse(words[1]);
                    break;
                case "bus":
                    PlayerPrefs.SetInt("playerbus", int.Parse(words[1]));
                    // The bus number goes both into PlayerPrefs and into the static field that
                    // MainMenuManager keeps.
                    MainMenuManager.BusIndex = int.Parse(words[1]);
                    break;
                case "mode":
                    PlayerPrefs.SetInt("Mode", int.Parse(words[1]));
                    break;
                case "sound":
                    PlayerPrefs.SetInt("soundenable", int.Parse(words[1]));
                    break;
                case "menu":
                case "play":
                    SceneManager.LoadScene(words[0] == "menu" ? 1 : 2);
                    // One frame loads the scene, the next starts it.
                    Engine.Run(2 * Engine.FrameTime);
                    break;
                case "run":
                    // Engine.Run turns seconds into frames, so "run 1" is 60 frames of 1/60 s.
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "escape":
                    // The key goes into the pressed set, and this frame moves it to the down set,
                    // so scripts see it for exactly this one frame.
                    Engine.Press(KeyCode.Escape);
                    Engine.Frame();
                    break;
                case "click" when playing:
                    // Two frames, so that a scene the button loads has started.
                    Scenes.manager.gameObject.SendMessage(words[1]);
                    Engine.Run(2 * Engine.FrameTime);
                    break;
                case "hit" when playing:
                    // The damage arrives as one boxed float argument, and scripts on the bus that
                    // have no OnDemageReceiver are skipped.
                    ActiveBus().SendMessage("OnDemageReceiver", float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "park" when playing:
                    // Stands in for the physics event: the parking zone's scripts receive
                    // OnTriggerEnter with the active bus's collider.
                    Scenes.parking.SendMessage("OnTriggerEnter", ActiveBus().GetComponent<Collider>());
                    break;
                default:
                    return false;
            }
            return true;
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            return false;
        }
    }

    /// <summary>
    /// The first of the three buses that is active itself, or null when none is.
    /// </summary>
    public static GameObject ActiveBus() => Scenes.buses.FirstOrDefault(bus => bus.activeSelf);

    /// <summary>
    /// A level counts as locked while its button's Image still shows the shared Locked sprite. The
    /// numbers come out in button order.
    /// </summary>
    public static IEnumerable<int> LockedLevels() =>
        Scenes.buttons.Where(button => button.GetComponent<Image>().sprite == Scenes.locked).Select(button => button.LevelNumber);

    public static string Screen()
    {
        string prefs = $"LevelsUnlocked {PlayerPrefs.GetInt("LevelsUnlocked")}, Score {PlayerPrefs.GetInt("Score")}";
        switch (SceneManager.GetActiveScene().buildIndex)
        {
            case 1:
                return $"menu: locked levels {string.Join(" ", LockedLevels())} | {prefs}";
            case 2:
                GameObject bus = ActiveBus();
                // Buses print one-based, so the second entry of Scenes.buses shows as bus 2.
                string busText = bus == null ? "no bus" : $"bus {Array.IndexOf(Scenes.buses, bus) + 1} at {bus.transform.position}";
                // The names pair by index with Scenes.panels, which Scenes builds in the same
                // order: pause, win, lose, HUD, watch video. "fade" is appended when the fade
                // image is active.
                string shown = string.Join(",", new[] { "pause", "win", "lose", "HUD", "offer" }.Where((name, i) => Scenes.panels[i].activeSelf)
                    .Concat(Scenes.fade.activeSelf ? new[] { "fade" } : new string[0]));
                // The timer shows when its parent panel is active itself, whatever the state of
                // the text object.
                string timer = Scenes.timer.transform.parent.gameObject.activeSelf ? $", timer {Scenes.timer.text}" : "";
                // Takes the first particle system under the bus, which on Scenes' buses is the one
                // on the Smoke child.
                string smoke = bus == null ? "" : $", smoke {bus.GetComponentsInChildren<ParticleSystem>()[0].emissionRate:0.0}";
                GameObject passenger = GameObject.Find("Passenger");
                // Find skips inactive objects and destroyed ones, so such a passenger prints as
                // "gone". A null clip prints as "standing".
                string passengerText = passenger == null ? "gone" : $"at {passenger.transform.position} {passenger.GetComponent<Animation>().clip ?? "standing"}";
                // FindIndex gives -1 when no layout is active, so "layout 0" means none is shown.
                return $"level {MainMenuManager.LevelSelected}, {busText}, layout {Array.FindIndex(Scenes.layouts, l => l.activeSelf) + 1}, shown {shown}{timer}, " +
                    $"health {Scenes.healthBar.localScale.x:0.00}{smoke}, passenger {passengerText}, time scale {Time.timeScale}, " +
                    $"volume {Scenes.manager.GetComponent<AudioSource>().volume} | {prefs}";
            default:
                return "no scene loaded | " + prefs;
        }
    }
}
