/*
 * Holds the string names used to read dialogue XML: element names, @-prefixed attribute names, and
 * attribute values such as normal, question, npc or neutral.
 */
using UnityEngine;

public static class ConstantsDialogue
{
    public const string Dialogue = "Dialogue";
    /// <summary>
    /// The leading @ is XPath attribute syntax, so these names select attributes rather than
    /// elements.
    /// </summary>
    public const string DialogueID = "@id";
    public const string DialogueType = "@type";
    public const string Normal = "normal";
    public const string Question = "question";
    public const string Choice = "choice";
    public const string BoxType = "@boxType";
    public const string NPC = "npc";
    public const string Scene = "scene";

    public const string Portrait = "@portrait";
    public const string Mood = "@mood";
    public const string Neutral = "neutral";


    public const string End = "@end";


    public const string Line = "Line";

    public const string Options = "Options";
    public const string Option = "Option";
    public const string XmlDialogueDestination = "@destination";
}
