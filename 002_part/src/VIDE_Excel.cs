/*
 * Moves dialogue text between the VIDE JSON assets and files that can be edited outside Unity.
 * ExportToTxt and ImportFromTxt round-trip each dialogue's player nodes through a tagged text
 * file. ExportToExcel flattens every localization JSON into one pipe-separated Dialogues.csv with
 * a column per language, and ImportFromExcel parses that CSV back into the matching localization
 * JSON files. Each public method first reloads the shared VIDE_Data.SerializeHelper.files list
 * from Resources "Dialogues", sorts the names and skips the same six dialogue names. JSON keys are
 * flat strings made of a language prefix, "pd_", a node index and a comment index, so the
 * exporters and importers must spell them the same way.
 */
using System.Collections.Generic;
using System.IO;
using MiniJSON_VIDE;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// This editor tool handles the exporting of the dialogue data to Excel spreadsheets(.csv) or text files(.txt).
/// The data can then be edited in a program of choice.
/// You can also use this simple tool to import such changes back into the VIDE_Data resource folder.
/// </summary>
public class VIDE_Excel : MonoBehaviour
{
    /// <summary>
    /// Export serialized data to a txt file.
    /// </summary>
    public void ExportToTxt()
    {
        // Get files
        VIDE_Data.SerializeHelper.files = Resources.LoadAll<TextAsset>("Dialogues");
        // Sorting the asset names fixes the processing order, so files are handled alphabetically
        // and the exported rows appear in that order.
        List<string> diagNames = new List<string>();
        for (int i = 0; i < VIDE_Data.SerializeHelper.files.Length; i++)
        {
            //Add the name of all the dialogues to an temp array
            diagNames.Add(VIDE_Data.SerializeHelper.files[i].name);
        }
        //Sort the names
        diagNames.Sort();

        //Create new DB for serialization.
        List<VIDE_Data.Diags> serializedDialogues = new List<VIDE_Data.Diags>();
        for (int i = 0; i < diagNames.Count; i++)
        {
            string json = "";
            // Add loaded diagObj to the array
            serializedDialogues.Add(new VIDE_Data.Diags(diagNames[i], json, null));
        }
        // Each dialogue not on the skip list produces its own text file; a dialogue without a
        // readable JSON source stops the whole export with an exception.
        for (int i = 0; i < diagNames.Count; i++)
        {
            //Get the name of the serialized item
            string itemName = diagNames[i];
            //Ignore these items
            if (itemName == "demo_Narration" || itemName == "Laura" || itemName == "MrCube" ||
                itemName == "NPCOnly" || itemName == "Witch" || itemName == "Charlie")
                continue;

            // ImportFromTxt builds the same "_Turkish" file name, so the two methods must keep
            // this suffix in step.
            string newFileName = itemName + "_Turkish";
            // The path is built from Application.dataPath + "/../", which is the project root, so
            // videRoot is taken relative to the project folder. The parsed object is cast with
            // "as", so a JSON document that isn't an object yields null.
            Dictionary<string, object> jsonData =
                DiagJson.Deserialize(File.ReadAllText(Application.dataPath + "/../" + VIDE_EditorDB.videRoot +
                                                      "/Resources/Dialogues/" + itemName + ".json")) as Dictionary<string, object>;

            // With an empty prefix, keys are read unprefixed, for example "playerDiags" or
            // "pd_ID_3", unlike the language-prefixed keys of the localization files.
            string rootName = "";
            // The double cast assumes the parser boxes whole numbers as long; unboxing a boxed
            // long straight to int would throw InvalidCastException.
            int playerDiagCount = (int)(long)jsonData[rootName + "playerDiags"];

            //Load player nodes
            List<VIDE_EditorDB.DialogueNode> playerDiags = new List<VIDE_EditorDB.DialogueNode>();
            // When the count is zero the list stays empty, and the file gets only its header lines
            // and the #END# marker.
            if (playerDiagCount > 0)
            {
                playerDiags = new List<VIDE_EditorDB.DialogueNode>();

                // A node is added for every index, even one whose pTag key is missing, so position
                // j in the list always matches key index j in the JSON.
                for (int j = 0; j < playerDiagCount; j++)
                {
                    playerDiags.Add(new VIDE_EditorDB.DialogueNode());

                    VIDE_EditorDB.DialogueNode diag = playerDiags[j];
                    // Get the main data.
                    if (jsonData.ContainsKey(rootName + "pd_pTag_" + j.ToString()))
                    {
                        // Convert.ToInt32 accepts the boxed long directly. The stored ID comes
                        // from pd_ID_j and need not equal the index j.
                        diag.ID = System.Convert.ToInt32(jsonData[rootName + "pd_ID_" + j.ToString()]);
                        diag.isPlayer = (bool)jsonData[rootName + "pd_isp_" + j.ToString()];
                        diag.playerTag = (string)jsonData[rootName + "pd_pTag_" + j.ToString()];
                        // Comment keys have no underscore before "text": node 2, comment 0 reads
                        // "pd_2_com_0text".
                        int commentCount = (int)(long)jsonData[rootName + "pd_comSize_" + j.ToString()];
                        for (int k = 0; k < commentCount; k++)
                        {
                            // The Comment is appended before its text is set, so comment[k] always
                            // refers to the entry just added.
                            diag.comment.Add(new VIDE_EditorDB.Comment());
                            diag.comment[k].text = (string)jsonData[rootName + "pd_" + j.ToString() + "_com_" + k.ToString() + "text"];
                        }
                    }
                }
            }

            //Write to text file
            StreamWriter w =  new StreamWriter(VIDE_EditorDB.videRoot + "/Export/" + newFileName + ".txt");
            // These instruction lines are harmless on import, because ImportFromTxt ignores every
            // line until it meets one containing "#NODEID#".
            w.WriteLine("Edit the dialogue on the go.");
            w.WriteLine("You can edit and add comments, edit the tags, and set node type.");
            w.WriteLine("Do not attempt to add more nodes: the number of nodes must match when importing the text file.");
            w.WriteLine("Do not modify the IDs.");
            w.WriteLine("Do not add or remove empty lines.");
            w.WriteLine("Do not restructure the data.");
            w.WriteLine();
            w.WriteLine("Dialogue name: " + itemName);
            w.WriteLine("---------------------------------");
            //We can't predict the amount of comments per node, so we have to write a long table
            for (int j = 0; j < playerDiags.Count; j++)
            {
                // Each node block is fixed and positional: #NODEID#, ID, #TAG#, tag, #ISPLAYER#,
                // bool, "---", then one #COMMENT#/text pair per comment and a dashed separator.
                // ImportFromTxt reads it line by line in exactly this order, so a comment
                // containing a line break would break alignment.
                w.WriteLine("#NODEID#");
                w.WriteLine(playerDiags[j].ID.ToString());
                w.WriteLine("#TAG#");
                w.WriteLine(playerDiags[j].playerTag.ToString());
                w.WriteLine("#ISPLAYER#");
                w.WriteLine(playerDiags[j].isPlayer.ToString());
                w.WriteLine("---");
                for (int k = 0; k < playerDiags[j].comment.Count; k++)
                {
                    w.WriteLine("#COMMENT#");
                    w.WriteLine(playerDiags[j].comment[k].text);
                }
                w.WriteLine("---------------------------------");
            }
            // "#END#" is the terminator that stops the read loop in ImportFromTxt.
            w.WriteLine("#END#");
            w.Close();
            // Logs each dialogue name as its file is finished, to show progress in the console.
            Debug.Log(itemName);
        }
    }

    /// <summary>
    /// Import modified text files into the data resources folder.
    /// </summary>
    public void ImportFromTxt()
    {
        // Get files
        VIDE_Data.SerializeHelper.files = Resources.LoadAll<TextAsset>("Dialogues");
        // Refreshes the shared localized asset list before SerializeHelper.ReadFromFile is called
        // further down.
        VIDE_Data.SerializeHelper.filesLoc = Resources.LoadAll<TextAsset>("Localized");
        List<string> diagNames = new List<string>();
        for (int i = 0; i < VIDE_Data.SerializeHelper.files.Length; i++)
        {
            //Add the name of all the dialogues to an temp array
            diagNames.Add(VIDE_Data.SerializeHelper.files[i].name);
        }
        //Sort the names
        diagNames.Sort();
        //Create new DB for serialization.
        List<VIDE_Data.Diags> serializedDialogues = new List<VIDE_Data.Diags>();
        for (int i = 0; i < diagNames.Count; i++)
        {
            string json = "";
            // Add loaded diagObj to the array
            serializedDialogues.Add(new VIDE_Data.Diags(diagNames[i], json, null));
        }
        for (int i = 0; i < diagNames.Count; i++)
        {
            //Get the name of the serialized item
            string itemName = diagNames[i];
            //Ignore these items
            if (itemName == "demo_Narration" || itemName == "Laura" || itemName == "MrCube" ||
                itemName == "NPCOnly" || itemName == "Witch" || itemName == "Charlie")
                continue;

            // Only dialogues that have an exported text file are imported; the others only log a
            // warning in the else branch.
            string newFileName = itemName + "_Turkish";
            if (File.Exists(VIDE_EditorDB.videRoot + "/Export/" + newFileName + ".txt"))
            {
                //Open file
                StreamReader reader =  new StreamReader(VIDE_EditorDB.videRoot + "/Export/" + newFileName + ".txt");
                //Get the localized data
                Dictionary<string, object> jsonDataLoc =
                    new Dictionary<string, object>();

                // This fixed path is relative to the current directory. If no LOC_ file exists
                // there, the text file is opened and closed again and nothing is written.
                if (File.Exists("Assets/Plugins/VIDE/Resources/Localized/LOC_" + itemName + ".json"))
                {
                    //Read the localized file
                    jsonDataLoc = VIDE_Data.SerializeHelper.ReadFromFile("LOC_" + itemName) as Dictionary<string, object>;

                    //Read lines
                    string line;
                    // nodeSubIndex counts node blocks in file order and is used as the JSON node
                    // index, not the parsed ID. The nth block therefore updates node n, which is
                    // why the node count and order in the text file must not change.
                    int nodeSubIndex = 0;

                    // Reading stops at the end of the stream or at the "#END#" line written by
                    // ExportToTxt.
                    while ((line = reader.ReadLine()) != null && line != "#END#")
                    {
                        // Both nodeID and the comment list are reset for every line read, so
                        // values can't leak from one block into the next.
                        int nodeID = -1;
                        List<string> comments = new List<string>();
                        if (line.Contains("#NODEID#"))
                        {
                            line = reader.ReadLine();
                            // int.TryParse sets nodeID to 0 when the line isn't a number, so the
                            // -1 check further down only fails for a literal "-1".
                            int.TryParse(line, out nodeID);
                            line = reader.ReadLine();
                            // The tag and ISPLAYER values are read only to keep the reader aligned
                            // with the block layout; they aren't written back.
                            if (line != null && line.Contains("#TAG#"))
                            {
                                line = reader.ReadLine();
                            }
                            line = reader.ReadLine();
                            if (line != null && line.Contains("#ISPLAYER#"))
                            {
                                line = reader.ReadLine().ToLower();
                            }
                            // The first read consumes the "---" line. The second reads either the
                            // first "#COMMENT#" marker or, for a node without comments, the
                            // closing separator.
                            line = reader.ReadLine();
                            line = reader.ReadLine();
                            // Collects one text line per "#COMMENT#" marker. The loop ends on the
                            // first line without a marker, normally the dashed separator, so the
                            // outer loop's next read lands on the following "#NODEID#".
                            while (line.Contains("#COMMENT#"))
                            {
                                line = reader.ReadLine();
                                comments.Add(line);
                                line = reader.ReadLine();
                            }

                            // Only Turkish keys are updated, and only when they already exist.
                            // Comment 0 goes to "_com_0text" and comment 1 to "_com_1text"; for
                            // nodeSubIndex 3 that is "Turkish_pd_3_com_1text". Any further
                            // comments are dropped.
                            if (nodeID != -1)
                            {
                                if (jsonDataLoc.ContainsKey("Turkish_pd_" + nodeSubIndex.ToString() + "_com_0text"))
                                        jsonDataLoc["Turkish_pd_" + nodeSubIndex.ToString() + "_com_0text"] = comments[0];
                                if (jsonDataLoc.ContainsKey("Turkish_pd_" + nodeSubIndex.ToString() + "_com_1text"))
                                        jsonDataLoc["Turkish_pd_" + nodeSubIndex.ToString() + "_com_1text"] = comments[1];
                                nodeSubIndex++;
                            }
                        }
                    }

                    //Write to json file
                    if (jsonDataLoc != null)
                    {
                        // The whole localization dictionary, including the keys for languages that
                        // weren't touched, is written back under the same LOC_ name.
                        VIDE_Data.SerializeHelper.WriteToFile_Loc(jsonDataLoc, "LOC_" + itemName + ".json");
                        Debug.Log(itemName);
                    }
                }

                // The reader is closed whether or not a localization file was found.
                reader.Close();
            }
            else
            {
                // A dialogue with no exported text file is reported and skipped; the loop carries
                // on with the next one.
                Debug.LogWarning("'" + itemName + "' not found!");
            }
        }
    }

    /// <summary>
    /// Export serialized data to a csv file.
    /// </summary>
    public void ExportToExcel()
    {
        // The CSV is written under the project's videRoot Resources/Spreadsheet folder, and any
        // earlier Dialogues.csv there is deleted before it is recreated.
        string excelPathOut = Application.dataPath + "/../" + VIDE_EditorDB.videRoot + "/Resources/Spreadsheet/Dialogues.csv";
        //Delete duplicate file
        if (File.Exists(excelPathOut))
        {
            File.Delete(excelPathOut);
        }

        // The order of these prefixes must match both the header columns and ExcelRow.WriteToRow.
        // Index 0, Turkish, is the reference language: it supplies the node count, the speaker,
        // the comment count and the word count.
        string[] languages = { "Turkish_", "English_", "German_", "LATAM_", "CastilianSpanish_", "BrazilianPortuguese_", "Russian_", "French_", "SimplifiedChinese_", "Japanese_", "TraditionalChinese_" };

        // Get files
        VIDE_Data.SerializeHelper.files = Resources.LoadAll<TextAsset>("Dialogues");
        List<string> diagNames = new List<string>();
        for (int i = 0; i < VIDE_Data.SerializeHelper.files.Length; i++)
        {
            //Add the name of all the dialogues to an temp array
            diagNames.Add(VIDE_Data.SerializeHelper.files[i].name);
        }
        //Sort the names
        diagNames.Sort();
        //Create new DB for serialization.
        List<VIDE_Data.Diags> serializedDialogues = new List<VIDE_Data.Diags>();
        for (int i = 0; i < diagNames.Count; i++)
        {
            string json = "";
            // Add loaded diagObj to the array
            serializedDialogues.Add(new VIDE_Data.Diags(diagNames[i], json, null));
        }

        // Write files
        StreamWriter w = File.CreateText(excelPathOut);
        //Write header
        w.WriteLine("File:ID|Speaker|Comment|Turkish|English|German|LATAM|Castilian Spanish|Brazilian Portuguese|Russian|French|Simplified Chinese|Japanese|Traditional Chinese");
        // Running total across all dialogues, built only from the Turkish text; it is logged once
        // after the file is closed.
        int wordCounts = 0;

        // Each dialogue is read from its LOC_ localization JSON, not from the plain dialogue JSON
        // used by ExportToTxt.
        for (int i = 0; i < diagNames.Count; i++)
        {
            //Get the name of the serialized item
            string itemName = diagNames[i];
            //Ignore these items
            if (itemName == "demo_Narration" || itemName == "Laura" || itemName == "MrCube" ||
                itemName == "NPCOnly" || itemName == "Witch" || itemName == "Charlie")
                continue;

            //Get the keys
            Dictionary<string, object> jsonDataLoc =
                DiagJson.Deserialize(File.ReadAllText(Application.dataPath + "/../" + VIDE_EditorDB.videRoot +
                                                      "/Resources/Localized/" + "LOC_" + itemName + ".json")) as Dictionary<string, object>;

            // If the Turkish_playerDiags key is missing, a KeyNotFoundException aborts the whole
            // export, which leaves a partly written CSV.
            int idLen = (int)(long)jsonDataLoc[languages[0] + "playerDiags"];
            // Laod sorted comments
            for (int id = 0; id < idLen; id++)
            {
                // One row object serves the node's first comment and is then reused for its
                // optional second comment.
                ExcelRow xRow1 = new ExcelRow();
                xRow1.fileName = itemName;
                xRow1.id = id.ToString();
                // A blank or whitespace-only tag is shown as "Player". ImportFromExcel writes this
                // column back into every language's pTag key, so a blank tag comes back as
                // "Player".
                string speaker = (string)jsonDataLoc[languages[0]+"pd_pTag_" + id.ToString()];
                if (string.IsNullOrWhiteSpace(speaker))
                    xRow1.speaker = "Player";
                else
                    xRow1.speaker = speaker;
                // The Turkish text is read without a guard, so a missing key aborts the export.
                // Every other language is wrapped in try/catch below, so a missing key or a value
                // that isn't a string leaves an empty cell.
                xRow1.textTr = (string)jsonDataLoc[languages[0]+"pd_" + id.ToString() + "_com_0text"];
                // Counts the words of the Turkish text that was just set, using
                // ExcelRow.CountWords.
                wordCounts += xRow1.CountWords();
                try
                {
                    xRow1.textEn = (string)jsonDataLoc[languages[1]+"pd_" + id.ToString() + "_com_0text"];
                }
                catch (System.Exception e)
                {
                    xRow1.textEn = "";
                }
                try
                {
                    xRow1.textDe = (string)jsonDataLoc[languages[2]+"pd_" + id.ToString() + "_com_0text"];
                }
                catch (System.Exception e)
                {
                    xRow1.textDe = "";
                }
                try
                {
                    xRow1.textEsUs = (string)jsonDataLoc[languages[3]+"pd_" + id.ToString() + "_com_0text"];
                }
                catch (System.Exception e)
                {
                    xRow1.textEsUs = "";
                }
                try
                {
                    xRow1.textEsEs = (string)jsonDataLoc[languages[4]+"pd_" + id.ToString() + "_com_0text"];
                }
                catch (System.Exception e)
                {
                    xRow1.textEsEs = "";
                }
                try
                {
                    xRow1.textPtBr = (string)jsonDataLoc[languages[5]+"pd_" + id.ToString() + "_com_0text"];
                }
                catch (System.Exception e)
                {
                    xRow1.textPtBr = "";
                }
                try
                {
                    xRow1.textRu = (string)jsonDataLoc[languages[6]+"pd_" + id.ToString() + "_com_0text"];
                }
                catch (System.Exception e)
                {
                    xRow1.textRu = "";
                }
                try
                {
                    xRow1.textFr = (string)jsonDataLoc[languages[7]+"pd_" + id.ToString() + "_com_0text"];
                }
                catch (System.Exception e)
                {
                    xRow1.textFr = "";
                }
                try
                {
                    xRow1.textZhCn = (string)jsonDataLoc[languages[8]+"pd_" + id.ToString() + "_com_0text"];
                }
                catch (System.Exception e)
                {
                    xRow1.textZhCn = "";
                }
                try
                {
                    xRow1.textJa = (string)jsonDataLoc[languages[9]+"pd_" + id.ToString() + "_com_0text"];
                }
                catch (System.Exception e)
                {
                    xRow1.textJa = "";
                }
                try
                {
                    xRow1.textZhTw = (string)jsonDataLoc[languages[10]+"pd_" + id.ToString() + "_com_0text"];
                }
                catch (System.Exception e)
                {
                    xRow1.textZhTw = "";
                }
                // The comment field is never set on export; null concatenates as an empty string,
                // so that column stays empty.
                w.WriteLine(xRow1.WriteToRow());

                //Write a second comment if it exists
                if ((int)(long)jsonDataLoc[languages[0]+"pd_comSize_" + id.ToString()] > 1)
                {
                    // The speaker and file name carry over from the first row, while every
                    // language cell is reassigned below in either the try or the catch, so no text
                    // from comment 0 remains.
                    xRow1.id = xRow1.id + "_1";
                    xRow1.textTr = (string)jsonDataLoc[languages[0]+"pd_" + id.ToString() + "_com_1text"];
                    wordCounts += xRow1.CountWords();
                    try
                    {
                        xRow1.textEn = (string)jsonDataLoc[languages[1]+"pd_" + id.ToString() + "_com_1text"];
                    }
                    catch (System.Exception e)
                    {
                        xRow1.textEn = "";
                    }
                    try
                    {
                        xRow1.textDe = (string)jsonDataLoc[languages[2]+"pd_" + id.ToString() + "_com_1text"];
                    }
                    catch (System.Exception e)
                    {
                        xRow1.textDe = "";
                    }
                    try
                    {
                        xRow1.textEsUs = (string)jsonDataLoc[languages[3]+"pd_" + id.ToString() + "_com_1text"];
                    }
                    catch (System.Exception e)
                    {
                        xRow1.textEsUs = "";
                    }
                    try
                    {
                        xRow1.textEsEs = (string)jsonDataLoc[languages[4]+"pd_" + id.ToString() + "_com_1text"];
                    }
                    catch (System.Exception e)
                    {
                        xRow1.textEsEs = "";
                    }
                    try
                    {
                        xRow1.textPtBr = (string)jsonDataLoc[languages[5]+"pd_" + id.ToString() + "_com_1text"];
                    }
                    catch (System.Exception e)
                    {
                        xRow1.textPtBr = "";
                    }
                    try
                    {
                        xRow1.textRu = (string)jsonDataLoc[languages[6]+"pd_" + id.ToString() + "_com_1text"];
                    }
                    catch (System.Exception e)
                    {
                        xRow1.textRu = "";
                    }
                    try
                    {
                        xRow1.textFr = (string)jsonDataLoc[languages[7]+"pd_" + id.ToString() + "_com_1text"];
                    }
                    catch (System.Exception e)
                    {
                        xRow1.textFr = "";
                    }
                    try
                    {
                        xRow1.textZhCn = (string)jsonDataLoc[languages[8]+"pd_" + id.ToString() + "_com_1text"];
                    }
                    catch (System.Exception e)
                    {
                        xRow1.textZhCn = "";
                    }
                    try
                    {
                        xRow1.textJa = (string)jsonDataLoc[languages[9]+"pd_" + id.ToString() + "_com_1text"];
                    }
                    catch (System.Exception e)
                    {
                        xRow1.textJa = "";
                    }
                    try
                    {
                        xRow1.textZhTw = (string)jsonDataLoc[languages[10]+"pd_" + id.ToString() + "_com_1text"];
                    }
                    catch (System.Exception e)
                    {
                        xRow1.textZhTw = "";
                    }
                    w.WriteLine(xRow1.WriteToRow());
                }
            }
            // Logs each dialogue name once all of its rows are written, as a progress marker.
            Debug.Log(itemName);
        }
        // Closing the writer flushes the buffered rows to Dialogues.csv.
        w.Close();

        // Reports the Turkish word total gathered by CountWords across every exported row.
        Debug.Log("Total word counts: " + wordCounts);
    }

    /// <summary>
    /// Import modified CSV data file into the dialogue data resource folder.
    /// </summary>
    public void ImportFromExcel()
    {
        // Get files
        VIDE_Data.SerializeHelper.files = Resources.LoadAll<TextAsset>("Dialogues");
        VIDE_Data.SerializeHelper.filesLoc = Resources.LoadAll<TextAsset>("Localized");
        List<string> diagNames = new List<string>();
        for (int i = 0; i < VIDE_Data.SerializeHelper.files.Length; i++)
        {
            //Add the name of all the dialogues to an temp array
            diagNames.Add(VIDE_Data.SerializeHelper.files[i].name);
        }
        //Sort the names
        diagNames.Sort();
        //Create new DB for serialization.
        List<VIDE_Data.Diags> serializedDialogues = new List<VIDE_Data.Diags>();
        for (int i = 0; i < diagNames.Count; i++)
        {
            string json = "";
            // Add loaded diagObj to the array
            serializedDialogues.Add(new VIDE_Data.Diags(diagNames[i], json, null));
        }
        //Extract data from file
        List<ExcelRow> xLines = new List<ExcelRow>();
        // Reads from a fixed Assets/Plugins/VIDE path relative to the current directory. The whole
        // file is parsed into rows before any JSON is touched.
        string[] csvLines = File.ReadAllLines("Assets/Plugins/VIDE/Resources/Spreadsheet/Dialogues.csv");
        for (int i = 0; i < csvLines.Length; i++)
        {
            //Read header, continue
            if (i == 0)
                continue;
            //Split
            string[] elements = csvLines[i].Split('|');
            ExcelRow xRow1 = new ExcelRow();

            // Splits "File:ID", so "Intro:4_1" gives file "Intro" and ID "4_1". A blank line gives
            // an empty first part and is skipped before any further cell is indexed.
            string[] xRow_headers = elements[0].Split(':');

            if (string.IsNullOrEmpty(xRow_headers[0]))
                continue;

            // The cells are copied in header order; the comment cell is kept on the row but never
            // written to JSON.
            xRow1.fileName = xRow_headers[0];
            xRow1.id = xRow_headers[1];
            xRow1.speaker = elements[1];
            xRow1.comment = elements[2];
            xRow1.textTr = elements[3];
            xRow1.textEn = elements[4];
            xRow1.textDe = elements[5];
            xRow1.textEsUs = elements[6];
            xRow1.textEsEs = elements[7];
            xRow1.textPtBr = elements[8];
            xRow1.textRu = elements[9];
            xRow1.textFr = elements[10];
            xRow1.textZhCn = elements[11];
            xRow1.textJa = elements[12];
            xRow1.textZhTw = elements[13];

            xLines.Add(xRow1);
        }

        //Loop allfiles
        for (int i = 0; i < diagNames.Count; i++)
        {
            // Every sorted dialogue name is checked against the parsed rows, so CSV rows whose
            // file name isn't among the loaded dialogue assets are never applied.
            string fname = diagNames[i];

            //Ignore these items
            if (fname == "demo_Narration" || fname == "Laura" || fname == "MrCube" || fname == "NPCOnly" || fname == "Witch" || fname == "Charlie")
                continue;

            //Get the keys
            Dictionary<string, object> jsonDataLoc =
                new Dictionary<string, object>();

            // Dialogues without a LOC_ file at this fixed path are skipped entirely, even if the
            // CSV has rows for them.
            if (File.Exists("Assets/Plugins/VIDE/Resources/Localized/LOC_" + fname + ".json"))
            {
                //Read the localized file
                jsonDataLoc = VIDE_Data.SerializeHelper.ReadFromFile("LOC_" + fname) as Dictionary<string, object>;

                //Loop thru excel entries
                List<ExcelRow> subList = xLines.FindAll((x)=>x.fileName == fname);
                subList = new List<ExcelRow>(subList);
                foreach (ExcelRow token in subList)
                {
                    // com picks the comment slot: 0 for a plain ID, 1 for an ID with a "_1"
                    // suffix. The c1 to c11 strings are reused for text keys and then for tag
                    // keys.
                    int com = 0;
                    string c1 = "";
                    string c2 = "";
                    string c3 = "";
                    string c4 = "";
                    string c5 = "";
                    string c6 = "";
                    string c7 = "";
                    string c8 = "";
                    string c9 = "";
                    string c10 = "";
                    string c11 = "";
                    // Strips the suffix from the row's own id, so "4_1" becomes "4" with com = 1,
                    // and the keys built below use the bare node index.
                    if (token.id.Contains("_"))
                    {
                        token.id = token.id.Substring(0, token.id.IndexOf('_'));
                        com = 1;
                    }
                    else
                    {
                        // Only first-comment rows take this branch. The Turkish comment count,
                        // which must exist or an exception is thrown, is copied into every other
                        // language's comSize key, adding keys that are missing.
                        int commentCount = (int)(long)jsonDataLoc["Turkish_pd_comSize_" + token.id];
                        //3rd party and new keys
                        if (jsonDataLoc.ContainsKey("English_pd_comSize_" + token.id))
                            jsonDataLoc["English_pd_comSize_" + token.id] = commentCount;
                        else
                            jsonDataLoc.Add("English_pd_comSize_" + token.id, commentCount);

                        if (jsonDataLoc.ContainsKey("German_pd_comSize_" + token.id))
                            jsonDataLoc["German_pd_comSize_" + token.id] = commentCount;
                        else
                            jsonDataLoc.Add("German_pd_comSize_" + token.id, commentCount);

                        if (jsonDataLoc.ContainsKey("LATAM_pd_comSize_" + token.id))
                            jsonDataLoc["LATAM_pd_comSize_" + token.id] = commentCount;
                        else
                            jsonDataLoc.Add("LATAM_pd_comSize_" + token.id, commentCount);

                        if (jsonDataLoc.ContainsKey("CastilianSpanish_pd_comSize_" + token.id))
                            jsonDataLoc["CastilianSpanish_pd_comSize_" + token.id] = commentCount;
                        else
                            jsonDataLoc.Add("CastilianSpanish_pd_comSize_" + token.id, commentCount);

                        if (jsonDataLoc.ContainsKey("BrazilianPortuguese_pd_comSize_" + token.id))
                            jsonDataLoc["BrazilianPortuguese_pd_comSize_" + token.id] = commentCount;
                        else
                            jsonDataLoc.Add("BrazilianPortuguese_pd_comSize_" + token.id, commentCount);

                        if (jsonDataLoc.ContainsKey("Russian_pd_comSize_" + token.id))
                            jsonDataLoc["Russian_pd_comSize_" + token.id] = commentCount;
                        else
                            jsonDataLoc.Add("Russian_pd_comSize_" + token.id, commentCount);

                        if (jsonDataLoc.ContainsKey("French_pd_comSize_" + token.id))
                            jsonDataLoc["French_pd_comSize_" + token.id] = commentCount;
                        else
                            jsonDataLoc.Add("French_pd_comSize_" + token.id, commentCount);

                        if (jsonDataLoc.ContainsKey("SimplifiedChinese_pd_comSize_" + token.id))
                            jsonDataLoc["SimplifiedChinese_pd_comSize_" + token.id] = commentCount;
                        else
                            jsonDataLoc.Add("SimplifiedChinese_pd_comSize_" + token.id, commentCount);

                        if (jsonDataLoc.ContainsKey("Japanese_pd_comSize_" + token.id))
                            jsonDataLoc["Japanese_pd_comSize_" + token.id] = commentCount;
                        else
                            jsonDataLoc.Add("Japanese_pd_comSize_" + token.id, commentCount);

                        if (jsonDataLoc.ContainsKey("TraditionalChinese_pd_comSize_" + token.id))
                            jsonDataLoc["TraditionalChinese_pd_comSize_" + token.id] = commentCount;
                        else
                            jsonDataLoc.Add("TraditionalChinese_pd_comSize_" + token.id, commentCount);
                    }
                    // The key format matches the exporter; for node "4" and com 1 the English key
                    // is "English_pd_4_com_1text".
                    c1 = "Turkish_pd_" + token.id + "_com_" + com + "text";
                    c2 = "English_pd_" + token.id + "_com_" + com + "text";
                    c3 = "German_pd_" + token.id + "_com_" + com + "text";
                    c4 = "LATAM_pd_" + token.id + "_com_" + com + "text";
                    c5 = "CastilianSpanish_pd_" + token.id + "_com_" + com + "text";
                    c6 = "BrazilianPortuguese_pd_" + token.id + "_com_" + com + "text";
                    c7 = "Russian_pd_" + token.id + "_com_" + com + "text";
                    c8 = "French_pd_" + token.id + "_com_" + com + "text";
                    c9 = "SimplifiedChinese_pd_" + token.id + "_com_" + com + "text";
                    c10 = "Japanese_pd_" + token.id + "_com_" + com + "text";
                    c11 = "TraditionalChinese_pd_" + token.id + "_com_" + com + "text";

                    // remove quote
                    if (token.textTr.Length > 1)
                    {
                        if (token.textTr.Substring(0, 1) == "\"" && token.textTr.Substring(token.textTr.Length - 1, 1) == "\"")
                        {
                            token.textTr = token.textTr.Remove(0, 1);
                            token.textTr = token.textTr.Remove(token.textTr.Length-1, 1);
                            token.textTr = token.textTr.Replace("\"\"", "\"");
                        }
                    }
                    if (token.textEn.Length > 1)
                    {
                        if (token.textEn.Substring(0, 1) == "\"" && token.textEn.Substring(token.textEn.Length - 1, 1) == "\"")
                        {
                            token.textEn = token.textEn.Remove(0, 1);
                            token.textEn = token.textEn.Remove(token.textEn.Length - 1, 1);
                            token.textEn = token.textEn.Replace("\"\"", "\"");
                        }
                    }
                    if (token.textDe.Length > 1)
                    {
                        if (token.textDe.Substring(0, 1) == "\"" && token.textDe.Substring(token.textDe.Length - 1, 1) == "\"")
                        {
                            token.textDe = token.textDe.Remove(0, 1);
                            token.textDe = token.textDe.Remove(token.textDe.Length - 1, 1);
                            token.textDe = token.textDe.Replace("\"\"", "\"");
                        }
                    }
                    if (token.textEsUs.Length > 1)
                    {
                        if (token.textEsUs.Substring(0, 1) == "\"" && token.textEsUs.Substring(token.textEsUs.Length - 1, 1) == "\"")
                        {
                            token.textEsUs = token.textEsUs.Remove(0, 1);
                            token.textEsUs = token.textEsUs.Remove(token.textEsUs.Length - 1, 1);
                            token.textEsUs = token.textEsUs.Replace("\"\"", "\"");
                        }
                    }
                    if (token.textEsEs.Length > 1)
                    {
                        if (token.textEsEs.Substring(0, 1) == "\"" && token.textEsEs.Substring(token.textEsEs.Length - 1, 1) == "\"")
                        {
                            token.textEsEs = token.textEsEs.Remove(0, 1);
                            token.textEsEs = token.textEsEs.Remove(token.textEsEs.Length - 1, 1);
                            token.textEsEs = token.textEsEs.Replace("\"\"", "\"");
                        }
                    }
                    if (token.textPtBr.Length > 1)
                    {
                        if (token.textPtBr.Substring(0, 1) == "\"" && token.textPtBr.Substring(token.textPtBr.Length - 1, 1) == "\"")
                        {
                            token.textPtBr = token.textPtBr.Remove(0, 1);
                            token.textPtBr = token.textPtBr.Remove(token.textPtBr.Length - 1, 1);
                            token.textPtBr = token.textPtBr.Replace("\"\"", "\"");
                        }
                    }
                    if (token.textFr.Length > 1)
                    {
                        if (token.textFr.Substring(0, 1) == "\"" && token.textFr.Substring(token.textFr.Length - 1, 1) == "\"")
                        {
                            token.textFr = token.textFr.Remove(0, 1);
                            token.textFr = token.textFr.Remove(token.textFr.Length - 1, 1);
                            token.textFr = token.textFr.Replace("\"\"", "\"");
                        }
                    }
                    if (token.textRu.Length > 1)
                    {
                        if (token.textRu.Substring(0, 1) == "\"" && token.textRu.Substring(token.textRu.Length - 1, 1) == "\"")
                        {
                            token.textRu = token.textRu.Remove(0, 1);
                            token.textRu = token.textRu.Remove(token.textRu.Length - 1, 1);
                            token.textRu = token.textRu.Replace("\"\"", "\"");
                        }
                    }
                    if (token.textJa.Length > 1)
                    {
                        if (token.textJa.Substring(0, 1) == "\"" && token.textJa.Substring(token.textJa.Length - 1, 1) == "\"")
                        {
                            token.textJa = token.textJa.Remove(0, 1);
                            token.textJa = token.textJa.Remove(token.textJa.Length - 1, 1);
                            token.textJa = token.textJa.Replace("\"\"", "\"");
                        }
                    }
                    if (token.textZhCn.Length > 1)
                    {
                        if (token.textZhCn.Substring(0, 1) == "\"" && token.textZhCn.Substring(token.textZhCn.Length - 1, 1) == "\"")
                        {
                            token.textZhCn = token.textZhCn.Remove(0, 1);
                            token.textZhCn = token.textZhCn.Remove(token.textZhCn.Length - 1, 1);
                            token.textZhCn = token.textZhCn.Replace("\"\"", "\"");
                        }
                    }
                    if (token.textZhTw.Length > 1)
                    {
                        if (token.textZhTw.Substring(0, 1) == "\"" && token.textZhTw.Substring(token.textZhTw.Length - 1, 1) == "\"")
                        {
                            token.textZhTw = token.textZhTw.Remove(0, 1);
                            token.textZhTw = token.textZhTw.Remove(token.textZhTw.Length - 1, 1);
                            token.textZhTw = token.textZhTw.Replace("\"\"", "\"");
                        }
                    }
                    // Each language's text is inserted or overwritten, so a language missing from
                    // the JSON gains a key with the cell value, even an empty one.
                    if (jsonDataLoc.ContainsKey(c1))
                        jsonDataLoc[c1] = token.textTr;
                    else
                        jsonDataLoc.Add(c1, token.textTr);
                    if (jsonDataLoc.ContainsKey(c2))
                        jsonDataLoc[c2] = token.textEn;
                    else
                        jsonDataLoc.Add(c2, token.textEn);
                    if (jsonDataLoc.ContainsKey(c3))
                        jsonDataLoc[c3] = token.textDe;
                    else
                        jsonDataLoc.Add(c3, token.textDe);
                    if (jsonDataLoc.ContainsKey(c4))
                        jsonDataLoc[c4] = token.textEsUs;
                    else
                        jsonDataLoc.Add(c4, token.textEsUs);
                    if (jsonDataLoc.ContainsKey(c5))
                        jsonDataLoc[c5] = token.textEsEs;
                    else
                        jsonDataLoc.Add(c5, token.textEsEs);
                    if (jsonDataLoc.ContainsKey(c6))
                        jsonDataLoc[c6] = token.textPtBr;
                    else
                        jsonDataLoc.Add(c6, token.textPtBr);
                    if (jsonDataLoc.ContainsKey(c7))
                        jsonDataLoc[c7] = token.textRu;
                    else
                        jsonDataLoc.Add(c7, token.textRu);
                    if (jsonDataLoc.ContainsKey(c8))
                        jsonDataLoc[c8] = token.textFr;
                    else
                        jsonDataLoc.Add(c8, token.textFr);
                    if (jsonDataLoc.ContainsKey(c9))
                        jsonDataLoc[c9] = token.textZhCn;
                    else
                        jsonDataLoc.Add(c9, token.textZhCn);
                    if (jsonDataLoc.ContainsKey(c10))
                        jsonDataLoc[c10] = token.textJa;
                    else
                        jsonDataLoc.Add(c10, token.textJa);
                    if (jsonDataLoc.ContainsKey(c11))
                        jsonDataLoc[c11] = token.textZhTw;
                    else
                        jsonDataLoc.Add(c11, token.textZhTw);

                    // The same speaker value is written to the pTag key of every language,
                    // replacing any per-language tags.
                    c1 = "Turkish_pd_pTag_" + token.id;
                    c2 = "English_pd_pTag_" + token.id;
                    c3 = "German_pd_pTag_" + token.id;
                    c4 = "LATAM_pd_pTag_" + token.id;
                    c5 = "CastilianSpanish_pd_pTag_" + token.id;
                    c6 = "BrazilianPortuguese_pd_pTag_" + token.id;
                    c7 = "Russian_pd_pTag_" + token.id;
                    c8 = "French_pd_pTag_" + token.id;
                    c9 = "SimplifiedChinese_pd_pTag_" + token.id;
                    c10 = "Japanese_pd_pTag_" + token.id;
                    c11 = "TraditionalChinese_pd_pTag_" + token.id;

                    if (jsonDataLoc.ContainsKey(c1))
                        jsonDataLoc[c1] = token.speaker;
                    else
                        jsonDataLoc.Add(c1, token.speaker);
                    if (jsonDataLoc.ContainsKey(c2))
                        jsonDataLoc[c2] = token.speaker;
                    else
                        jsonDataLoc.Add(c2, token.speaker);
                    if (jsonDataLoc.ContainsKey(c3))
                        jsonDataLoc[c3] = token.speaker;
                    else
                        jsonDataLoc.Add(c3, token.speaker);
                    if (jsonDataLoc.ContainsKey(c4))
                        jsonDataLoc[c4] = token.speaker;
                    else
                        jsonDataLoc.Add(c4, token.speaker);
                    if (jsonDataLoc.ContainsKey(c5))
                        jsonDataLoc[c5] = token.speaker;
                    else
                        jsonDataLoc.Add(c5, token.speaker);
                    if (jsonDataLoc.ContainsKey(c6))
                        jsonDataLoc[c6] = token.speaker;
                    else
                        jsonDataLoc.Add(c6, token.speaker);
                    if (jsonDataLoc.ContainsKey(c7))
                        jsonDataLoc[c7] = token.speaker;
                    else
                        jsonDataLoc.Add(c7, token.speaker);
                    if (jsonDataLoc.ContainsKey(c8))
                        jsonDataLoc[c8] = token.speaker;
                    else
                        jsonDataLoc.Add(c8, token.speaker);
                    if (jsonDataLoc.ContainsKey(c9))
                        jsonDataLoc[c9] = token.speaker;
                    else
                        jsonDataLoc.Add(c9, token.speaker);
                    if (jsonDataLoc.ContainsKey(c10))
                        jsonDataLoc[c10] = token.speaker;
                    else
                        jsonDataLoc.Add(c10, token.speaker);
                    if (jsonDataLoc.ContainsKey(c11))
                        jsonDataLoc[c11] = token.speaker;
                    else
                        jsonDataLoc.Add(c11, token.speaker);
                }

                //3rd party and new keys
                if (jsonDataLoc.ContainsKey("Turkish_playerDiags"))
                {
                    int nodeCount = (int)(long)jsonDataLoc["Turkish_playerDiags"];
                    if (!jsonDataLoc.ContainsKey("English_playerDiags"))
                        jsonDataLoc.Add("English_playerDiags", nodeCount);
                    if (!jsonDataLoc.ContainsKey("German_playerDiags"))
                        jsonDataLoc.Add("German_playerDiags", nodeCount);
                    if (!jsonDataLoc.ContainsKey("LATAM_playerDiags"))
                        jsonDataLoc.Add("LATAM_playerDiags", nodeCount);
                    if (!jsonDataLoc.ContainsKey("CastilianSpanish_playerDiags"))
                        jsonDataLoc.Add("CastilianSpanish_playerDiags", nodeCount);
                    if (!jsonDataLoc.ContainsKey("BrazilianPortuguese_playerDiags"))
                        jsonDataLoc.Add("BrazilianPortuguese_playerDiags", nodeCount);
                    if (!jsonDataLoc.ContainsKey("Russian_playerDiags"))
                        jsonDataLoc.Add("Russian_playerDiags", nodeCount);
                    if (!jsonDataLoc.ContainsKey("French_playerDiags"))
                        jsonDataLoc.Add("French_playerDiags", nodeCount);
                    if (!jsonDataLoc.ContainsKey("SimplifiedChinese_playerDiags"))
                        jsonDataLoc.Add("SimplifiedChinese_playerDiags", nodeCount);
                    if (!jsonDataLoc.ContainsKey("Japanese_playerDiags"))
                        jsonDataLoc.Add("Japanese_playerDiags", nodeCount);
                    if (!jsonDataLoc.ContainsKey("TraditionalChinese_playerDiags"))
                        jsonDataLoc.Add("TraditionalChinese_playerDiags", nodeCount);
                }

                //Write to json file
                if (jsonDataLoc != null)
                {
                    // The updated dictionary is written once per dialogue, after all of its rows
                    // have been applied.
                    VIDE_Data.SerializeHelper.WriteToFile_Loc(jsonDataLoc, "LOC_" + fname + ".json");
                    Debug.Log(fname);
                }
            }
        }
    }

    /// <summary>
    /// Each row in the csv data file will be represented by this class.
    /// </summary>
    private class ExcelRow
    {
        /// <summary>
        /// fileName and id come from the first CSV cell; id is the node index, plus "_1" for a
        /// node's second comment row.
        /// </summary>
        public string fileName;
        public string id;
        public string speaker;
        /// <summary>
        /// Left empty by the export and read by the import, but never stored in the JSON.
        /// </summary>
        public string comment;
        public string textTr;
        public string textEn;
        public string textDe;
        public string textEsUs;//LATAM
        public string textEsEs;//Spain
        public string textPtBr;//brasilian portuguese
        public string textFr;
        public string textRu;
        public string textJa;
        public string textZhCn;
        public string textZhTw;

        /// <summary>
        /// Field order here must match the CSV header and the element indexes used by
        /// ImportFromExcel; null fields become empty cells.
        /// </summary>
        public string WriteToRow()
        {
            return fileName + ":" + id + "|" + speaker + "|" + comment + "|" + textTr + "|" + textEn + "|" + textDe + "|" + textEsUs + "|" + textEsEs + "|" + textPtBr +
                "|" + textRu + "|" + textFr + "|" + textZhCn + "|" + textJa + "|" + textZhTw;
        }

        /// <summary>
        /// Counts words in the Turkish text only. An empty string or "..." counts as 0. Split()
        /// with no separator breaks on whitespace and keeps empty entries, so "a b" gives 2 while
        /// "a  b" with two spaces gives 3.
        /// </summary>
        public int CountWords()
        {
            string s = textTr.Trim();

            if (s.Length <= 0)
                return 0;

            if (s == "...")
                return 0;

            return s.Split().Length;
        }
    }
}
