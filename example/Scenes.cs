/*
 * Registers builders for build indices 1 and 2. When one runs, it creates that scene's objects and
 * scripts and keeps the ones Program reads in static fields. Each builder makes an inactive root,
 * adds children and scripts, and fills serialized fields by reflection through Set. It activates
 * the root only after that, because Awake runs only once a script's hierarchy is active, so every
 * field is filled before Awake. Each build overwrites the static fields, so they point at the
 * latest copy of the scene.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code, in place of Unity's scene files: each under an inactive
/// root that is then activated, so that Awake sees its fields set. Keeps what the screen line shows.
/// </summary>
public static class Scenes
{
    public static Levels[] buttons;
    public static Sprite locked;
    public static GameManager manager;
    public static GameObject[] panels, layouts, buses, doors;
    public static Transform[] points;
    public static Text timer;
    public static Transform healthBar;
    public static GameObject parking, fade;

    public static void Register()
    {
        // Each entry pairs a scene name with its builder. Engine.Frame reads the name and calls
        // the builder when a load of that index is pending.
        SceneManager.scenes[1] = ("MainMenu", MainMenu);
        SceneManager.scenes[2] = ("Gameplay", Gameplay);
    }

    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject obj = new GameObject(name);
        // The parent is set before SetActive, so the Awaken check in SetActive sees whether the
        // whole parent chain is active. A null parent makes a root.
        obj.transform.parent = parent?.transform;
        obj.SetActive(active);
        return obj;
    }

    // Sets a field by name, private [SerializeField] ones too, as a scene file would.
    static void Set(object target, string field, object value)
    {
        // GetField gives null when no field has that name, so a misspelt name throws
        // NullReferenceException here.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void MainMenu()
    {
        // The root starts inactive, so scripts added beneath it do not wake before their fields
        // are set.
        GameObject root = Make("MainMenu", null, false);
        Make("MainMenuManager", root).AddComponent<MainMenuManager>();
        locked = new Sprite { name = "Locked" };
        // Twenty-one buttons, numbered 1 to 21, all share the one Locked sprite that Program
        // compares against.
        buttons = Enumerable.Range(1, 21).Select(number =>
        {
            GameObject button = Make("Level " + number, root);
            button.AddComponent<Image>();
            Levels level = button.AddComponent<Levels>();
            level.LevelNumber = number;
            level.Locked = locked;
            return level;
        }).ToArray();
        // Activation runs Awake on the root's own scripts first, then on each child in the order
        // it was made, so MainMenuManager wakes before the buttons.
        root.SetActive(true);
    }

    static void Gameplay()
    {
        GameObject root = Make("Gameplay", null, false);
        GameObject hud = Make("HUD", root);
        // Program.Screen pairs its panel names with this order: pause, win, lose, HUD, watch
        // video.
        panels = new[] { Make("Pause", root, false), Make("Win", root, false), Make("Lose", root, false), hud, Make("Watch Video", root, false) };
        healthBar = Make("Health Bar", hud).transform;
        timer = Make("Timer", Make("Timer Panel", root)).AddComponent<Text>();
        points = Enumerable.Range(0, 10).Select(i => Make("Spawn " + (i + 1), root).transform).ToArray();
        for (int i = 0; i < 10; i++)
        {
            // The spawn points are 20 units apart on x at z 10, so spawn 3 is at (40, 0, 10).
            points[i].position = new Vector3(i * 20, 0, 10);
        }
        // Ten layouts, all inactive; Layout 21 is made separately below.
        layouts = Enumerable.Range(1, 10).Select(i => Make("Layout " + i, root, false)).ToArray();
        GameObject sounds = Make("All Audio Sources", root);
        Make("Engine Sound", sounds).AddComponent<AudioSource>();
        Make("Horn", sounds).AddComponent<AudioSource>();
        parking = Make("Parking Zone", root);
        fade = Make("Fade Image", root, false);
        parking.AddComponent<ParkingManager>().fadeimage = fade;
        buses = new GameObject[3];
        doors = new GameObject[3];

        GameObject managerObject = Make("GameManager", root);
        managerObject.AddComponent<AudioSource>();
        manager = managerObject.AddComponent<GameManager>();
        Set(manager, "points", points);
        // Rotation i is i times 36 degrees about y, so the ten spawn rotations run from 0 to 324.
        Set(manager, "rotation", Enumerable.Range(0, 10).Select(i => new Vector3(0, i * 36, 0)).ToArray());
        Set(manager, "panels", panels);
        Set(manager, "_timer", timer);
        Set(manager, "carrender", Make("Bus Model", root).AddComponent<MeshRenderer>());
        Set(manager, "mat", new[] { new Material { name = "Yellow" }, new Material { name = "Red" }, new Material { name = "Blue" } });
        Set(manager, "Levels", layouts);
        Set(manager, "level21", Make("Layout 21", root, false));

        GameObject passenger = Make("Passenger", root);
        passenger.AddComponent<Animation>();
        Civilian civilian = passenger.AddComponent<Civilian>();
        for (int i = 0; i < 3; i++)
        {
            // Bus makes each bus inactive, so no bus is active unless a script activates one once
            // the root wakes.
            buses[i] = Bus(root, i);
            // The door is a child 2 units along the bus's local x, so it follows the bus.
            doors[i] = Make("Door", buses[i]);
            doors[i].transform.localPosition = new Vector3(2, 0, 0);
            string number = (i + 1).ToString();
            Set(manager, "player" + number, buses[i]);
            Set(manager, "m" + number, Make("Marker " + number, root, false));
            // The fields a, b and c take bus 1, 2 and 3 in turn, on both GameManager and Civilian.
            Set(manager, "abc"[i].ToString(), buses[i]);
            Set(manager, "cam" + number, buses[i].GetComponentsInChildren<CameraShake>()[0].gameObject);
            // The first name has no digit: rcc, rcc1, rcc2, and likewise ToVehicle, ToVehicle1,
            // ToVehicle2.
            Set(manager, i == 0 ? "rcc" : "rcc" + i, buses[i].transform);
            Set(civilian, "abc"[i].ToString(), buses[i]);
            Set(civilian, i == 0 ? "ToVehicle" : "ToVehicle" + i, doors[i].transform);
        }
        root.SetActive(true);

        // The passenger waits some metres from the door of the bus that the level placed.
        GameObject door = doors.FirstOrDefault(d => d.activeInHierarchy);
        // A door is active in the hierarchy only if its bus became active while the root was being
        // activated. Otherwise the passenger keeps its default position at the origin.
        if (door != null)
        {
            // For an unrotated bus at (40, 0, 10), the door is at (42, 0, 10) and the passenger at
            // (45, 0, 10).
            passenger.transform.position = door.transform.position + new Vector3(3, 0, 0);
        }
    }

    static GameObject Bus(GameObject root, int index)
    {
        GameObject bus = Make("Bus " + (index + 1), root, false);
        bus.AddComponent<BoxCollider>();
        bus.AddComponent<Rigidbody>();
        HealthManager health = bus.AddComponent<HealthManager>();
        // All three buses share the one health bar transform under the HUD.
        Set(health, "_healthSprite", healthBar);
        Set(health, "_maxHealth", 100f);
        Set(health, "_healthDemageFactor", 0.5f);
        Set(health, "_mobileBodyExplosionForce", 500f);
        Set(health, "_carBody", Make("Body", bus));
        Set(health, "_tires", Enumerable.Range(1, 4).Select(i => Make("Tire " + i, bus)).ToArray());
        Set(health, "_localParticleSystem", Make("Smoke", bus).AddComponent<ParticleSystem>());
        Set(health, "_oilExplosion", Make("Oil Explosion", bus, false));
        Set(health, "_exaust", Make("Exhaust", bus));
        // Twelve parts, named a to l, are set into fields of the same single-letter names.
        foreach (char part in "abcdefghijkl")
        {
            Set(health, part.ToString(), Make("Part " + part, bus));
        }
        // Gameplay finds this camera through GetComponentsInChildren and passes it as cam1, cam2
        // or cam3.
        CameraShake shake = Make("Camera", bus).AddComponent<CameraShake>();
        Set(shake, "_shakeIntensity", 0.3f);
        Set(shake, "_shakeDecay", 0.05f);
        Set(health, "_localCameraShake", shake);
        return bus;
    }
}
