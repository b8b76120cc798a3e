// The start: does Unity's part for the game's scripts. It loads the scenes, runs the frames, turns typed commands
// into mouse, key and button input, and prints what the screen shows.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Simulated seconds per frame: Run advances Time.time in steps of this size, so one second of
    /// play takes about ten frames.
    /// </summary>
    private const float FrameTime = 0.1f;
    private const string Commands = "Commands: hover C R (the mouse over the room at column C, row R), click (left mouse button), "
        + "esc (Escape key), press NAME (a button); end of input quits.";
    /// <summary>
    /// Set through Application.quitting; once true, Run stops running frames, skips printing and
    /// returns false, which ends the loop in Main.
    /// </summary>
    private static bool quit;

    static Host()
    {
        Scenes.Register();
        // The subscription is made once, in the static constructor, so Start only resets the flag
        // and never subscribes again.
        Application.quitting += () => quit = true;
    }

    public static void Main()
    {
        Start();
        string line;
        // Reading stops at the end of input or as soon as Run reports a quit; all the work happens
        // in the call inside the condition.
        while ((line = Console.ReadLine()) != null && Run(line))
        {
        }
    }

    /// <summary>
    /// Loads the first scene and shows it.
    /// </summary>
    public static void Start()
    {
        // Cleared so that Start can begin a new session after an earlier one has quit.
        quit = false;
        Engine.LoadScene("Menu");
        Print();
    }

    /// <summary>
    /// Carries out one typed command, runs the frames that follow it and shows the screen; false once the program ends.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // RemoveEmptyEntries lets extra spaces pass; on a blank line words is empty, command is
        // null and the help text is printed.
        string command = words.FirstOrDefault();
        if (command == "hover" && words.Length == 3 && int.TryParse(words[1], out int column) && int.TryParse(words[2], out int row))
        {
            // The first active camera maps room coordinates to the screen; the Hospital scene
            // places each room at its whole-number column and row, so "hover 2 3" aims at column
            // 2, row 3.
            Camera camera = Object.FindObjectsOfType<Camera>().FirstOrDefault();
            if (camera == null)
            {
                Console.WriteLine("There is nothing to hover here.");
                return true;
            }
            // Nothing clears the mouse position, so it stays where it is until the next hover.
            Input.mousePosition = camera.WorldToScreenPoint(new Vector3(column, row, 0));
        }
        else if (command == "click")
        {
            // Button 0 is the left button; Engine.Frame clears the set after each frame, so the
            // click is seen during the first frame only.
            Input.mouseButtonsDown.Add(0);
        }
        else if (command == "esc")
        {
            Input.keysDown.Add(KeyCode.Escape);
        }
        else if (command == "press" && words.Length > 1)
        {
            // The words are joined again, so names with spaces such as End Day can be pressed.
            string name = string.Join(" ", words.Skip(1));
            // Only enabled buttons on active objects count, the same ones that Print lists.
            Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled);
            if (button == null)
            {
                Console.WriteLine($"Can't press {name}: no such button is shown and enabled.");
                return true;
            }
            // The listeners run at once, outside any frame; a scene that they ask for through
            // SceneManager loads at the end of the first frame below.
            button.onClick.Invoke();
        }
        else
        {
            Console.WriteLine(Commands);
            return true;
        }

        // Runs at least one second of frames, then keeps going while coroutines wait, for up to 30
        // seconds, so timed waits finish before the screen prints; a quit stops it at once.
        for (float time = 0; !quit && (time < 1 || Engine.CoroutinesWaiting && time < 30); time += FrameTime)
        {
            Engine.Frame(FrameTime);
        }
        if (!quit)
        {
            Print();
        }
        return !quit;
    }

    /// <summary>
    /// What the screen shows: the scene, its texts and enabled buttons, the hospital's rooms and the shown panels.
    /// </summary>
    private static void Print()
    {
        Console.WriteLine($"== {Engine.sceneName} ==");
        foreach (TextMeshProUGUI text in Object.FindObjectsOfType<TextMeshProUGUI>())
        {
            Console.WriteLine($"{text.name}: {text.text}");
        }
        Console.WriteLine("Buttons: " + string.Join(" ", Object.FindObjectsOfType<Button>().Where(b => b.enabled).Select(b => $"[{b.name}]")));
        HospitalData hospital = Object.FindObjectsOfType<HospitalData>().FirstOrDefault();
        if (hospital != null)
        {
            Console.WriteLine("Rooms, top row first (# highlighted, P pig, M masked pig):");
            // Scenes builds the rooms row by row from row 0, column 0, so the room at column c,
            // row r is child r * 5 + c; for example column 2, row 3 is child 17.
            Transform[] rooms = hospital.transform.Cast<Transform>().ToArray();
            // Rows print from 4 down to 0, so the highest row comes first, at the top.
            for (int row = 4; row >= 0; row--)
            {
                Console.WriteLine(string.Concat(rooms.Skip(row * 5).Take(5).Select(Cell)));
            }
        }
        foreach (string panel in new[] { "Win Panel", "Lose Panel" }.Where(p => GameObject.Find(p) != null))
        {
            Console.WriteLine($"Shown: {panel}");
        }
    }

    private static string Cell(Transform room)
    {
        // A room counts as highlighted only while its first material is the one named Highlight.
        char floor = room.GetComponent<Renderer>().sharedMaterial.name == "Highlight" ? '#' : '.';
        Patient pig = room.GetComponentInChildren<Patient>();
        // A pig counts as masked when its child named Masked is active; the Patient is looked for
        // in the room's active children, depth first.
        char occupant = pig == null ? ' ' : pig.transform.Cast<Transform>().Any(m => m.name == "Masked" && m.gameObject.activeSelf) ? 'M' : 'P';
        // Each room prints three characters; for example a highlighted room with a masked pig
        // prints " #M".
        return $" {floor}{occupant}";
    }
}
