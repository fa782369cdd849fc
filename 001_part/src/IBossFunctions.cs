/// <summary>
/// Contract for bosses to react when the fight moves to a given numbered phase.
/// </summary>
public interface IBossFunctions
{
    public void NewPhase(int phase);
}
