// The game's scenes, built as the editor's scene files hold them: objects, components and the fields that each scene sets.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Layer index for the rooms; the mask 1 &lt;&lt; 6 = 64 that GridInput receives selects this
    /// layer only.
    /// </summary>
    private const int RoomLayer = 6;

    /// <summary>
    /// Called from Host's static constructor; LoadScene runs the registered builder, and every
    /// object that builder creates joins the engine's scene.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Credits"] = Credits;
        Engine.scenes["Hospital"] = Hospital;
    }

    private static void Menu()
    {
        // The three buttons are bound to methods of this one MainMenu instance.
        MainMenu menu = new GameObject("Main Menu").AddComponent<MainMenu>();
        AddButton("Play", menu.PlayGame);
        AddButton("Credits", menu.LoadCredits);
        AddButton("Quit", menu.QuitGame);
    }

    private static void Credits()
    {
        AddText("Credits", "Credits");
        // The Back button needs a MainMenu, so a fresh root object carries one; LoadScene wakes it
        // together with the button.
        AddButton("Back", new GameObject("Main Menu").AddComponent<MainMenu>().BackToMain);
    }

    private static void Hospital()
    {
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        // At (2, 2) the camera faces the middle of the 5 by 5 grid of rooms spanning 0 to 4; z -10
        // puts it in front of them.
        camera.transform.localPosition = new Vector3(2, 2, -10);

        // These two materials are shared by every room; Highlighter receives both, and Host marks
        // a room by the name Highlight.
        var normal = new Material { name = "Normal" };
        var highlight = new Material { name = "Highlight" };
        GameObject hospital = new GameObject("Hospital");
        HospitalData hospitalData = hospital.AddComponent<HospitalData>();
        PatientController patientController = hospital.AddComponent<PatientController>();
        // The row loop must stay outermost, because Host finds a room by its child index, row * 5
        // + column.
        for (int row = 0; row < 5; row++)
        {
            for (int column = 0; column < 5; column++)
            {
                GameObject room = AddChild($"Room {column} {row}", hospital, new Vector3(column, row, 0));
                room.layer = RoomLayer;
                room.AddComponent<BoxCollider>();
                room.AddComponent<Renderer>().SetMaterials(new List<Material> { normal });
                // Each room's patient location sits 0.5 closer to the camera, at local z -0.5.
                Set(room.AddComponent<Room>(), "patientLocation", AddChild("Patient Location", room, new Vector3(0, 0, -0.5f)).transform);
            }
        }

        GameObject pig = new GameObject("Pig");
        Set(pig.AddComponent<Patient>(), "unmaskedModel", AddChild("Unmasked", pig, default), "maskedModel", AddChild("Masked", pig, default));
        // Taken out of the scene, the pig is neither woken nor found by searches; it only serves
        // as the template passed as patientPrefab below.
        Engine.MakePrefab(pig);

        GameObject audio = new GameObject("Audio");
        AudioSource intro = audio.AddComponent<AudioSource>();
        AudioSource loop = audio.AddComponent<AudioSource>();
        // The lengths set how long each source's isPlaying stays true: 1.5 seconds for the intro,
        // while the looping source keeps playing.
        intro.clip = Clip("Intro", 1.5f);
        loop.clip = Clip("Loop", 30);
        loop.loop = true;
        // The third AudioSource, made inline, becomes the sound-effect source; the entries give
        // the clips named Win, Lose and Infected.
        Set(audio.AddComponent<AudioController>(), "bgmIntroSource", intro, "bgmSource", loop, "sfxSource", audio.AddComponent<AudioSource>(),
            "entries", Entries(Clip("Win", 2), Clip("Lose", 2), Clip("Infected", 1)));

        DayEnder dayEnder = new GameObject("Day Ender").AddComponent<DayEnder>();
        DayData dayData = new GameObject("Day Data").AddComponent<DayData>();
        MaskData maskData = new GameObject("Mask Data").AddComponent<MaskData>();
        InfectedData infectedData = new GameObject("Infected Data").AddComponent<InfectedData>();
        // Set explicitly, so the infected count starts at 0 whatever the field's initializer says.
        Set(infectedData, "infected", 0);
        GameObject game = new GameObject("Game");
        PlayerController player = game.AddComponent<PlayerController>();
        GameStateHandler handler = game.AddComponent<GameStateHandler>();
        ShowEndPanels endPanels = game.AddComponent<ShowEndPanels>();
        MainMenu menu = game.AddComponent<MainMenu>();
        // The two observers of dayEnder take indexes 0 and 1; the two observers of dayData below
        // take 0 and 1 as well.
        Set(player, "subject", dayEnder, "index", 0, "delay", 1f, "dayData", dayData, "maskData", maskData);
        Set(patientController, "subject", dayEnder, "observerIndex", 1, "patientPrefab", pig, "patientsInfectedAtStart", 1,
            "handler", handler, "dayData", dayData, "infectedData", infectedData);
        Set(handler, "showEndPanels", endPanels);

        GameObject grid = new GameObject("Grid");
        GridInput input = grid.AddComponent<GridInput>();
        // The field is a LayerMask, so the int mask is cast first; Set does no conversion of its
        // own.
        Set(input, "sceneCamera", camera, "placementLayerMask", (LayerMask)(1 << RoomLayer), "controller", player, "maskData", maskData, "handler", handler);
        Set(grid.AddComponent<GridSelector>(), "inputManager", input);
        Set(grid.AddComponent<Highlighter>(), "highlight", highlight, "normalMat", normal, "hospData", hospitalData);

        TextMeshProUGUI day = AddText("Day", "1");
        Set(day.gameObject.AddComponent<DayCounter>(), "subject", dayData, "observerIndex", 0, "data", dayData, "dayCountText", day);
        // The End Day button calls dayEnder.SignalObservers directly, which reaches the
        // PlayerController and the PatientController.
        Button endDay = AddButton("End Day", dayEnder.SignalObservers);
        Set(endDay.gameObject.AddComponent<EndDayButtonDisabler>(), "subject", dayData, "observerIndex", 1, "button", endDay, "data", dayData);
        // Both panels start inactive, each with a Menu button; ShowEndPanels activates one, and
        // only then does Host list it as shown.
        Set(endPanels, "winPanel", AddPanel("Win Panel", menu), "losePanel", AddPanel("Lose Panel", menu));
    }

    /// <summary>
    /// Sets fields by name, private ones included, as the scene loader does: name, value, name, value...
    /// </summary>
    private static void Set(object target, params object[] fields)
    {
        // Both public and private instance fields, since most scene fields here are private
        // SerializeField ones.
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (int i = 0; i < fields.Length; i += 2)
        {
            Type type = target.GetType();
            // A private field declared on a base class is not returned when searching a derived
            // type, so the loop walks up the base types; a name that no type declares throws a
            // NullReferenceException once BaseType runs out.
            while (type.GetField((string)fields[i], Any) == null)
            {
                type = type.BaseType;
            }
            // Values are stored as given, so each one must match its field's type exactly, such as
            // 1f for the float delay; an odd number of arguments fails on the missing value.
            type.GetField((string)fields[i], Any).SetValue(target, fields[i + 1]);
        }
    }

    private static GameObject AddChild(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        // SetParent keeps the world position, so localPosition is assigned afterwards to place the
        // child relative to its parent.
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    private static Button AddButton(string name, UnityAction onClick)
    {
        // Buttons are root objects with no parent, which LoadScene wakes along with the rest of
        // the scene.
        Button button = new GameObject(name).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    private static TextMeshProUGUI AddText(string name, string text)
    {
        TextMeshProUGUI label = new GameObject(name).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static GameObject AddPanel(string name, MainMenu menu)
    {
        GameObject panel = new GameObject(name);
        // The Menu button hangs under the inactive panel, so it is neither listed nor pressable
        // until the panel is shown.
        AddButton("Menu", menu.BackToMain).transform.SetParent(panel.transform);
        panel.SetActive(false);
        return panel;
    }

    private static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }

    /// <summary>
    /// The AudioController's registry entries, one for each clip, under the clip's name.
    /// </summary>
    private static Array Entries(params AudioClip[] clips)
    {
        // Registry's nested Entry type is not public, so it is found by reflection and closed over
        // string and AudioClip, matching the type of AudioController's entries array.
        Type entry = typeof(Registry<,>).GetNestedType("Entry", BindingFlags.NonPublic).MakeGenericType(typeof(string), typeof(AudioClip));
        Array entries = Array.CreateInstance(entry, clips.Length);
        for (int i = 0; i < clips.Length; i++)
        {
            object value = Activator.CreateInstance(entry);
            // Each entry's key is its clip's name, for example "Win" for the Win clip.
            Set(value, "key", clips[i].name, "value", clips[i]);
            entries.SetValue(value, i);
        }
        return entries;
    }
}
