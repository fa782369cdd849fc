/*
 * Plays player and weapon sound effects through the scene's sound controller. Each public method
 * fetches the Player on this same object once, then passes the player's position to the matching
 * method on sceneController.soundScript. The methods take no arguments, so each sound gets its own
 * method. The portal sound is skipped while the player is in a portal trampoline.
 */
using UnityEngine;

public class PlayerSound : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by SetInitials, so the sound methods work whenever they are first called, with
    /// no Awake needed.
    /// </summary>
    private Player player;

    private void SetInitials ()
    {
        // The first call resolves the Player; later calls return immediately.
        if (player != null)
        {
            return;
        }

        // GetComponent on this object means player.transform and transform are the same, so the AP
        // methods below use the same position as the others.
        player = GetComponent<Player>();
    }

    public void Play_Sound_Dodge ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Player_Dodge(player.transform.position);
    }

    public void Play_Sound_DodgeAir()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Player_DodgeAir(player.transform.position);
    }

    public void Play_Sound_Jump ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Player_Jump(player.transform.position);
    }

    public void Play_Sound_Jump2 ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Player_Jump2(player.transform.position);
    }

    public void Play_Sound_Land ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Player_Land(player.transform.position);
    }

    public void Play_Sound_Kick ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Player_Kick(player.transform.position);
    }

    public void Play_Sound_Hammer_Swing ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Hammer_Swing(player.transform.position);
    }

    public void Play_Sound_Hammer_HitBomb ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Hammer_HitBomb(player.transform.position);
    }

    public void Play_Sound_Hammer_HitEnemy ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Hammer_HitEnemy(player.transform.position);
    }

    public void Play_Sound_Hammer_HitIron_Weak ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Hammer_HitIron_Weak(player.transform.position);
    }

    public void Play_Sound_Hammer_HitIron ()
    {
        SetInitials();

        // The method name drops "Strong", but it forwards to the strong iron-hit sound.
        player.sceneController.soundScript.Play_Hammer_HitIron_Strong(player.transform.position);
    }

    public void Play_Sound_Hammer_Take ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Hammer_Take(player.transform.position);
    }

    public void Play_Sound_Katana_Swing ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Katana_Swing(player.transform.position);
    }

    public void Play_Sound_Katana_HitEnemy ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_Katana_HitEnemy(player.transform.position);
    }

    public void Play_Sound_Portal_PlayerGo()
    {
        SetInitials();

        // The portal-enter sound is suppressed while the Player reports being in a portal
        // trampoline.
        if (player.inPortalTrampoline)
        {
            return;
        }

        player.sceneController.soundScript.Play_Portal_PlayerGo(player.transform.position);
    }

    public void Play_Sound_AP_Charge()
    {
        SetInitials();

        // Uses this component's transform, which is the player's own transform because the Player
        // was found on this object.
        player.sceneController.soundScript.Play_AP_Charge(transform.position);
    }

    public void Play_Sound_AP_CoinCharge ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_AP_CoinCharge(transform.position);
    }

    public void Play_Sound_AP_GravityHit ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_AP_GravityHit(transform.position);
    }

    public void Play_Sound_AP_WrestlerSwing ()
    {
        SetInitials();

        player.sceneController.soundScript.Play_AP_WrestlerSwing(transform.position);
    }
}
