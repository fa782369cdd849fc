// Stand-in for VIDE's dialogue runtime (namespace VIDE_Data): a working replacement. VD2 loads a
// dialogue's JSON file and walks its nodes; VD holds the localization settings; SerializeHelper reads
// and writes the dialogue files, in the same flat key format that VIDE_Excel reads and writes.
//
// Dialogue file, <videRoot>/Resources/Dialogues/<name>.json (j is the node's position, k its comment):
//   "playerDiags": node count          "startPoint": ID of the start node (missing: the first node)
//   "pd_ID_j": node ID                 "pd_isp_j": true for a player choice node
//   "pd_pTag_j": speaker tag           "pd_comSize_j": comment count
//   "pd_j_com_Ktext": comment text     "pd_j_com_KoutNode": ID of the node the comment leads to
//                                       (missing or -1: the dialogue ends there)
// Localized text, <videRoot>/Resources/Localized/LOC_<name>.json: the same keys with a "<Language>_"
// prefix, e.g. "German_pd_3_com_0text". It is used when VD.localizationEnabledSET is on and a language
// is set; a key it lacks falls back to the dialogue file's text.
using System.Collections.Generic;
using System.IO;
using MiniJSON_VIDE;
using UnityEngine;
using DialogueNode = VIDE_EditorDB.DialogueNode;
using Comment = VIDE_EditorDB.Comment;

namespace VIDE_Data
{
    /// <summary>Localization settings and the cache of loaded dialogues.</summary>
    public static class VD
    {
        public static bool localizationEnabledSET;

        internal static string currentLanguage = "";
        internal static readonly Dictionary<string, Diags> loaded = new Dictionary<string, Diags>();

        /// <summary>Drops the loaded dialogues and reads all dialogue files again.</summary>
        public static void FetchDiags()
        {
            loaded.Clear();
            LoadAll();
        }

        /// <summary>The language's name without spaces, e.g. "SimplifiedChinese": the key prefix of the localized files.</summary>
        public static void SetCurrentLanguage(string language)
        {
            currentLanguage = language ?? "";
        }

        internal static void LoadAll()
        {
            string folder = SerializeHelper.Folder("Dialogues");
            if (!Directory.Exists(folder)) { return; }

            foreach (string path in Directory.GetFiles(folder, "*.json"))
            {
                Get(Path.GetFileNameWithoutExtension(path));
            }
        }

        /// <summary>The dialogue by name, loaded on first use; null when there is no such file.</summary>
        internal static Diags Get(string name)
        {
            Diags diag;
            if (loaded.TryGetValue(name, out diag)) { return diag; }

            string file = SerializeHelper.FilePath(name);
            if (!File.Exists(file)) { return null; }

            diag = new Diags(name, File.ReadAllText(file), null);
            loaded[name] = diag;
            return diag;
        }
    }

    /// <summary>A dialogue: its name and its nodes (built from its JSON text when not given).</summary>
    public class Diags
    {
        internal string name;
        internal List<DialogueNode> nodes;
        internal int startID = -1;

        private Dictionary<string, object> loc;
        private bool locRead;

        public Diags(string name, string json, List<DialogueNode> nodes)
        {
            this.name = name;
            this.nodes = nodes ?? new List<DialogueNode>();
            if (nodes == null && !string.IsNullOrEmpty(json)) { Build(DiagJson.Deserialize(json) as Dictionary<string, object>); }
        }

        private void Build(Dictionary<string, object> data)
        {
            if (data == null || !data.ContainsKey("playerDiags")) { return; }

            int count = ToInt(data["playerDiags"], 0);
            List<int> targets = new List<int>();
            for (int j = 0; j < count; j++)
            {
                DialogueNode node = new DialogueNode();
                node.ID = ToInt(Value(data, "pd_ID_" + j), j);
                node.isPlayer = (Value(data, "pd_isp_" + j) as bool?) ?? false;
                node.playerTag = (Value(data, "pd_pTag_" + j) as string) ?? "";
                int comSize = ToInt(Value(data, "pd_comSize_" + j), 0);
                for (int k = 0; k < comSize; k++)
                {
                    Comment c = new Comment();
                    c.text = (Value(data, "pd_" + j + "_com_" + k + "text") as string) ?? "";
                    node.comment.Add(c);
                    targets.Add(ToInt(Value(data, "pd_" + j + "_com_" + k + "outNode"), -1));
                }
                nodes.Add(node);
            }

            // Links are set once all nodes exist.
            int t = 0;
            foreach (DialogueNode node in nodes)
            {
                foreach (Comment c in node.comment) { c.outNode = Find(targets[t++]); }
            }

            startID = data.ContainsKey("startPoint") ? ToInt(data["startPoint"], -1) : (nodes.Count > 0 ? nodes[0].ID : -1);
        }

        internal DialogueNode Find(int id)
        {
            foreach (DialogueNode node in nodes)
            {
                if (node.ID == id) { return node; }
            }
            return null;
        }

        /// <summary>The localized value of a key (without the language prefix), or null when there is none.</summary>
        internal string Localized(string key)
        {
            if (!VD.localizationEnabledSET || VD.currentLanguage.Length == 0) { return null; }
            if (!locRead)
            {
                locRead = true;
                loc = SerializeHelper.ReadFromFile("LOC_" + name) as Dictionary<string, object>;
            }
            return loc == null ? null : Value(loc, VD.currentLanguage + "_" + key) as string;
        }

        private static object Value(Dictionary<string, object> data, string key)
        {
            object value;
            return data.TryGetValue(key, out value) ? value : null;
        }

        private static int ToInt(object value, int fallback)
        {
            if (value is long || value is int || value is double) { return System.Convert.ToInt32(value); }
            return fallback;
        }
    }

    /// <summary>
    /// Runs one dialogue: BeginDialogue goes to the start node, Next follows the current node's first
    /// comment, SetNode jumps to a node by ID. Past a comment that leads nowhere the node data has isEnd set.
    /// </summary>
    public class VD2
    {
        /// <summary>What the game reads of a node; with isEnd set, nodeID is -1 and there are no comments.</summary>
        public class NodeData
        {
            public bool isEnd;
            public bool isPlayer;
            public int nodeID = -1;
            public string tag = "";
            public string[] comments = new string[0];
            public Comment[] creferences;
        }

        private Diags diag;
        private DialogueNode current;

        public void PreloadAllDialogues()
        {
            VD.LoadAll();
            Debug.Log("[dialogue] preloaded " + VD.loaded.Count + " dialogues");
        }

        public NodeData BeginDialogue(VIDE_Assign assign)
        {
            diag = VD.Get(assign.assignedDialogue);
            if (diag == null)
            {
                Debug.LogError("[dialogue] no dialogue file for '" + assign.assignedDialogue + "'");
                current = null;
                return MakeNode(null, true);
            }

            current = diag.Find(diag.startID);
            Debug.Log("[dialogue] begin " + diag.name + " at node " + (current != null ? current.ID : -1));
            return MakeNode(current, true);
        }

        public NodeData Next()
        {
            current = Following();
            return MakeNode(current, true);
        }

        /// <summary>The node that Next would go to; keepCurrent false also moves there, as Next does.</summary>
        public NodeData GetNext(bool keepCurrent, bool localized = true)
        {
            DialogueNode next = Following();
            if (!keepCurrent) { current = next; }
            return MakeNode(next, localized);
        }

        public NodeData SetNode(int nodeID)
        {
            current = diag != null ? diag.Find(nodeID) : null;
            if (current == null) { Debug.LogError("[dialogue] no node " + nodeID + (diag != null ? " in " + diag.name : "")); }
            return MakeNode(current, true);
        }

        private DialogueNode Following()
        {
            if (current == null || current.comment.Count == 0) { return null; }
            return current.comment[0].outNode;
        }

        private NodeData MakeNode(DialogueNode node, bool localized)
        {
            NodeData data = new NodeData();
            if (node == null)
            {
                data.isEnd = true;
                return data;
            }

            int j = diag.nodes.IndexOf(node);
            data.nodeID = node.ID;
            data.isPlayer = node.isPlayer;
            data.tag = (localized ? diag.Localized("pd_pTag_" + j) : null) ?? node.playerTag;
            data.creferences = node.comment.ToArray();
            data.comments = new string[node.comment.Count];
            for (int k = 0; k < node.comment.Count; k++)
            {
                data.comments[k] = (localized ? diag.Localized("pd_" + j + "_com_" + k + "text") : null) ?? node.comment[k].text;
            }
            return data;
        }
    }

    /// <summary>Reads and writes the dialogue JSON files under VIDE_EditorDB.videRoot/Resources.</summary>
    public static class SerializeHelper
    {
        public static TextAsset[] files = new TextAsset[0];
        public static TextAsset[] filesLoc = new TextAsset[0];

        /// <summary>Reads Dialogues/&lt;name&gt;.json, or Localized/&lt;name&gt;.json for a "LOC_" name; null when missing.</summary>
        public static object ReadFromFile(string name)
        {
            string file = FilePath(name);
            return File.Exists(file) ? DiagJson.Deserialize(File.ReadAllText(file)) : null;
        }

        /// <summary>Writes a localized dialogue to Localized/&lt;fileName&gt; (the name includes ".json").</summary>
        public static void WriteToFile_Loc(Dictionary<string, object> data, string fileName)
        {
            string folder = Folder("Localized");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, fileName), DiagJson.Serialize(data));
        }

        internal static string Folder(string sub)
        {
            return Path.Combine(Application.dataPath, "..", VIDE_EditorDB.videRoot, "Resources", sub);
        }

        internal static string FilePath(string name)
        {
            return Path.Combine(Folder(name.StartsWith("LOC_") ? "Localized" : "Dialogues"), name + ".json");
        }
    }
}
