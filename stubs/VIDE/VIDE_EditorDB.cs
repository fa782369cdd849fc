// Stand-in for VIDE's editor database (VIDE_EditorDB): the plugin's root folder and the node and
// comment types of a dialogue graph, which VD2 also uses at run time.
using System.Collections.Generic;

public static class VIDE_EditorDB
{
    public static string videRoot = "Assets/Plugins/VIDE";

    /// <summary>One node: a player choice node (isPlayer) or a speaker's line, with its comments.</summary>
    public class DialogueNode
    {
        public int ID;
        public bool isPlayer;
        public string playerTag = "";
        public List<Comment> comment = new List<Comment>();
    }

    /// <summary>One comment of a node: its text and the node it leads to (null ends the dialogue).</summary>
    public class Comment
    {
        public string text = "";
        public DialogueNode outNode;
    }
}
