// The dialogue spreadsheet tool, run as its users run it (the host's excel verb) in a copy of the Assets folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON_VIDE;
using Xunit;

public class SpreadsheetTests
{
    /// <summary>
    /// These paths sit under the VIDE plugin and are relative to the working directory, which
    /// InCopy points at the copy.
    /// </summary>
    const string Vide = "Assets/Plugins/VIDE/";

    static void Copy(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            // Each target keeps the file's path below from, so the tree is rebuilt under to.
            // File.Copy would throw on an existing target, which a fresh folder avoids.
            string target = to + file.Substring(from.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }

    // runs the tool's steps from a fresh copy of the project's Assets folder
    static void InCopy(Action steps)
    {
        World.Start();
        string root = Directory.GetCurrentDirectory();
        // A new GUID names the copy so that runs do not share a folder.
        string copy = Path.Combine(Path.GetTempPath(), "spreadsheet-" + Guid.NewGuid().ToString("N"));
        Copy(Path.Combine(root, "Assets"), Path.Combine(copy, "Assets"));
        // The tool reads and writes relative paths, so the working directory is switched to the
        // copy. The finally block restores the root before deleting the copy, even when a step
        // fails.
        Directory.SetCurrentDirectory(copy);
        try
        {
            steps();
        }
        finally
        {
            Directory.SetCurrentDirectory(root);
            Directory.Delete(copy, true);
        }
    }

    /// <summary>
    /// Runs the tool through the host's excel verb and requires exit code 0.
    /// </summary>
    static void Tool(string verb) => Assert.Equal(0, Program.Main(new[] { "excel", verb }));

    [Fact]
    public void The_dialogues_export_to_txt_and_csv_and_edits_of_both_come_back_into_the_localized_files() => InCopy(() =>
    {
        string txtFile = Vide + "Export/Lvl_Stranger_Turkish.txt", csvFile = Vide + "Resources/Spreadsheet/Dialogues.csv";
        // The exports are deleted first so the checks below see files written by this run.
        File.Delete(txtFile);
        File.Delete(csvFile);

        Tool("export-txt");
        Tool("export-csv");
        string txt = File.ReadAllText(txtFile);
        Assert.Contains(string.Join(Environment.NewLine, "#NODEID#", "1", "#TAG#", "", "#ISPLAYER#", "True", "---", "#COMMENT#", "Yardım et.", "#COMMENT#", "Geç git."), txt);
        string[] csv = File.ReadAllLines(csvFile);
        Assert.StartsWith("File:ID|Speaker|Comment|Turkish|English|", csv[0]);
        Assert.Contains("Lvl_Stranger:1_1|Player||Geç git.|Walk away.|||||||||", csv);

        // English is edited only in the CSV and Turkish only in the TXT, then both are imported.
        // Each edit must land under its own language key, while comment 0 keeps its English.
        File.WriteAllLines(csvFile, csv.Select(line => line.Replace("|Walk away.|", "|Leave him.|")));
        File.WriteAllText(txtFile, txt.Replace("Geç git.", "Uzaklaş."));
        Tool("import-csv");
        Tool("import-txt");

        var loc = (Dictionary<string, object>)DiagJson.Deserialize(File.ReadAllText(Vide + "Resources/Localized/LOC_Lvl_Stranger.json"));
        Assert.Equal("Leave him.", loc["English_pd_1_com_1text"]);
        Assert.Equal("Uzaklaş.", loc["Turkish_pd_1_com_1text"]);
        Assert.Equal("Help him.", loc["English_pd_1_com_0text"]);
    });

    [Fact]
    public void A_dialogue_without_its_localized_file_is_left_out_of_the_txt_import_and_its_txt_let_go() => InCopy(() =>
    {
        string loc = Vide + "Resources/Localized/LOC_Lvl_Intro.json";
        File.Delete(loc);
        Tool("import-txt");
        Assert.False(File.Exists(loc));
        // Opening with FileShare.None succeeds only if the import left no handle open on the TXT.
        using (File.Open(Vide + "Export/Lvl_Intro_Turkish.txt", FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
    });
}
