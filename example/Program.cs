// The host: builds in code what the engine's editor would load, runs the frames, clicks the
// buttons typed on standard input and prints what is on screen.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds both scenes in code for Engine.Scenes, so each LoadScene rebuilds one from scratch, and
/// lets the host and the tests press buttons and read the screen as text.
/// </summary>
public static class Game
{
    public static void Main()
    {
        Register();
        var typed = new ConcurrentQueue<string>();
        // ReadLine blocks, so a background thread queues trimmed lines and the loop below drains
        // them between frames; being a background thread, it does not keep the process alive after
        // the loop ends.
        new Thread(() => { for (string line; (line = Console.ReadLine()) != null;) typed.Enqueue(line.Trim()); }) { IsBackground = true }.Start();
        SceneManager.LoadScene("MainMenu");
        // Each pass sleeps 16 ms, 1000 / 60 in integer division, close to the engine's fixed 1/60
        // s frame.
        for (string shown = null; !Engine.Quit; Thread.Sleep(1000 / 60))
        {
            while (typed.TryDequeue(out var button)) if (!Click(button)) Console.WriteLine($"No button {button} on screen");
            Engine.Frame();
            if (Screen() != shown) Console.WriteLine(shown = Screen());
        }
    }

    public static void Register() => (Engine.Scenes["MainMenu"], Engine.Scenes["GameScene"]) = (MainMenu, GameScene);

    /// <summary>
    /// Tries three kinds of button in order and returns false if none fits: Play or Quit through
    /// the parent's ButtonResponces, Menu through the parent's Signboard, and a slot such as BB_2
    /// through its own ButtonScript.
    /// </summary>
    public static bool Click(string button)
    {
        var parent = GameObject.Find(button)?.transform.parent;
        if (parent?.GetComponent<ButtonResponces>() is { } menu) (button == "Play" ? (Action)menu.animationPlay : menu.animationQuit)();
        else if (parent?.GetComponent<Signboard>() is { } sign && button == "Menu") sign.GoToMenu();
        else if (GameObject.Find(button)?.GetComponent<ButtonScript>() is { } slot) slot.OnClick();
        else return false;
        return true;
    }

    /// <summary>
    /// With no centre object the text is the scene plus the Win sprite's name, or "MainMenu " with
    /// a trailing space when no Win is in the scene.
    /// </summary>
    public static string Screen()
    {
        var spawner = GameObject.Find("Object Manager")?.GetComponent<ObjectSpawner>();
        if (spawner?.currentObject == null) return Engine.Scene + " " + GameObject.Find("Win")?.GetComponent<SpriteRenderer>().sprite.name;
        var turn = spawner.redTurn ? 0 : 1;
        // The value is truncated, then divided by 100 in integer maths, so 999 shows 9/10 and 1000
        // shows 10/10.
        var screen = $"{Engine.Scene}: centre {spawner.currentObject.name}, hearts R {spawner.Health[0]} B {spawner.Health[1]}, {"RB"[turn]} to play, bar {(int)spawner.Bars[turn].value / 100}/10";
        // A holder with more than its Frame child shows its last-parented child under the button
        // name, so the choice in RO_1 appears as RB_1.
        foreach (var holder in "RB".SelectMany(color => "123".Select(slot => GameObject.Find($"{color}O_{slot}").transform)))
            if (holder.childCount > 1) screen += $", {holder.name[0]}B_{holder.name[3]} {holder.GetChild(holder.childCount - 1).name}";
        return screen;
    }

    static void MainMenu()
    {
        var buttons = new GameObject("Buttons");
        Set(buttons.AddComponent<ButtonResponces>(), "PlayButton", Make("Play", buttons), "QuitButton", Make("Quit", buttons));
        Background();
    }

    static void GameScene()
    {
        var (rock, paper, scissors, empty) = (Asset("Rock"), Asset("Paper"), Asset("Scissors"), Asset("Empty"));
        // Each winner lists the objects it beats in _worseObjects.
        Beats(rock, scissors, empty);
        Beats(paper, rock);
        Beats(scissors, paper);
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();
        var canvas = new GameObject("Canvas");
        var fullHeart = Art("FullHeart");
        // Buttons is a non-public nested type of ObjectSpawner, so the type and its two-element
        // array, one per player, are reached through reflection.
        var buttonsType = typeof(ObjectSpawner).GetNestedType("Buttons", BindingFlags.NonPublic);
        var holders = Array.CreateInstance(buttonsType, 2);
        for (int player = 0; player < 2; player++)
        {
            var color = "RB"[player];
            Make(color + "_Slider", canvas).AddComponent<Slider>().value = 1000;
            var slots = new GameObject[3];
            for (int slot = 1; slot <= 3; slot++)
            {
                Make($"{color}B_{slot}", canvas).AddComponent<ButtonScript>();
                // Holders stand apart from the canvas buttons: red at x −4 and blue at 4, slot 1
                // at y 2 down to slot 3 at −2, each with a Frame as its first child.
                Make("Frame", slots[slot - 1] = Make($"{color}O_{slot}", null, new Vector3(8 * player - 4, 4 - 2 * slot)));
            }
            holders.SetValue(Set(Activator.CreateInstance(buttonsType), "ButtonsList", slots), player);
            for (int heart = 1; heart <= 2; heart++) Make($"{color}H_{heart}").AddComponent<SpriteRenderer>().sprite = fullHeart;
        }
        var sceneObject = new GameObject("Scene Object") { tag = "Object" };
        var particles = new GameObject("Particles");
        sceneObject.AddComponent<AudioSource>();
        Set(sceneObject.AddComponent<SceneObject>(), "objectRenderer", sceneObject.AddComponent<SpriteRenderer>(), "_PlaceParticles", particles.AddComponent<ParticleSystem>());
        var sign = Make("Signboard", null, new Vector3(0, 8));
        Set(sign.AddComponent<Signboard>(), "_animationTime", 1f);
        Make("Win", sign).AddComponent<SpriteRenderer>().sprite = Art("BlueWins");
        Make("Menu", sign);
        // These are hidden as templates: Find no longer sees them, but the spawner's and the scene
        // object's fields still reach them.
        Array.ForEach(new[] { sceneObject, particles, sign }, Engine.Prefab);
        var manager = new GameObject("Object Manager");
        manager.AddComponent<AudioSource>();
        Set(manager.AddComponent<ObjectSpawner>(), "AllObjects", new[] { rock, paper, scissors }, "ScenePrefabObject", sceneObject, "fullHealth", fullHeart,
            "emptyHealth", Art("EmptyHeart"), "GameOver", sign, "RedWins", Art("RedWins"), "empty", empty, "ButtonsListLists", holders);
        Background();
    }

    static void Background()
    {
        var background = new GameObject("Background");
        Set(background.AddComponent<ScrollingBG>(), "_img", background.AddComponent<RawImage>(), "_x", 0.1f, "_y", 0.05f);
    }

    static Sprite Art(string name) => new Sprite { name = name };
    static Object Asset(string name) => Set(new Object { name = name }, "_objectImage", Art(name));
    static void Beats(Object winner, params ScriptableObject[] losers) => Set(winner, "_worseObjects", losers);

    /// <summary>
    /// Position is set before the parent, and the parent setter keeps world positions, so the given
    /// position is always in world coordinates.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, Vector3 position = default)
    {
        var made = new GameObject(name);
        made.transform.position = position;
        made.transform.parent = parent?.transform;
        return made;
    }

    /// <summary>
    /// Writes alternating field names and values by reflection, private fields included, and
    /// returns the target so calls can nest; GetField searches only the runtime type, so a base
    /// class's private field is not found, and a name that is not found makes the call throw.
    /// </summary>
    static T Set<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
            target.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, namesAndValues[i + 1]);
        return target;
    }
}
