using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's start: does Unity's part on the stand-in engine, running the player loop and turning
/// typed lines into a finger on the screen and button clicks, then prints the screen.
/// </summary>
public static class Host {

    public static void Main(string[] args) {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Start(args.Length > 0 ? int.Parse(args[0]) : 2);
        Print();
        for (string line; (line = Console.ReadLine()) != null;) {
            Console.WriteLine("> " + line);
            if (!Run(line)) {
                Console.WriteLine("  unknown: " + line);
            }
            Print();
        }
    }

    static int scenesBuilt;

    // A new scene shows from the frame after its load.
    public static void Start(int buildIndex) {
        SceneManager.sceneBuilder = index => {
            scenesBuilt++;
            Scenes.Build(index);
        };
        SceneManager.LoadScene(buildIndex);
        Engine.Frame(0);
        Engine.Frame(Engine.fixedDeltaTime);
    }

    /// <summary>
    /// touch X, drag X (a share of the screen's width), release, wait S, click NAME [N]. All but
    /// wait take one frame, a click in its Update as Unity's buttons do. False for a command or
    /// name it doesn't know.
    /// </summary>
    public static bool Run(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length is 2 or 3 && words[0] == "click") {
            bool found = false;
            int built = scenesBuilt;
            object[] args = words.Skip(2).Select(w => int.TryParse(w, out int n) ? n : (object)w).ToArray();
            Engine.Frame(Engine.fixedDeltaTime, () => found = Click(words[1], args));
            if (scenesBuilt > built) {
                Engine.Frame(Engine.fixedDeltaTime);
            }
            return found;
        }
        if (words.Length == 1 && words[0] == "release") {
            if (Input.touchCount > 0) {
                Input.Finger(Input.GetTouch(0).position, TouchPhase.Ended);
            }
        }
        else if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float number)) {
            return false;
        }
        else if (words[0] == "touch" || words[0] == "drag") {
            Input.Finger(new Vector2(number * Screen.width, Screen.height / 2f), words[0] == "touch" ? TouchPhase.Began : TouchPhase.Moved);
        }
        else if (words[0] == "wait") {
            for (int frames = Mathf.RoundToInt(number / Engine.fixedDeltaTime); frames > 1; frames--) {
                Engine.Frame(Engine.fixedDeltaTime);
            }
        }
        else {
            return false;
        }
        Engine.Frame(Engine.fixedDeltaTime);
        return true;
    }

    // As Unity's Button does: the public method on the first active script of the scene that has
    // it; else a static one of the game's, such as saveSystem.DeleteInformation.
    static bool Click(string name, object[] args) {
        Type[] types = args.Select(a => a.GetType()).ToArray();
        foreach (MonoBehaviour script in Engine.Objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(s => s.enabled)) {
            MethodInfo method = script.GetType().GetMethod(name, types);
            if (method != null) {
                method.Invoke(script, args);
                return true;
            }
        }
        MethodInfo shared = typeof(saveSystem).Assembly.GetTypes().Select(t => t.GetMethod(name, BindingFlags.Public | BindingFlags.Static, types)).FirstOrDefault(m => m != null);
        shared?.Invoke(null, args);
        return shared != null;
    }

    // Each active Text by its object's name, the bars, and the player's speed, position and trails.
    public static void Print() {
        foreach (GameObject shown in Engine.Objects.ToList()) {
            Text text = shown.GetComponent<Text>();
            if (text != null) {
                Console.WriteLine($"  {shown.name}: {text.text}" + (text.color.a < 1 ? $" (alpha {text.color.a:0.0})" : ""));
            }
            if (shown.GetComponent<Slider>() != null) {
                Console.WriteLine($"  {shown.name}: slider {shown.GetComponent<Slider>().value:0.00}");
            }
            if (shown.GetComponent<Image>() != null) {
                Console.WriteLine($"  {shown.name}: image {shown.GetComponent<Image>().fillAmount:0.00}");
            }
        }
        GameObject player = GameObject.Find("Player");
        if (player != null) {
            IEnumerable<string> trails = Engine.Objects.Where(o => o.GetComponent<TrailRenderer>()?.emitting == true).Select(o => o.name);
            Console.WriteLine($"  Player: speed {player.GetComponent<bikeForwardV2>().speed:0.0} at {player.transform.position}, time x{Time.timeScale}"
                + (windTrails.canPlay ? ", wind trails on" : "") + (trails.Any() ? ", trails shown: " + string.Join(" ", trails) : ""));
        }
    }
}
