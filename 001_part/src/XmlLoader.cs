/// <summary>
/// DialogueData keeps one of these but calls nothing on it: dialogues are read from their JSON
/// files by the dialogue runtime.
/// </summary>
public class XmlLoader
{
}
