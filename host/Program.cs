// The start: does the engine host's part and no more. Registers the scenes, loads scene 0 and runs
// frames at a fixed step; each line of standard input is one device action on the next frame:
//   NAME           press and release the input action NAME ("jump", "melee", "menu.confirm"...)
//   hold NAME [V]  hold it down (at value V: "hold move -1" walks left); release NAME lets it go
//   pad NAME       press and release NAME on the gamepad (the others press the keyboard)
//   show NAME      print the text of the active texts named NAME, with their input icon set
//   wait S         run S seconds of frames
// The run ends at the end of input or when the game quits. The log is the engine's console output.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public static class Program
{
    const float Step = 1f / 60f;

    public static int Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "excel") return Excel(args[1]);
        Scenes.RegisterAll();
        SceneManager.LoadScene(Scenes.Splash);
        Frame();

        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + string.Join(" ", words));
            if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                for (float t = 0; t < seconds - 1e-4f && !Engine.quitRequested; t += Step) Frame();
                continue;
            }
            if (words[0] == "show" && words.Length == 2)
            {
                foreach (var text in UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>())
                    if (text.name == words[1]) Console.WriteLine($"[host] {text.name}: \"{text.text}\" ({text.spriteAsset?.name ?? "no icons"})");
                continue;
            }
            float value = 1f, y = 0f;
            bool hold = words[0] == "hold" && (words.Length == 2 || words.Length <= 4 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                && (words.Length == 3 || float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y)));
            bool release = words[0] == "release" && words.Length == 2;
            bool pad = words[0] == "pad" && words.Length == 2;
            int count = hold ? InputSystem.Hold(words[1], new Vector2(value, y)) : release ? InputSystem.Release(words[1]) : InputSystem.Press(words[pad ? 1 : 0], pad);
            if (count == 0) Console.WriteLine("[host] no enabled action named " + words[hold || release || pad ? 1 : 0]);
            Frame();
        }
        Scene scene = SceneManager.GetActiveScene();
        Console.WriteLine($"[host] end: scene {scene.buildIndex} '{scene.name}', {Engine.exceptions.Count} exception(s)");
        return 0;
    }

    // The dialogue spreadsheet tool (002_part/src/VIDE_Excel.cs), run from the repository root as its
    // users run it from the editor: export-txt, import-txt, export-csv or import-csv.
    static int Excel(string verb)
    {
        var tool = new GameObject("VIDE_Excel").AddComponent<VIDE_Excel>();
        Action run = verb switch { "export-txt" => tool.ExportToTxt, "import-txt" => tool.ImportFromTxt, "export-csv" => tool.ExportToExcel, "import-csv" => tool.ImportFromExcel, _ => null };
        if (run == null) { Console.WriteLine("usage: excel export-txt|import-txt|export-csv|import-csv"); return 2; }
        run();
        return 0;
    }

    // one frame, then what the engine reports after it: contacts and the player's animation events
    public static void Frame()
    {
        Engine.RunFrame(Step);
        Contacts.Step();
        Clips.Step();
    }
}
