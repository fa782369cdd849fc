// Stand-in for VIDE's VIDE_Assign component: names the dialogue that an object starts.
using UnityEngine;

public class VIDE_Assign : MonoBehaviour
{
    /// <summary>The dialogue's name: its file is Resources/Dialogues/&lt;name&gt;.json under VIDE_EditorDB.videRoot.</summary>
    public string assignedDialogue = "";
}
