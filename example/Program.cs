/*
 * Runs the game headless from a console. Main calls Start once to register the scenes and load the
 * main menu, then hands each line of standard input to Execute. Execute turns a command into the
 * state the stubs read, such as Input.Held, Input.Axes, Input.Touches, a field's text or a
 * SendMessage call, and most commands then run frames so the scripts can react. Key and touch
 * input is cleared after its one frame, while axis values stay until the next axis command. Show
 * prints what is visible in the loaded scene and the state of the player car's wheels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part for the game's scripts: loads the scenes, runs frames and passes on
/// the player's input, read as commands from standard input.
/// </summary>
public static class Program
{
    private const string Help = @"commands:
  click NAME       press a button: calls the scene's UI handler NAME, then runs a frame
  type TEXT        types TEXT into the name field
  key NAME         holds Escape, Fire1 or Mouse0 for one frame
  axis H V         sets the Horizontal and Vertical axes until changed
  touch X Y PHASE  one touch at X Y in PHASE (Began, Moved, Stationary, Ended) for one frame
  enter NAME       the car drives into trigger NAME, then a frame runs
  frames N         runs N frames
  show             prints the scene";

    public static void Main()
    {
        Start();
        string line;
        // The loop ends once the game quits through the player loop or standard input closes; a
        // blank line still reaches Execute and prints the help.
        while (!PlayerLoop.HasQuit && (line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>
    /// Registers the scenes, loads the main menu and runs its first frame.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        Application.LoadLevel("mainMenu");
        Frames(2);
    }

    public static void Execute(string line)
    {
        var words = line.Split(' ');
        // Everything after the first space. For "click OnStart", words[0] has 5 characters, so
        // rest starts at index 6 and is "OnStart"; for "show", Math.Min(4, 5) gives 4 and rest is
        // empty instead of throwing.
        var rest = line.Substring(Math.Min(line.Length, words[0].Length + 1));
        switch (words[0])
        {
            case "click":
                (GameObject.Find("GUIHandler") ?? GameObject.Find("RaceGUIHandler")).SendMessage(rest, null);
                Frames(1);
                break;
            case "type":
                GameObject.Find("NameInput").GetComponent<InputField>().text = rest;
                break;
            case "key":
                // The name is stored as typed, so "key Fire1" is what GetButton("Fire1") sees;
                // clearing it after the frame keeps it held for exactly one frame, which is why
                // the stub's GetButtonDown can treat held as pressed.
                Input.Held.Add(rest);
                Frames(1);
                Input.Held.Clear();
                break;
            case "axis":
                // Both numbers are indexed directly: with only one given, Horizontal is set and
                // then reading words[2] throws.
                Input.Axes["Horizontal"] = Number(words[1]);
                Input.Axes["Vertical"] = Number(words[2]);
                break;
            case "touch":
                // Enum.Parse is case-sensitive here and throws on a name that TouchPhase lacks.
                var phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), words[3]);
                Input.Touches.Add(new Touch { position = new Vector2(Number(words[1]), Number(words[2])), phase = phase });
                Frames(1);
                Input.Touches.Clear();
                break;
            case "enter":
                // Physics is not simulated, so a trigger fires only when this command sends
                // OnTriggerEnter by hand, with the Collider of the first active Player-tagged
                // object.
                GameObject.Find(rest).SendMessage("OnTriggerEnter", GameObject.FindWithTag("Player").GetComponent<Collider>());
                Frames(1);
                break;
            case "frames":
                Frames(int.Parse(rest));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }

    private static void Frames(int count)
    {
        for (var i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame();
        }
    }

    private static float Number(string word)
    {
        // Invariant culture, so "0.5" parses the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName);
        // Every GameObject has a Transform, so this lists each object that is active in the
        // hierarchy once.
        foreach (var shown in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
        {
            var text = shown.GetComponent<Text>();
            var field = shown.GetComponent<InputField>();
            var image = shown.GetComponent<Image>();
            var animator = shown.GetComponent<Animator>();
            var parts = new List<string>();
            if (text != null)
            {
                parts.Add("text \"" + text.text + "\"" + (text.enabled ? "" : " (disabled)"));
            }
            if (field != null)
            {
                parts.Add("field \"" + field.text + "\"");
            }
            if (image != null)
            {
                parts.Add("colour " + image.color);
            }
            if (animator != null)
            {
                parts.Add("animation " + animator.state);
            }
            // Objects with none of the four components are left out of the listing.
            if (parts.Count > 0)
            {
                Console.WriteLine("  " + shown.name + ": " + string.Join(", ", parts));
            }
        }

        var car = GameObject.FindWithTag("Player");
        if (car != null)
        {
            // This assumes the Player-tagged object carries an Engine with all four wheels set, as
            // each car built by Scenes does.
            var engine = car.GetComponent<Engine>();
            Console.WriteLine("  " + car.name + " at " + car.transform.position);
            foreach (var wheel in new[] { engine.LFWheel, engine.RFWheel, engine.LBWheel, engine.RBWheel })
            {
                Console.WriteLine("    " + wheel.gameObject.name + ": motor " + wheel.motorTorque + ", brake " + wheel.brakeTorque + ", steer " + wheel.steerAngle);
            }
        }
    }
}
