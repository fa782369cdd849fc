using UnityEngine;

public class EnemySound : MonoBehaviour
{
    [Header("Parent")]
    [SerializeField] private Enemy eScript;

    [Header("Component")]
    [SerializeField] private SoundParent soundParent;

    // Sound
    private FMOD.Studio.EventInstance soundInstance_Walk;

    #region Sound

    /// <summary>
    /// Enemy sound - Walking
    /// </summary>
    /// <param name="state"></param>
    public void Sound_Walk(bool state)
    {
        // Initials are forced here so this may run before the enemy and scene are set up.
        eScript.SetInitials();
        eScript.sceneController.SetInitials();

        // Level changing
        if (eScript.sceneController.lvlScript.sceneChanging) { return; }

        // Already activated
        if (state && soundInstance_Walk.isValid()) { return; }

        // Setting up
        GetSoundController().StopEventInstance(soundInstance_Walk);

        if (state)
        {
            // Flying Robot
            if (eScript.type == EnemyType.FlyingRobot
                || eScript.type == EnemyType.DroneWatcher)
            {
                // Only flying types have a movement sound; other types stay silent.
                soundInstance_Walk = GetSoundController().Play_EnemyFlyingRobot_Move(soundParent.gameObject);
            }
        }
    }

    /// <summary>
    /// Enemy sound - Change direction
    /// </summary>
    public void Sound_ChangDirection()
    {
        // Flying Robot
        if (eScript.type == EnemyType.FlyingRobot || eScript.type == EnemyType.DroneWatcher)
        {
            GetSoundController().Play_EnemyFlyingRobot_ChangeDirection(eScript.transform.position);
        }
    }

    /// <summary>
    /// Stop All Enemy Sounds
    /// </summary>
    public void Stop_AllSounds()
    {
        GetSoundController().StopEventInstance(soundInstance_Walk);
    }
    #endregion

    #region Get Component

    /// <returns>Enemy Hit SoundController Component </returns>
    public SoundController GetSoundController()
    {
        return eScript.sceneController.soundScript;
    }
    #endregion
}
