/*
 * Plays FMOD Studio events for music, ambience and sound effects, and takes its volumes from the
 * saved audio settings. A sound effect takes one of three paths. A call with no position plays a
 * one-shot at the origin. A call with a Vector3 plays a one-shot with z moved to the camera's z. A
 * call with a GameObject creates an instance, adds it to list_sfxInstance, starts and releases it,
 * and returns the handle so the caller can stop it. Music lives in musicInstance and ambience in
 * dicAmbientInstance; their volumes drop while onMenu is set, and sound effect volumes do not.
 * BeforeChangeScene stops and forgets the tracked effects, and Restart stops the music and
 * ambience.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    [Header("Type")]
    [HideInInspector] public MusicType activeMusicType;

    [Header("Music")]
    [SerializeField] MusicType_SoundDetailDictionary listMusic;

    [Header("Ambient")]
    [SerializeField] AmbientType_SoundDetailDictionary listAmbient;

    [Header("Short Music Effect")]
    [SerializeField] EventReference event_EnemyIntro;

    [Header("Player")]
    [SerializeField] EventReference event_PlayerRun;
    [SerializeField] EventReference event_PlayerWalk;
    [SerializeField] EventReference event_PlayerDodge;
    [SerializeField] EventReference event_PlayerDodgeAir;
    [SerializeField] EventReference event_PlayerJump;
    [SerializeField] EventReference event_PlayerJump2;
    [SerializeField] EventReference event_PlayerLand;
    [SerializeField] EventReference event_Player_Kick;
    [SerializeField] EventReference event_PlayerDamaged;
    [SerializeField] EventReference event_Electric_PlayerDamaged;

    [Header("Anomaly Power")]
    [SerializeField] EventReference event_AP_Charge;
    [SerializeField] EventReference event_AP_CoinCharge;
    [SerializeField] EventReference event_AP_CoinFire;
    [SerializeField] EventReference event_AP_GravityHit;
    [SerializeField] EventReference event_AP_WrestlerSwing;
    [SerializeField] EventReference event_AP_WrestlerHit;

    [Header("Effect")]
    [SerializeField] EventReference event_PistolFire;
    [SerializeField] EventReference event_ShotgunFire;
    [SerializeField] EventReference event_RevolverFire;
    [SerializeField] EventReference event_ThrowBoomerang;
    [SerializeField] EventReference event_Throw_ThrowableObj;
    [SerializeField] EventReference event_Cut;
    [SerializeField] EventReference event_LaserFire;
    [SerializeField] EventReference event_ShotgunReload;
    [SerializeField] EventReference event_BulletEmpty;
    [SerializeField] EventReference event_RangedCombo_Before;
    [SerializeField] EventReference event_RangedCombo_After;
    /// <summary>
    /// PlayMeleeSwing indexes this list with the caller's index, so every index used must be below
    /// Count.
    /// </summary>
    [SerializeField] List<EventReference> eventList_MeleeSwing;
    /// <summary>
    /// Indexed by combo minus one, so combo 1 plays element 0 and the list needs as many entries as
    /// the highest combo number.
    /// </summary>
    [SerializeField] List<EventReference> eventList_Melee;
    [SerializeField] List<EventReference> eventList_Melee_Metal;
    [SerializeField] EventReference event_HitMarker;
    [SerializeField] EventReference event_HealthGain;
    [SerializeField] EventReference event_NewWeapon_Pistol;
    [SerializeField] EventReference event_NewWeapon_Revolver;
    [SerializeField] EventReference event_NewWeapon_Shotgun;
    [SerializeField] EventReference event_AmmoTake;
    [SerializeField] EventReference event_Boomerang_Available;
    [SerializeField] EventReference event_Boomerang_Unavailable;
    [SerializeField] EventReference event_DisguiseOn;
    [SerializeField] EventReference event_DisguiseOff;
    [SerializeField] EventReference event_HeartBeat;
    [SerializeField] EventReference event_Activation;

    [Header("Shield")]
    [SerializeField] EventReference event_ShieldOpen;
    [SerializeField] EventReference event_ShieldBreak;
    [SerializeField] EventReference event_ShieldBlock;
    [SerializeField] EventReference event_ShieldParry;

    [Header("Hammer")]
    [SerializeField] EventReference event_HammerSwing;
    [SerializeField] EventReference event_HammerHitEnemy;
    [SerializeField] EventReference event_HammerHitBomb;
    [SerializeField] EventReference event_HammerHitIron_Weak;
    [SerializeField] EventReference event_HammerHitIron_Strong;
    [SerializeField] EventReference event_HammerTake;

    [Header("Katana")]
    [SerializeField] EventReference event_KatanaSwing;
    [SerializeField] EventReference event_KatanaHitEnemy;

    [Header("Enemy")]
    [SerializeField] EventReference event_Enemy_MeleeSwing;
    [SerializeField] EventReference event_Enemy_MeleeSwing_Kick;
    [SerializeField] EventReference event_Enemy_MeleeHit;
    [SerializeField] EventReference event_Enemy_MeleeHit_Kick;
    [SerializeField] EventReference event_PistolFire_Enemy;
    [SerializeField] EventReference event_ShotgunFire_Enemy;
    [SerializeField] EventReference event_RevolverFire_Enemy;
    [SerializeField] EventReference event_BeforeAttack_Enemy;
    [SerializeField] EventReference event_Enemy_Dodge;
    [SerializeField] EventReference event_Enemy_ShieldAbsorb;
    [SerializeField] EventReference event_Enemy_ShieldDamage;
    [SerializeField] EventReference event_Enemy_ShieldBreak;
    [SerializeField] EventReference event_Enemy_Deflect;
    [SerializeField] EventReference event_Enemy_Transform;

    [SerializeField] EventReference event_EnemyDamaged;
    [SerializeField] EventReference event_EnemyDamaged_Electric;
    
    [SerializeField] EventReference event_ExplodeEnemy;
    [SerializeField] EventReference event_EnemyBoomer_Explode;
    [SerializeField] EventReference event_EnemyBoomer_ExplodePrepare;
    [SerializeField] EventReference event_EnemyBoomer_ExplodeWarning;

    [Header("Enemy - Flying Robot")]
    [SerializeField] EventReference event_Enemy_FlyingRobot_Move;
    [SerializeField] EventReference event_Enemy_FlyingRobot_ChangeDirection;
    [SerializeField] EventReference event_Enemy_FlyingRobot_Laser;
    [SerializeField] EventReference event_Enemy_FlyingRobot_LaserDamageLoop;
    [SerializeField] EventReference event_Enemy_FlyingRobot_RevealPlayer;
    [SerializeField] EventReference event_Enemy_FlyingRobot_HealthStart;
    [SerializeField] EventReference event_Enemy_FlyingRobot_HealthLoop;
    [SerializeField] EventReference event_Enemy_FlyingRobot_HealthFinish;

    [Header("NPC - Tied Man")]
    [SerializeField] EventReference event_NPC_TiedMan_Kicked;
    
    [Header("Bomb")]
    [SerializeField] EventReference event_Bomb_ActivatedLoop;
    [SerializeField] EventReference event_Bomb_Explode;
    [SerializeField] EventReference event_Bomb_Target_ActivatedLoop;
    [SerializeField] EventReference event_Bomb_Target_Explode;

    [Header("Portal")]
    [SerializeField] EventReference event_Portal_Open;
    [SerializeField] EventReference event_Portal_PlayerGo;
    [SerializeField] EventReference event_PortalTrampoline_Activate;
    [SerializeField] EventReference event_PortalTrampoline_Jump;
    [SerializeField] EventReference event_PortalTrampoline_BackToPlayer;
    [SerializeField] EventReference event_Teleport_Quick;
    [SerializeField] EventReference event_LevelEnd;
    [SerializeField] EventReference event_LevelRestart;
    [SerializeField] EventReference event_GameOver;
    [SerializeField] EventReference event_GravityChange;

    [Header("Time")]
    [SerializeField] EventReference event_Time_Break;
    [SerializeField] EventReference event_TimeStone_Break;
    [SerializeField] EventReference event_TimeStone_Merge;

    [Header("Merge Effect")]
    [SerializeField] EventReference event_Merge_Merging;
    [SerializeField] EventReference event_Merge_Complete;

    [Header("Object Effect - Breakable")]
    [SerializeField] EventReference event_BreakableObj_Break;
    [SerializeField] EventReference event_BreakableObj_GlassBreak;
    [SerializeField] EventReference event_BreakableObj_Bin;
    [SerializeField] EventReference event_BreakableObj_Jukebox;
    [SerializeField] EventReference event_BreakableObj_VendingMachine;
    [SerializeField] EventReference event_BreakableObj_Arcade;

    [Header("Object Effect - Station")]
    [SerializeField] EventReference event_StationObj_PanelElectric;
    [SerializeField] EventReference event_StationObj_PanelElectricBig;
    [SerializeField] EventReference event_StationObj_PC;

    [Header("Object Effect - Station")]
    [SerializeField] EventReference event_Capsule_Fall;
    [SerializeField] EventReference event_Capsule_ShakeLoop;
    [SerializeField] EventReference event_Capsule_Activate;

    [Header("Object Effect")]
    [SerializeField] EventReference event_Coin_Big;
    [SerializeField] EventReference event_Explode;
    [SerializeField] EventReference event_Zeppelin_Explode;
    [SerializeField] EventReference event_Zeppelin_Intro;
    [SerializeField] EventReference event_Alarm;
    [SerializeField] EventReference event_DroidCam_Loop;
    [SerializeField] EventReference event_Fan_Loop;
    [SerializeField] EventReference event_Chest_Open;
    [SerializeField] EventReference event_Merchant_Off;
    /// <summary>
    /// Play_CarFly picks one of these at random, so the list must hold at least one entry.
    /// </summary>
    [SerializeField] List<EventReference> eventList_CarFly;
    [SerializeField] EventReference event_CarFly_Police;
    [SerializeField] EventReference event_Train_Fast;
    [SerializeField] EventReference event_Train_Stop;

    [Header("Platform Effect")]
    [SerializeField] EventReference event_HallPlatformBreakIn;
    [SerializeField] EventReference event_PlatformCrush_ToCrush;
    [SerializeField] EventReference event_PlatformCrush_Crush;
    [SerializeField] EventReference event_PlatformPressure_MoveBack;
    [SerializeField] EventReference event_Platform_Move;

    [Header("Electric Effect")]
    [SerializeField] EventReference event_ElectricLoop;
    [SerializeField] EventReference event_ElectricOff;
    [SerializeField] EventReference event_Electric_DirectionChange;

    [Header("Venom Effect")]
    [SerializeField] EventReference event_VenomSmoke_Begin;
    [SerializeField] EventReference event_VenomSmoke_End;

    [Header("Elevator Effect")]
    [SerializeField] EventReference event_Elevator_MoveLoop;
    [SerializeField] EventReference event_Elevator_Start;
    [SerializeField] EventReference event_Elevator_Stop;
    [SerializeField] EventReference event_Elevator_WeightStart;
    [SerializeField] EventReference event_Elevator_WeightLoop;
    [SerializeField] EventReference event_Elevator_WeightWarning;

    [Header("Elevator - Cinematic")]
    [SerializeField] EventReference event_ElevatorADCinematic_ADHit;
    [SerializeField] EventReference event_ElevatorADCinematic_ElevatorBeforeFall;
    [SerializeField] EventReference event_ElevatorADCinematic_ElevatorFall;
    [SerializeField] EventReference event_ElevatorADCinematic_ElevatorStop;
    [SerializeField] EventReference event_ElevatorADCinematic_ElevatorWarning;
    [SerializeField] EventReference event_ElevatorADCinematic_PlayerFalling;
    [SerializeField] EventReference event_ElevatorADCinematic_PlayerHitElevator;

    [Header("Projectile Btn Effect")]
    [SerializeField] EventReference event_ProjectileBtn_On;

    [Header("Door")]
    [SerializeField] EventReference event_Door_Open;
    [SerializeField] EventReference event_Door_Close;

    [Header("Killzone")]
    [SerializeField] EventReference event_Killzone_Crush;

    [Header("Boss - Gravity Anomaly Effect")]
    [SerializeField] EventReference event_BossGA_Entrance;
    [SerializeField] EventReference event_BossGA_ExplodePrepare;
    [SerializeField] EventReference event_BossGA_ExplodePrepare2;
    [SerializeField] EventReference event_BossGA_ExplodeWarning;
    [SerializeField] EventReference event_BossGA_Explode;
    [SerializeField] EventReference event_BossGA_TakeHit;
    [SerializeField] EventReference event_BossGA_Die;
    [SerializeField] EventReference event_BossGA_GravityChange;
    [SerializeField] EventReference event_BossGA_Lights;

    [Header("Boss - Wrestler Effect")]
    [SerializeField] EventReference event_BossWrestler_Attack;
    [SerializeField] EventReference event_BossWrestler_AttackLong;
    [SerializeField] EventReference event_BossWrestler_MeleePunch_Yellow;
    [SerializeField] EventReference event_BossWrestler_MeleePunch_Red;
    [SerializeField] EventReference event_BossWrestler_HitToPlayer;
    [SerializeField] EventReference event_BossWrestler_Jump;
    [SerializeField] EventReference event_BossWrestler_HitGround;
    [SerializeField] EventReference event_BossWrestler_WarningRed;
    [SerializeField] EventReference event_BossWrestler_Destruction;
    [SerializeField] EventReference event_BossWrestler_HeroLand;
    [SerializeField] EventReference event_BossWrestler_HeroLandCrowd;

    [Header("Boss - Alpha Defender")]
    [SerializeField] EventReference event_Ad_CoinCharge;
    [SerializeField] EventReference event_Ad_CoinFire;
    [SerializeField] EventReference event_Ad_Dodge;
    [SerializeField] EventReference event_Ad_Melee;
    [SerializeField] EventReference event_Ad_Fire;
    [SerializeField] EventReference event_Ad_Jump;
    [SerializeField] EventReference event_Ad_JumpFire;
    [SerializeField] EventReference event_Ad_FireWarning;
    [SerializeField] EventReference event_Ad_GunMove;
    [SerializeField] EventReference event_Ad_GunMove2;

    [Header("Boss - Hand of Boss Effect")]
    [SerializeField] EventReference event_HandOfBoss_ToCrush;
    [SerializeField] EventReference event_HandOfBoss_Crush;
    [SerializeField] EventReference event_HandOfBoss_PortalOn;
    [SerializeField] EventReference event_HandOfBoss_PortalOff;

    [Header("Boss - Antagonist")]
    [SerializeField] EventReference event_Ant_Dodge;
    [SerializeField] EventReference event_Ant_DodgeFly;
    [SerializeField] EventReference event_Ant_Fire;
    [SerializeField] EventReference event_Ant_FireBig;
    [SerializeField] EventReference event_Ant_Jump;
    [SerializeField] EventReference event_Ant_JumpAttackPrep;
    [SerializeField] EventReference event_Ant_Land;
    [SerializeField] EventReference event_Ant_Warning;
    [SerializeField] EventReference event_Ant_Unhood;


    [Header("UI - Menu")]
    [Header("UI")]
    [SerializeField] EventReference event_Menu_Open;
    [SerializeField] EventReference event_Menu_Close;
    [SerializeField] EventReference event_Menu_Back;
    [SerializeField] EventReference event_Menu_Navigate;
    [SerializeField] EventReference event_Menu_Slider;
    [SerializeField] EventReference event_MenuPause_Open;
    [SerializeField] EventReference event_MenuUpgrade_Open;
    [SerializeField] EventReference event_MenuUpgrade_Navigate;
    [SerializeField] EventReference event_MenuUpgrade_Buy;
    [SerializeField] EventReference event_MenuUpgrade_Buying;
    [SerializeField] EventReference event_MenuUpgrade_Cancel;
    [SerializeField] EventReference event_MenuUpgrade_ColumnUnlock;

    [Header("UI - Hologram")]
    [SerializeField] EventReference event_HologramOpen;
    [SerializeField] EventReference event_HologramOpen_Enemy;

    [Header("UI - Text")]
    [SerializeField] EventReference event_TypeWriter;
    [SerializeField] EventReference event_Text_Angry;

    [Header("UI - Dialogue")]
    [SerializeField] EventReference event_DialogueChoiceChange;
    [SerializeField] EventReference event_DialogueChoiceSelect;

    [Header("UI - Item Popup")]
    [SerializeField] EventReference event_ItemPopup_Open;

    [Header("UI - Health")]
    [SerializeField] List<EventReference> eventList_HealthCapsules;
    [SerializeField] EventReference event_HealthUpgrade;

    /// <summary>
    /// Holds one instance per ambient type that counts as playing. PlayAmbientSounds treats the
    /// presence of a key, not the instance's state, as "playing", so keys must be removed whenever
    /// an ambience is stopped.
    /// </summary>
    [SerializeField] Dictionary<AmbientType, FMOD.Studio.EventInstance> dicAmbientInstance = new Dictionary<AmbientType, FMOD.Studio.EventInstance>();

    /// <summary>
    /// The current music. The handle is kept after release(), so later stop, parameter and volume
    /// calls still reach the event while isValid() holds.
    /// </summary>
    [SerializeField] FMOD.Studio.EventInstance musicInstance;
    /// <summary>
    /// Holds the instances started through PlayOneShot_CreateInstance and the GameObject overload
    /// of PlayOneShot. Pause, UpdateVolume_SFX and BeforeChangeScene walk this list. Entries leave
    /// it only through StopEventInstance or BeforeChangeScene, so each loop checks isValid() before
    /// using an entry.
    /// </summary>
    [SerializeField] List<FMOD.Studio.EventInstance> list_sfxInstance = new List<FMOD.Studio.EventInstance>();
    /// <summary>
    /// Only read in this class: GlobalPitch_Change sets its pitch and UpdateVolume_Ambient sets its
    /// volume, each only while the handle is valid.
    /// </summary>
    [SerializeField] FMOD.Studio.EventInstance crowdInstance;
    [SerializeField] FMOD.Studio.EventInstance rainInstance;

    [SerializeField] [Range(0f, 1f)] [Tooltip("Range of and audio. 0 = 2D, 1 = 3D")] float spatialBlend;
    /// <summary>
    /// Stored by GlobalPitch_Change and pushed to the music, crowd and rain instances that are
    /// valid at that moment.
    /// </summary>
    float globalPitch = 1f;

    /// <summary>
    /// The first factor of every volume. Example: Master 1 and Music 0.8 give 0.375 × 1 × 0.8 = 0.3
    /// for music.
    /// </summary>
    float volumeMasterMultiplier = 0.375f;
    /// <summary>
    /// Applied only to music and ambience while onMenu is set. The 0.3 music volume from the
    /// example above becomes 0.3 × 0.25 = 0.075.
    /// </summary>
    float volumeOnPauseMultiplier = 0.25f;

    /// <summary>
    /// Set by UpdateVolume_MenuState. It is read by GetVolume_Music and GetVolume_Ambient but not
    /// by GetVolume_SFX.
    /// </summary>
    bool onMenu;
    /// <summary>
    /// Cached SceneController.Instance, used by the positional PlayOneShot to read the camera's z.
    /// </summary>
    SceneController sceneScript;

    /// <summary>
    /// The controller survives scene loads. If SceneController.Instance is still null at this
    /// point, the cache stays empty and the next SetInitials call tries again.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        SetInitials();
    }

    /// <summary>
    /// Fills the cache once. Once sceneScript is non-null, later calls return at once, so the
    /// positional path can call this on every sound cheaply.
    /// </summary>
    void SetInitials()
    {
        if (sceneScript != null) { return; }
        sceneScript = SceneController.Instance;
    }

    /// <summary>
    /// Call this before a scene load. It detaches the controller, stops the tracked effect
    /// instances with a fade-out and empties the list; music and ambience keep playing through the
    /// load.
    /// </summary>
    public void BeforeChangeScene()
    {
        // Leaves the level's camera (SceneController.SetInitials parents it there) so that it is
        // kept through the load.
        transform.SetParent(null);
        // Unity applies DontDestroyOnLoad only to root objects, so it is applied again now that
        // the parent is gone.
        DontDestroyOnLoad(gameObject);
        foreach (var item in list_sfxInstance)
        {
            if (item.isValid())
            {
                item.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }
        // Clearing the list means Pause and UpdateVolume_SFX no longer touch the handles of the
        // scene being left.
        list_sfxInstance.Clear();
    }

    /// <summary>
    /// Stops one instance that a caller got back from a GameObject or instance-returning Play
    /// method. An invalid handle returns before the list is touched. A valid one is first taken out
    /// of the list, so Pause and volume updates skip it, and then faded out.
    /// </summary>
    public void StopEventInstance(FMOD.Studio.EventInstance sfxInstance)
    {
        if (sfxInstance.isValid() == false) { return; }
        
        if (list_sfxInstance.Contains(sfxInstance))
        {
            list_sfxInstance.Remove(sfxInstance);
        }

        sfxInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }

    /// <summary>
    /// Stops the music and every ambience with a fade-out. It does not reset activeMusicType, so a
    /// following PlayMusic with the same type goes through the timeline check, which only restarts
    /// music whose position is not above zero.
    /// </summary>
    public void Restart(bool hasRain = true, bool hasCityCrowd = true)
    {
        if (musicInstance.isValid())
        {
            musicInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        // The keys are copied into a new list because removing entries while enumerating the
        // dictionary's own key collection throws InvalidOperationException.
        foreach (var key in new List<AmbientType>(dicAmbientInstance.Keys))
        {
            if (dicAmbientInstance[key].isValid())
            {
                dicAmbientInstance[key].stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            // Entries with an invalid handle are removed too, so that ambience can start again.
            dicAmbientInstance.Remove(key);
        }
    }


    #region Pause/Play

    /// <summary>
    /// Pauses or resumes only the tracked instances. One-shots started through
    /// RuntimeManager.PlayOneShot, the music and the ambience are not affected.
    /// </summary>
    public void Pause(bool paused)
    {
        foreach (var item in list_sfxInstance)
        {
            if (item.isValid() == false) { continue; }
            item.setPaused(paused);
        }
    }
    #endregion



    #region PlayById
    /// <summary>
    /// Plays at the origin with the SFX volume read at this moment. Nothing is kept, so Pause,
    /// later volume changes and BeforeChangeScene cannot reach the sound.
    /// </summary>
    void PlayOneShot(EventReference eventRef)
    {
        RuntimeManager.PlayOneShot(eventRef, Vector3.zero, GetVolume_SFX());
    }

    /// <summary>
    /// The caller's z is replaced with the camera's z, so the sound and the camera always share the
    /// same depth. Any exception, such as a missing SceneController or camera, is logged and the
    /// sound is dropped instead of reaching the caller.
    /// </summary>
    void PlayOneShot(EventReference eventRef, Vector3 pos)
    {
        try
        {
            SetInitials();
            // Runs SceneController's own setup before its cam is read, so the camera is in place
            // even on the first sound of a scene.
            sceneScript.SetInitials();

            pos = new Vector3(pos.x, pos.y, sceneScript.cam.transform.position.z);
            RuntimeManager.PlayOneShot(eventRef, pos, GetVolume_SFX());
        }
        catch (System.Exception e)
        {
            Debug.LogError("PlayOneShot: " + e.Message);
        }
    }

    /// <summary>
    /// Creates an instance with no object attached and no position set, tracks it and returns it.
    /// Play_HeartBeat uses this path so its caller can stop the sound later.
    /// </summary>
    FMOD.Studio.EventInstance PlayOneShot_CreateInstance(EventReference eventRef)
    {
        FMOD.Studio.EventInstance newInstance = RuntimeManager.CreateInstance(eventRef);
        
        // The instance is added before UpdateVolume_SFX runs, so the new one receives the SFX
        // volume along with the older ones.
        list_sfxInstance.Add(newInstance);
        
        newInstance.start();
        UpdateVolume_SFX();
        // release() only marks the instance for destruction once it stops. The returned handle
        // stays usable for stop and parameter calls until then.
        newInstance.release();

        return newInstance;
    }

    /// <summary>
    /// Creates an instance that follows obj's transform, tracks it, starts it, applies the SFX
    /// volume to all tracked instances and releases it. A null obj skips the attachment, which
    /// Play_UI_MenuUpgrade_Buying relies on.
    /// </summary>
    FMOD.Studio.EventInstance PlayOneShot(EventReference eventRef, GameObject obj, bool createInstance = true)
    {
        SetInitials();
        FMOD.Studio.EventInstance newInstance = RuntimeManager.CreateInstance(eventRef);

        if (obj != null)
        {
            // Attaching makes FMOD update the instance's 3D position from this transform while it
            // plays.
            RuntimeManager.AttachInstanceToGameObject(newInstance, obj.transform);
        }

        // Tracking comes before UpdateVolume_SFX so that the volume pass includes this instance.
        list_sfxInstance.Add(newInstance);
        newInstance.start();

        UpdateVolume_SFX();

        newInstance.release();

        return newInstance;
    }
    #endregion




    #region Music
    // ==================== MUSIC ==================== ====================
    public void PlayMusic(MusicType musicType, float transitionValue = 0f)
    {
        // If the same type is asked for again and the current instance's timeline is past zero,
        // the music is taken as still running and only Transition is updated. Example:
        // PlayMusic(X, 0) and then PlayMusic(X, 0.5) keeps the track and sets Transition to 0.5. A
        // zero or unreadable position falls through to a full restart.
        if (activeMusicType == musicType)
        {
            int timecode = -1;
            musicInstance.getTimelinePosition(out timecode);
            if (timecode > 0)
            {
                Music_SetTransition(transitionValue);
                return;
            }
        }

        // sd starts as a fresh SoundDetail. Empty, NoMusic and types missing from listMusic keep
        // that fresh object, and only listed types replace it.
        SoundDetail sd = new SoundDetail();
        switch (musicType)
        {
            case MusicType.Empty:
                break;
            case MusicType.NoMusic:
                break;
            default:
                if (listMusic.ContainsKey(musicType))
                {
                    sd = listMusic[musicType];
                }
                break;
        }

        // The type is recorded before any early return, so a type that starts nothing still counts
        // as active for the next call.
        activeMusicType = musicType;

        // The old music fades out while the new one starts just after, so the two can overlap for
        // the length of the fade.
        if (musicInstance.isValid())
        {
            musicInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        // Empty ends here with the old music stopped and nothing started. NoMusic and unlisted
        // types go on to the checks below with the fresh SoundDetail.
        if (musicType == MusicType.Empty) { return; }
        if (sd == null) { return; }
        if (sd.eventRef.IsNull) { return; }

        // The new instance is started, given its Transition value and the music volume, and then
        // released. The handle stays valid until a later stop.
        musicInstance = RuntimeManager.CreateInstance(sd.eventRef);
        musicInstance.start();
        Music_SetTransition(transitionValue);
        UpdateVolume_Music();
        musicInstance.release();
    }

    /// <summary>
    /// Sets a global parameter on the Studio system, so it affects every event that uses that
    /// parameter, not only the music.
    /// </summary>
    public void GlobalParameter_Set(string parameterName, float newValue)
    {
        RuntimeManager.StudioSystem.setParameterByName(parameterName, newValue);
    }

    /// <summary>
    /// Does nothing when no music is playing. The result of setParameterByName is not checked, so a
    /// parameter name the event lacks has no effect here.
    /// </summary>
    public void Music_SetParameter(string parameterName, float newValue)
    {
        if (musicInstance.isValid() == false) { return; }
        musicInstance.setParameterByName(parameterName, newValue);
    }

    /// <summary>
    /// The ramp runs as a coroutine on this component and returns at once. It stops early only if
    /// the music is invalid when it starts.
    /// </summary>
    public void Music_SetParameter_Smooth(string parameterName, float newValue)
    {
        StartCoroutine(Coroutine_Music_SetParameter_Smooth(parameterName, newValue));
    }

    IEnumerator Coroutine_Music_SetParameter_Smooth(string parameterName, float newValue)
    {
        // The ramp starts from the music's current value of the parameter. Without valid music the
        // coroutine ends before changing anything.
        float oldValue = 0f;

        if (musicInstance.isValid())
        {
            musicInstance.getParameterByName(parameterName, out oldValue);
        }
        else
        {
            yield break;
        }

        // The curve maps progress 0 to oldValue and 1 to newValue. The loop length animDuration is
        // taken from HelperFunctions.GetDistance of the two values.
        AnimationCurve animCurve = AnimationCurve.Linear(0, oldValue, 1, newValue);
        float animTime = 0f;
        float animDuration = HelperFunctions.GetDistance(oldValue, newValue);
        
        // Progress advances by Time.fixedDeltaTime once per fixed step. The last step can push
        // animTime / animDuration past 1, and the curve then clamps to its end key, newValue. When
        // Time.timeScale is 0 no fixed steps run, so the ramp waits.
        while (animTime <= animDuration)
        {
            animTime += Time.fixedDeltaTime;
            float parameterValue = animCurve.Evaluate(animTime / animDuration);

            // musicInstance is read again on each step. If PlayMusic starts a new track mid-ramp,
            // the remaining values go to the new instance, and steps taken while no music is valid
            // are skipped without ending the loop.
            if (musicInstance.isValid())
            {
                musicInstance.setParameterByName(parameterName, parameterValue);
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Drives the "Transition" parameter on the current music, which PlayMusic also sets on each
    /// start.
    /// </summary>
    public void Music_SetTransition(float newTransition)
    {
        Music_SetParameter("Transition", newTransition);
    }

    /// <summary>
    /// Drives the "Intensity" parameter on the current music. Like every Music_SetParameter call,
    /// it does nothing without valid music.
    /// </summary>
    public void Music_SetIntensity(float newIntensity)
    {
        Music_SetParameter("Intensity", newIntensity);
    }
    #endregion

    




    #region Ambient Sounds
    /// <summary>
    /// Brings the playing ambience in line with a scene's list. Types not in the list stop, types
    /// already playing go on uninterrupted, and missing ones start. Example: with A and B playing
    /// and the list holding B and C, A fades out, B continues, and C starts if listAmbient has an
    /// event for it.
    /// </summary>
    public void PlayAmbientSounds(List<AmbientType> listAmbientInScene)
    {
        // Keys are gathered first and removed in a second loop because removing from the
        // dictionary while enumerating its keys throws.
        List<AmbientType> toRemove = new List<AmbientType>();

        foreach (var activeAmbientType in dicAmbientInstance.Keys)
        {
            if (listAmbientInScene.Contains(activeAmbientType) == false)
            {
                // Entries with an invalid handle are removed too; one left here would make the type
                // count as playing on the ContainsKey check below.
                toRemove.Add(activeAmbientType);
            }
        }

        foreach (var item in toRemove)
        {
            FMOD.Studio.EventInstance activeAmbientSound = dicAmbientInstance[item];
            // Each stopped ambience fades out, and its key is removed so the type can start again
            // later.
            activeAmbientSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            dicAmbientInstance.Remove(item);
        }



        foreach (var ambientType in listAmbientInScene)
        {
            // Empty is skipped, and so is any type whose key is still present. Listing a type
            // twice therefore starts only one instance.
            if (ambientType == AmbientType.Empty) { continue; }
            if (dicAmbientInstance.ContainsKey(ambientType)) { continue; }
            if (listAmbient.ContainsKey(ambientType) == false) { continue; }

            // Types with no entry in listAmbient, or whose entry has no event, are skipped without
            // any message.
            SoundDetail sd = listAmbient[ambientType];
            if (sd.eventRef.IsNull) { continue; }

            // The instance is stored before UpdateVolume_Ambient runs, so the volume pass over the
            // dictionary also reaches this new sound.
            dicAmbientInstance[ambientType] = RuntimeManager.CreateInstance(sd.eventRef);

            FMOD.Studio.EventInstance newAmbientSound = dicAmbientInstance[ambientType];
            newAmbientSound.start();
            UpdateVolume_Ambient();

            newAmbientSound = dicAmbientInstance[ambientType];
            // Released right after start, as with music. The handle kept in the dictionary stays
            // usable for the later stop and volume calls.
            newAmbientSound.release();
        }
    }
    #endregion




    #region GetVolume
    /// <summary>
    /// Changes pitch only on the music, crowd and rain instances that are valid now. Sound effects
    /// and the dictionary's ambience keep their pitch.
    /// </summary>
    public void GlobalPitch_Change(float pitch)
    {
        globalPitch = pitch;

        if (musicInstance.isValid()) { musicInstance.setPitch(globalPitch); }
        if (crowdInstance.isValid()) { crowdInstance.setPitch(globalPitch); }
        if (rainInstance.isValid()) { rainInstance.setPitch(globalPitch); }
    }

    public float GetVolume_Music()
    {
        // Settings are loaded again on every call, so a saved change takes effect at the next
        // UpdateVolume call with no cache to reset.
        float output = volumeMasterMultiplier;
        output *= SaveSystem.Load_Settings_Audio().GetData(AudioType.Master);
        output *= SaveSystem.Load_Settings_Audio().GetData(AudioType.Music);

        if (onMenu) { output *= volumeOnPauseMultiplier; }

        return output;
    }

    public float GetVolume_Ambient()
    {
        // Uses the same formula as music but with the Ambient setting. UpdateVolume_Ambient uses
        // it for crowd, rain and every dictionary entry.
        float output = volumeMasterMultiplier;
        output *= SaveSystem.Load_Settings_Audio().GetData(AudioType.Master);
        output *= SaveSystem.Load_Settings_Audio().GetData(AudioType.Ambient);

        if (onMenu) { output *= volumeOnPauseMultiplier; }

        return output;
    }

    /// <summary>
    /// Has no onMenu factor, so effects keep their full setting while a menu dims the music and
    /// ambience.
    /// </summary>
    public float GetVolume_SFX()
    {
        float output = volumeMasterMultiplier;
        output *= SaveSystem.Load_Settings_Audio().GetData(AudioType.Master);
        output *= SaveSystem.Load_Settings_Audio().GetData(AudioType.SFX);

        return output;
    }

    /// <summary>
    /// Call with true when a menu opens and false when it closes. Only music and ambience are
    /// updated again, since effects do not depend on onMenu.
    /// </summary>
    public void UpdateVolume_MenuState(bool state)
    {
        onMenu = state;
        UpdateVolume_Music();
        UpdateVolume_Ambient();
    }

    /// <summary>
    /// Does nothing without valid music. PlayMusic also calls this after each start, so a new track
    /// picks up the current settings.
    /// </summary>
    public void UpdateVolume_Music()
    {
        if (musicInstance.isValid())
        {
            musicInstance.setVolume(GetVolume_Music());
        }
    }

    public void UpdateVolume_Ambient()
    {
        // Crowd and rain get the same ambient level as the dictionary entries. Each invalid handle
        // is skipped.
        if (crowdInstance.isValid()) { crowdInstance.setVolume(GetVolume_Ambient()); }
        if (rainInstance.isValid()) { rainInstance.setVolume(GetVolume_Ambient()); }
        // The dictionary is only read here, so enumerating its keys while using the indexer is
        // allowed.
        foreach (var key in dicAmbientInstance.Keys)
        {
            if (dicAmbientInstance[key].isValid()) { dicAmbientInstance[key].setVolume(GetVolume_Ambient()); }
        }
    }

    public void UpdateVolume_SFX()
    {
        // Sets the current SFX volume on each tracked instance that is still valid. One-shots
        // without a handle keep the volume they started with.
        foreach (var item in list_sfxInstance)
        {
            if (item.isValid() == false) { continue; }
            item.setVolume(GetVolume_SFX());
        }
    }
    #endregion



    #region Player
    public void PlayMeleeSwing(Vector3 pos, int index = 0)
    {
        // index defaults to 0, and an index at or past Count throws ArgumentOutOfRangeException
        // from the list.
        PlayOneShot(eventList_MeleeSwing[index], pos);
    }

    public void PlayMeleePunch(int combo, Vector3 pos)
    {
        // combo is one-based: combo 1 plays element 0, and combo 0 throws an out-of-range
        // exception.
        PlayOneShot(eventList_Melee[combo - 1], pos);
    }

    public void PlayMeleePunch_Metal(int combo, Vector3 pos)
    {
        // Uses the same one-based combo mapping as PlayMeleePunch, but on the metal list.
        PlayOneShot(eventList_Melee_Metal[combo - 1], pos);
    }

    //weapon Fire
    public void PlayPistolFire(Vector3 pos, bool player = true)
    {
        // player defaults to true. Passing false plays the enemy version of the shot at the same
        // camera-depth position.
        if (player)
        {
            PlayOneShot(event_PistolFire, pos);
            return;
        }
        
        PlayOneShot(event_PistolFire_Enemy, pos);
    }

    public void PlayShotgunFire(Vector3 pos, bool player = true)
    {
        // Same choice as PlayPistolFire, between the player and the enemy shotgun event.
        if (player)
        {
            PlayOneShot(event_ShotgunFire, pos);
            return;
        }
        
        PlayOneShot(event_ShotgunFire_Enemy, pos);
    }

    public void PlayShotgunReload(Vector3 pos)
    {
        PlayOneShot(event_ShotgunReload, pos);
    }

    public void Play_BulletEmpty(Vector3 pos)
    {
        PlayOneShot(event_BulletEmpty, pos);
    }

    public void PlayRevolverFire(Vector3 pos, bool player = true)
    {
        // Same choice as PlayPistolFire, between the player and the enemy revolver event.
        if (player)
        {
            PlayOneShot(event_RevolverFire, pos);
            return;
        }
        
        PlayOneShot(event_RevolverFire_Enemy, pos);
    }

    public void Play_ThrowBoomerang(Vector3 pos)
    {
        PlayOneShot(event_ThrowBoomerang, pos);
    }
    
    public void Play_Throw_ThrowableObj(Vector3 pos)
    {
        PlayOneShot(event_Throw_ThrowableObj, pos);
    }

    public void Play_Cut(Vector3 pos)
    {
        PlayOneShot(event_Cut, pos);
    }

    public void Play_LaserFire(Vector3 pos)
    {
        PlayOneShot(event_LaserFire, pos);
    }

    /// <summary>
    /// This overload attaches the laser event to soundObj and returns the tracked handle, unlike
    /// the Vector3 overload, which leaves nothing to stop.
    /// </summary>
    public FMOD.Studio.EventInstance Play_LaserFire(GameObject soundObj)
    {
        return PlayOneShot(event_LaserFire, soundObj);
    }

    public void Play_RangedCombo_Before(Vector3 pos)
    {
        PlayOneShot(event_RangedCombo_Before, pos);
    }

    public void Play_RangedCombo_After(Vector3 pos)
    {
        PlayOneShot(event_RangedCombo_After, pos);
    }


    public FMOD.Studio.EventInstance Play_Player_Run(GameObject soundObj)
    {
        // Each call creates a separate attached instance. The caller keeps the returned handle and
        // passes it to StopEventInstance when running ends.
        return PlayOneShot(event_PlayerRun, soundObj);
    }

    public FMOD.Studio.EventInstance Play_Player_Walk(GameObject soundObj)
    {
        // Works the same way as Play_Player_Run: one tracked instance per call, which the caller
        // stops through the handle.
        return PlayOneShot(event_PlayerWalk, soundObj);
    }

    public void Play_Player_Dodge(Vector3 pos)
    {
        // Positional one-shot. The returned nothing means it plays to its end and cannot be
        // paused.
        PlayOneShot(event_PlayerDodge, pos);
    }

    public void Play_Player_DodgeAir(Vector3 pos)
    {
        PlayOneShot(event_PlayerDodgeAir, pos);
    }

    public void Play_Player_Jump(Vector3 pos)
    {
        PlayOneShot(event_PlayerJump, pos);
    }

    public void Play_Player_Jump2(Vector3 pos)
    {
        PlayOneShot(event_PlayerJump2, pos);
    }

    public void Play_Player_Land(Vector3 pos)
    {
        PlayOneShot(event_PlayerLand, pos);
    }

    public void Play_Player_Kick(Vector3 pos)
    {
        PlayOneShot(event_Player_Kick, pos);
    }

    public void PlayPlayerDamaged(Vector3 pos)
    {
        PlayOneShot(event_PlayerDamaged, pos);
    }

    public void PlayPlayerDamaged_Electric(Vector3 pos)
    {
        PlayOneShot(event_Electric_PlayerDamaged, pos);
    }

    public void Play_Player_DisguiseOn(Vector3 pos)
    {
        PlayOneShot(event_DisguiseOn, pos);
    }
    
    public void Play_Player_DisguiseOff(Vector3 pos)
    {
        PlayOneShot(event_DisguiseOff, pos);
    }

    public void Play_AP_Charge(Vector3 pos)
    {
        PlayOneShot(event_AP_Charge, pos);
    }

    public void Play_AP_CoinCharge(Vector3 pos)
    {
        PlayOneShot(event_AP_CoinCharge, pos);
    }
    
    public void Play_AP_CoinFire(Vector3 pos)
    {
        PlayOneShot(event_AP_CoinFire, pos);
    }

    public void Play_AP_GravityHit(Vector3 pos)
    {
        PlayOneShot(event_AP_GravityHit, pos);
    }

    public void Play_AP_WrestlerSwing(Vector3 pos)
    {
        PlayOneShot(event_AP_WrestlerSwing, pos);
    }

    public void Play_AP_WrestlerHit(Vector3 pos)
    {
        PlayOneShot(event_AP_WrestlerHit, pos);
    }

    //Player Effect
    public void PlayHitMarker()
    {
        // Plays at the origin with no position, for feedback that is not tied to a place in the
        // level.
        PlayOneShot(event_HitMarker);
    }

    public void Play_HealthGain()
    {
        PlayOneShot(event_HealthGain);
    }

    public void Play_NewWeapon(PickupTypes type)
    {
        // Only Pistol, Shotgun and Revolver have sounds. Any other pickup type plays nothing.
        switch (type)
        {
            case PickupTypes.Pistol:
                Play_NewWeapon_Pistol();
                break;
            case PickupTypes.Shotgun:
                Play_NewWeapon_Shotgun();
                break;
            case PickupTypes.Revolver:
                Play_NewWeapon_Revolver();
                break;
        }
    }

    public void Play_NewWeapon_Pistol()
    {
        PlayOneShot(event_NewWeapon_Pistol);
    }

    public void Play_NewWeapon_Revolver()
    {
        PlayOneShot(event_NewWeapon_Revolver);
    }

    public void Play_NewWeapon_Shotgun()
    {
        PlayOneShot(event_NewWeapon_Shotgun);
    }

    public void Play_Ammo_Take()
    {
        PlayOneShot(event_AmmoTake);
    }

    public void Play_Boomerang_Available()
    {
        PlayOneShot(event_Boomerang_Available);
    }

    public void Play_Boomerang_Unavailable()
    {
        PlayOneShot(event_Boomerang_Unavailable);
    }

    public FMOD.Studio.EventInstance Play_HeartBeat()
    {
        // Not attached to any object and returned to the caller, who must stop it with
        // StopEventInstance. Until then Pause and volume changes reach it through the list.
        return PlayOneShot_CreateInstance(event_HeartBeat);
    }

    public void Play_Activation(Vector3 pos)
    {
        PlayOneShot(event_Activation, pos);
    }


    public FMOD.Studio.EventInstance PlayShieldOpen(GameObject soundObj)
    {
        // Returns the tracked instance attached to soundObj, so the shield sound can be stopped
        // when the shield closes.
        return PlayOneShot(event_ShieldOpen, soundObj);
    }

    public void PlayShieldBreak(Vector3 pos)
    {
        PlayOneShot(event_ShieldBreak, pos);
    }

    public void PlayShieldBlock(Vector3 pos)
    {
        PlayOneShot(event_ShieldBlock, pos);
    }

    public void PlayShieldParry(Vector3 pos)
    {
        PlayOneShot(event_ShieldParry, pos);
    }


    public void Play_Hammer_Swing(Vector3 pos)
    {
        PlayOneShot(event_HammerSwing, pos);
    }

    public void Play_Hammer_HitEnemy(Vector3 pos)
    {
        PlayOneShot(event_HammerHitEnemy, pos);
    }

    public void Play_Hammer_HitBomb(Vector3 pos)
    {
        PlayOneShot(event_HammerHitBomb, pos);
    }

    public void Play_Hammer_HitIron_Weak(Vector3 pos)
    {
        PlayOneShot(event_HammerHitIron_Weak, pos);
    }

    public void Play_Hammer_HitIron_Strong(Vector3 pos)
    {
        PlayOneShot(event_HammerHitIron_Strong, pos);
    }

    public void Play_Hammer_Take(Vector3 pos)
    {
        PlayOneShot(event_HammerTake, pos);
    }
    
    public void Play_Katana_Swing(Vector3 pos)
    {
        PlayOneShot(event_KatanaSwing, pos);
    }
    
    public void Play_Katana_HitEnemy(Vector3 pos)
    {
        PlayOneShot(event_KatanaHitEnemy, pos);
    }




    //Enemy
    public void Play_Enemy_MeleeSwing(Vector3 pos)
    {
        // Enemy melee sounds play as positional one-shots at the camera's depth.
        PlayOneShot(event_Enemy_MeleeSwing, pos);
    }
    
    public void Play_Enemy_MeleeSwing_Kick(Vector3 pos)
    {
        PlayOneShot(event_Enemy_MeleeSwing_Kick, pos);
    }

    public void Play_Enemy_MeleeHit(Vector3 pos)
    {
        PlayOneShot(event_Enemy_MeleeHit, pos);
    }

    public void Play_Enemy_MeleeHit_Kick(Vector3 pos)
    {
        PlayOneShot(event_Enemy_MeleeHit_Kick, pos);
    }

    public FMOD.Studio.EventInstance Play_EnemyBoomer_ExplodePrepare(GameObject soundObj)
    {
        // Returns the attached, tracked instance so the caller can cut the prepare sound, for
        // example when the explosion happens or is cancelled.
        return PlayOneShot(event_EnemyBoomer_ExplodePrepare, soundObj);
    }
    
    public FMOD.Studio.EventInstance Play_EnemyBoomer_ExplodeWarning(GameObject soundObj)
    {
        return PlayOneShot(event_EnemyBoomer_ExplodeWarning, soundObj);
    }
    
    public void Play_EnemyBoomer_Explode(Vector3 pos)
    {
        PlayOneShot(event_EnemyBoomer_Explode, pos);
    }

    public FMOD.Studio.EventInstance Play_EnemyFlyingRobot_Move(GameObject soundObj)
    {
        // Follows the robot's transform while it moves. The caller stops it with the returned
        // handle.
        return PlayOneShot(event_Enemy_FlyingRobot_Move, soundObj);
    }

    public void Play_EnemyFlyingRobot_ChangeDirection(Vector3 pos)
    {
        PlayOneShot(event_Enemy_FlyingRobot_ChangeDirection, pos);
    }

    public FMOD.Studio.EventInstance Play_EnemyFlyingRobot_Laser(GameObject soundObj)
    {
        return PlayOneShot(event_Enemy_FlyingRobot_Laser, soundObj);
    }

    public FMOD.Studio.EventInstance Play_EnemyFlyingRobot_LaserDamageLoop(GameObject soundObj)
    {
        return PlayOneShot(event_Enemy_FlyingRobot_LaserDamageLoop, soundObj);
    }

    public void Play_EnemyFlyingRobot_RevealPlayer(Vector3 pos)
    {
        PlayOneShot(event_Enemy_FlyingRobot_RevealPlayer, pos);
    }

    public void Play_EnemyFlyingRobot_HealthStart(Vector3 pos)
    {
        PlayOneShot(event_Enemy_FlyingRobot_HealthStart, pos);
    }

    public FMOD.Studio.EventInstance Play_EnemyFlyingRobot_HealthLoop(GameObject soundObj)
    {
        return PlayOneShot(event_Enemy_FlyingRobot_HealthLoop, soundObj);
    }

    public void Play_EnemyFlyingRobot_HealthFinish(Vector3 pos)
    {
        PlayOneShot(event_Enemy_FlyingRobot_HealthFinish, pos);
    }

    public void Play_NPC_TiedMan_Kicked(GameObject soundObj)
    {
        // The handle is dropped here, but the instance is still tracked, so Pause, SFX volume
        // changes and BeforeChangeScene still reach it.
        PlayOneShot(event_NPC_TiedMan_Kicked, soundObj);
    }

    public void Play_Portal_Open(Vector3 pos)
    {
        try
        {
            // The positional PlayOneShot already logs its own exceptions, so this catch only sees
            // errors raised outside it.
            PlayOneShot(event_Portal_Open, pos);
        }
        catch (System.Exception e)
        {
            Debug.Log("ERROR: SoundController.Play_Portal_Open() - " + e);
        }
    }

    public void Play_Portal_PlayerGo(Vector3 pos)
    {
        PlayOneShot(event_Portal_PlayerGo, pos);
    }

    public void Play_PortalTrampoline_Activate(Vector3 pos)
    {
        PlayOneShot(event_PortalTrampoline_Activate, pos);
    }

    public void Play_PortalTrampoline_Jump(Vector3 pos)
    {
        PlayOneShot(event_PortalTrampoline_Jump, pos);
    }

    public void Play_PortalTrampoline_BackToPlayer(Vector3 pos)
    {
        PlayOneShot(event_PortalTrampoline_BackToPlayer, pos);
    }

    public void Play_Teleport_Quick(Vector3 pos)
    {
        PlayOneShot(event_Teleport_Quick, pos);
    }

    public void Play_LevelEnd()
    {
        // No position: the level-end sound plays at the origin like other screen-wide sounds.
        PlayOneShot(event_LevelEnd);
    }

    public void Play_LevelRestart()
    {
        PlayOneShot(event_LevelRestart);
    }

    public void Play_GameOver()
    {
        PlayOneShot(event_GameOver);
    }


    public void Play_GravityChange()
    {
        // Origin one-shot. The boss has its own positional gravity-change sound in
        // Play_BossGravityAnomaly_GravityChange.
        PlayOneShot(event_GravityChange);
    }


    // Time
    public void Play_Time_Break(Vector3 pos)
    {
        // Time sounds use the positional path, with z replaced by the camera's.
        PlayOneShot(event_Time_Break, pos);
    }
    
    public void Play_TimeStone_Break(Vector3 pos)
    {
        PlayOneShot(event_TimeStone_Break, pos);
    }
    
    public void Play_TimeStone_Merge(Vector3 pos)
    {
        PlayOneShot(event_TimeStone_Merge, pos);
    }

    public FMOD.Studio.EventInstance Play_Merge_Merging(GameObject soundObj)
    {
        // Returned so the merging sound can be stopped once the merge completes and
        // Play_Merge_Complete runs.
        return PlayOneShot(event_Merge_Merging, soundObj);
    }

    public void Play_Merge_Complete(Vector3 pos)
    {
        PlayOneShot(event_Merge_Complete, pos);
    }

    public void Play_Coin_Big()
    {
        PlayOneShot(event_Coin_Big);
    }

    public void Play_Explode(Vector3 pos)
    {
        PlayOneShot(event_Explode, pos);
    }

    public FMOD.Studio.EventInstance Play_Explode(GameObject soundObj)
    {
        // Attached overload of Play_Explode. It follows soundObj and returns a tracked handle,
        // unlike the Vector3 version.
        return PlayOneShot(event_Explode, soundObj);
    }
    
    public void Play_Zeppelin_Explode(Vector3 pos)
    {
        PlayOneShot(event_Zeppelin_Explode, pos);
    }
    
    public void Play_Zeppelin_Intro()
    {
        PlayOneShot(event_Zeppelin_Intro);
    }
    
    public void PlayAlarm(GameObject soundObj)
    {
        // Attached and tracked, but the handle is not returned, so this alarm can only be stopped
        // through BeforeChangeScene.
        PlayOneShot(event_Alarm, soundObj);
    }
    
    public FMOD.Studio.EventInstance Play_DroidCam_Loop(GameObject soundObj)
    {
        return PlayOneShot(event_DroidCam_Loop, soundObj);
    }

    public FMOD.Studio.EventInstance Play_Fan_Loop(GameObject soundObj)
    {
        return PlayOneShot(event_Fan_Loop, soundObj);
    }

    public void Play_Chest_Open(Vector3 pos)
    {
        PlayOneShot(event_Chest_Open, pos);
    }

    public void Play_Merchant_Off(Vector3 pos)
    {
        PlayOneShot(event_Merchant_Off, pos);
    }

    //Breakables
    public void Play_BreakableObj_Break(BreakableObjType objType, Vector3 pos)
    {
        // Only Normal and Glass have sounds. Every other BreakableObjType falls to default and
        // plays nothing.
        switch (objType)
        {
            case BreakableObjType.Normal:
                PlayOneShot(event_BreakableObj_Break, pos);
                break;
            case BreakableObjType.Glass:
                PlayOneShot(event_BreakableObj_GlassBreak, pos);
                break;
            default:
                break;
        }
    }

    public void Play_BreakableObj_Break(BreakableObj_SoundType soundType, Vector3 pos)
    {
        switch (soundType)
        {
            case BreakableObj_SoundType.Default:
                // Default goes through the other overload and so plays the Normal break event.
                Play_BreakableObj_Break(BreakableObjType.Normal, pos);
                break;
            case BreakableObj_SoundType.Bin:
                PlayOneShot(event_BreakableObj_Bin, pos);
                break;
            case BreakableObj_SoundType.Jukebox:
                PlayOneShot(event_BreakableObj_Jukebox, pos);
                break;
            case BreakableObj_SoundType.VendingMachine:
                PlayOneShot(event_BreakableObj_VendingMachine, pos);
                break;
            case BreakableObj_SoundType.Arcade:
                PlayOneShot(event_BreakableObj_Arcade, pos);
                break;
            case BreakableObj_SoundType.TimeStone:
                // TimeStone uses the same event as Play_TimeStone_Break.
                PlayOneShot(event_TimeStone_Break, pos);
                break;
            default:
                break;
        }
    }

    public FMOD.Studio.EventInstance Play_CarFly(GameObject soundObj)
    {
        // The integer Random.Range excludes its maximum, so Count 3 gives 0, 1 or 2. An empty list
        // gives Range(0, 0), which returns 0, and the indexer then throws.
        int randomIndex = Random.Range(0, eventList_CarFly.Count);
        return PlayOneShot(eventList_CarFly[randomIndex], soundObj);
    }

    public FMOD.Studio.EventInstance Play_CarFly_Police(GameObject soundObj)
    {
        return PlayOneShot(event_CarFly_Police, soundObj);
    }

    public FMOD.Studio.EventInstance Play_Train_Fast(GameObject soundObj)
    {
        return PlayOneShot(event_Train_Fast, soundObj);
    }

    public FMOD.Studio.EventInstance Play_Station_PanelElectric(GameObject soundObj)
    {
        // The station sounds attach to their objects and return handles for the caller to stop.
        return PlayOneShot(event_StationObj_PanelElectric, soundObj);
    }

    public FMOD.Studio.EventInstance Play_Station_PanelElectricBig(GameObject soundObj)
    {
        return PlayOneShot(event_StationObj_PanelElectricBig, soundObj);
    }

    public FMOD.Studio.EventInstance Play_Station_PC(GameObject soundObj)
    {
        return PlayOneShot(event_StationObj_PC, soundObj);
    }

    public void Play_Capsule_Fall(GameObject soundObj)
    {
        // Attached one-shot whose handle is discarded. It stays tracked until BeforeChangeScene.
        PlayOneShot(event_Capsule_Fall, soundObj);
    }

    public FMOD.Studio.EventInstance Play_Capsule_ShakeLoop(GameObject soundObj)
    {
        return PlayOneShot(event_Capsule_ShakeLoop, soundObj);
    }

    public void Play_Capsule_Activate(GameObject soundObj)
    {
        PlayOneShot(event_Capsule_Activate, soundObj);
    }

    public void Play_PlatformBreakIn(Vector3 pos)
    {
        PlayOneShot(event_HallPlatformBreakIn, pos);
    }

    public void Play_PlatformCrush_ToCrush(Vector3 pos)
    {
        PlayOneShot(event_PlatformCrush_ToCrush, pos);
    }

    public void Play_PlatformCrush_Crush(Vector3 pos)
    {
        PlayOneShot(event_PlatformCrush_Crush, pos);
    }
    
    public void Play_PlatformPressure_MoveBack(Vector3 pos)
    {
        PlayOneShot(event_PlatformPressure_MoveBack, pos);
    }

    public FMOD.Studio.EventInstance Play_Platform_Move(GameObject soundObj)
    {
        // The moving-platform sound follows the platform. The caller stops it with the returned
        // handle when the platform halts.
        return PlayOneShot(event_Platform_Move, soundObj);
    }

    public void Play_Train_Stop(GameObject soundObj)
    {
        PlayOneShot(event_Train_Stop, soundObj);
    }

    public FMOD.Studio.EventInstance Play_ElectricOn(GameObject soundObj)
    {
        // Starts the electric loop on soundObj and returns it. Play_ElectricOff only plays a
        // separate positional sound and does not stop this instance.
        return PlayOneShot(event_ElectricLoop, soundObj);
    }

    public void Play_ElectricOff(Vector3 pos)
    {
        PlayOneShot(event_ElectricOff, pos);
    }

    public void Play_Electric_DirectionChange(Vector3 pos)
    {
        PlayOneShot(event_Electric_DirectionChange, pos);
    }

    public void Play_VenomSmoke_Begin(Vector3 pos)
    {
        PlayOneShot(event_VenomSmoke_Begin, pos);
    }

    public void Play_VenomSmoke_End(Vector3 pos)
    {
        PlayOneShot(event_VenomSmoke_End, pos);
    }

    public FMOD.Studio.EventInstance Play_Elevator_MoveLoop(GameObject soundObj)
    {
        // The elevator loop is returned so it can be stopped on arrival, where Play_Elevator_Stop
        // adds its own attached sound.
        return PlayOneShot(event_Elevator_MoveLoop, soundObj);
    }

    public void Play_Elevator_Start(GameObject soundObj)
    {
        PlayOneShot(event_Elevator_Start, soundObj);
    }

    public void Play_Elevator_Stop(GameObject soundObj)
    {
        PlayOneShot(event_Elevator_Stop, soundObj);
    }

    public void Play_Elevator_WeightStart(GameObject soundObj)
    {
        PlayOneShot(event_Elevator_WeightStart, soundObj);
    }

    public FMOD.Studio.EventInstance Play_Elevator_WeightLoop(GameObject soundObj)
    {
        // Returns the weight loop so the caller can end it. The start and warning sounds around it
        // are not returned.
        return PlayOneShot(event_Elevator_WeightLoop, soundObj);
    }

    public void Play_Elevator_WeightWarning(GameObject soundObj)
    {
        PlayOneShot(event_Elevator_WeightWarning, soundObj);
    }

    public void Play_ElevatorADCinematic_ADHit(Vector3 pos)
    {
        PlayOneShot(event_ElevatorADCinematic_ADHit, pos);
    }

    public void Play_ElevatorADCinematic_ElevatorBeforeFall(Vector3 pos)
    {
        PlayOneShot(event_ElevatorADCinematic_ElevatorBeforeFall, pos);
    }

    public FMOD.Studio.EventInstance Play_ElevatorADCinematic_ElevatorFall(GameObject soundObj)
    {
        // The cinematic fall sound follows the elevator and is returned so the cinematic can stop
        // it.
        return PlayOneShot(event_ElevatorADCinematic_ElevatorFall, soundObj);
    }

    public void Play_ElevatorADCinematic_ElevatorStop(Vector3 pos)
    {
        PlayOneShot(event_ElevatorADCinematic_ElevatorStop, pos);
    }

    public void Play_ElevatorADCinematic_ElevatorWarning(Vector3 pos)
    {
        PlayOneShot(event_ElevatorADCinematic_ElevatorWarning, pos);
    }

    public void Play_ElevatorADCinematic_PlayerFalling(GameObject soundObj)
    {
        PlayOneShot(event_ElevatorADCinematic_PlayerFalling, soundObj);
    }

    public void Play_ElevatorADCinematic_PlayerHitElevator(Vector3 pos)
    {
        PlayOneShot(event_ElevatorADCinematic_PlayerHitElevator, pos);
    }
    

    public void Play_ProjectileBtn_On(Vector3 pos)
    {
        // Positional one-shot at the camera's depth, like the door and killzone sounds below.
        PlayOneShot(event_ProjectileBtn_On, pos);
    }

    public void Play_Door_Open(Vector3 pos)
    {
        PlayOneShot(event_Door_Open, pos);
    }

    public void Play_Door_Close(Vector3 pos)
    {
        PlayOneShot(event_Door_Close, pos);
    }

    public void Play_Killzone_Crush(Vector3 pos)
    {
        PlayOneShot(event_Killzone_Crush, pos);
    }
    #endregion



    #region Enemy
    public void Play_EnemyIntro()
    {
        // Origin one-shot, so the intro plays at the same level wherever the enemy is.
        PlayOneShot(event_EnemyIntro);
    }

    public void PlayEnemyBeforeAttack(Vector3 pos)
    {
        // Enemy reaction sounds in this region all use the positional path and are not tracked.
        PlayOneShot(event_BeforeAttack_Enemy, pos);
    }

    public void Play_Enemy_Dodge(Vector3 pos)
    {
        PlayOneShot(event_Enemy_Dodge, pos);
    }

    public void Play_Enemy_ShieldAbsorb(Vector3 pos)
    {
        PlayOneShot(event_Enemy_ShieldAbsorb, pos);
    }
    
    public void Play_Enemy_ShieldDamage(Vector3 pos)
    {
        PlayOneShot(event_Enemy_ShieldDamage, pos);
    }

    public void Play_Enemy_ShieldBreak(Vector3 pos)
    {
        PlayOneShot(event_Enemy_ShieldBreak, pos);
    }

    public void Play_Enemy_Deflect(Vector3 pos)
    {
        PlayOneShot(event_Enemy_Deflect, pos);
    }

    public void Play_Enemy_Transform(Vector3 pos)
    {
        PlayOneShot(event_Enemy_Transform, pos);
    }

    public void PlayEnemyExplode(Vector3 pos)
    {
        PlayOneShot(event_ExplodeEnemy, pos);
    }

    public void Play_EnemyDamaged(Vector3 pos)
    {
        PlayOneShot(event_EnemyDamaged, pos);
    }

    public void Play_EnemyDamaged_Electric(Vector3 pos)
    {
        PlayOneShot(event_EnemyDamaged_Electric, pos);
    }
    #endregion


    #region Boss - Gravity Anomaly
    public void Play_BossGravityAnomaly_RoboticEntrance(GameObject soundObj)
    {
        // Attached to the boss object and tracked, but the handle is not returned to the caller.
        PlayOneShot(event_BossGA_Entrance, soundObj);
    }

    public FMOD.Studio.EventInstance Play_BossGravityAnomaly_ExplodePrepare(GameObject soundObj)
    {
        // Both prepare variants return their instances so the charge-up can be stopped when the
        // explosion or an interruption comes.
        return PlayOneShot(event_BossGA_ExplodePrepare, soundObj);
    }

    public FMOD.Studio.EventInstance Play_BossGravityAnomaly_ExplodePrepare2(GameObject soundObj)
    {
        return PlayOneShot(event_BossGA_ExplodePrepare2, soundObj);
    }

    public void Play_BossGravityAnomaly_ExplodeWarning(Vector3 pos)
    {
        PlayOneShot(event_BossGA_ExplodeWarning, pos);
    }

    public void Play_BossGravityAnomaly_Explode(Vector3 pos)
    {
        PlayOneShot(event_BossGA_Explode, pos);
    }

    public void Play_BossGravityAnomaly_TakeHit(Vector3 pos)
    {
        PlayOneShot(event_BossGA_TakeHit, pos);
    }

    public void Play_BossGravityAnomaly_Die(GameObject soundObj)
    {
        // Attached, tracked and not returned, so the sound follows the boss object until it ends.
        PlayOneShot(event_BossGA_Die, soundObj);
    }

    public void Play_BossGravityAnomaly_GravityChange(Vector3 pos)
    {
        PlayOneShot(event_BossGA_GravityChange, pos);
    }

    public void Play_BossGravityAnomaly_Lights(Vector3 pos)
    {
        PlayOneShot(event_BossGA_Lights, pos);
    }
    #endregion


    #region Boss - Wrestler
    public void Play_BossWrestler_Attack(GameObject soundObj)
    {
        // Wrestler attack sounds follow the boss's transform. Their handles are dropped but stay
        // in list_sfxInstance.
        PlayOneShot(event_BossWrestler_Attack, soundObj);
    }

    public void Play_BossWrestler_AttackLong(GameObject soundObj)
    {
        PlayOneShot(event_BossWrestler_AttackLong, soundObj);
    }

    public void Play_BossWrestler_MeleePunch_Yellow(GameObject soundObj)
    {
        PlayOneShot(event_BossWrestler_MeleePunch_Yellow, soundObj);
    }

    public void Play_BossWrestler_MeleePunch_Red(GameObject soundObj)
    {
        PlayOneShot(event_BossWrestler_MeleePunch_Red, soundObj);
    }

    public void Play_BossWrestler_HitToPlayer(Vector3 pos)
    {
        PlayOneShot(event_BossWrestler_HitToPlayer, pos);
    }

    public void Play_BossWrestler_Jump(GameObject soundObj)
    {
        PlayOneShot(event_BossWrestler_Jump, soundObj);
    }

    public void Play_BossWrestler_HitGround(Vector3 pos)
    {
        PlayOneShot(event_BossWrestler_HitGround, pos);
    }

    public void Play_BossWrestler_WarningRed(Vector3 pos)
    {
        PlayOneShot(event_BossWrestler_WarningRed, pos);
    }

    public void Play_BossWrestler_Destruction(Vector3 pos)
    {
        PlayOneShot(event_BossWrestler_Destruction, pos);
    }

    public void Play_BossWrestler_HeroLand(Vector3 pos, bool crowdOn)
    {
        // crowdOn picks the landing variant that includes the crowd. Either way it is one
        // positional one-shot.
        if (crowdOn)
        {
            PlayOneShot(event_BossWrestler_HeroLandCrowd, pos);
            return;
        }
        
        PlayOneShot(event_BossWrestler_HeroLand, pos);
    }
    #endregion


    #region Boss - Alpha Defender
    public void Play_AD_CoinCharge(Vector3 pos)
    {
        PlayOneShot(event_Ad_CoinCharge, pos);
    }

    public void Play_AD_CoinFire(Vector3 pos)
    {
        PlayOneShot(event_Ad_CoinFire, pos);
    }

    public void Play_AD_Dodge(GameObject soundObj)
    {
        // Only the dodge follows the boss object. The other Alpha Defender sounds are positional
        // one-shots.
        PlayOneShot(event_Ad_Dodge, soundObj);
    }

    public void Play_AD_Melee(Vector3 pos)
    {
        PlayOneShot(event_Ad_Melee, pos);
    }

    public void Play_AD_Fire(Vector3 pos)
    {
        PlayOneShot(event_Ad_Fire, pos);
    }

    public void Play_AD_Jump(Vector3 pos)
    {
        PlayOneShot(event_Ad_Jump, pos);
    }

    public void Play_AD_JumpFire(Vector3 pos)
    {
        PlayOneShot(event_Ad_JumpFire, pos);
    }

    public void Play_AD_FireWarning(Vector3 pos)
    {
        PlayOneShot(event_Ad_FireWarning, pos);
    }

    public void Play_AD_GunMove(Vector3 pos)
    {
        PlayOneShot(event_Ad_GunMove, pos);
    }
    
    public void Play_AD_GunMove2(Vector3 pos)
    {
        PlayOneShot(event_Ad_GunMove2, pos);
    }
    #endregion


    #region Boss - Hand of Boss
    public void Play_HandOfBoss_ToCrush(Vector3 pos)
    {
        // Hand of Boss sounds are all positional one-shots with no handle.
        PlayOneShot(event_HandOfBoss_ToCrush, pos);
    }

    public void Play_HandOfBoss_Crush(Vector3 pos)
    {
        PlayOneShot(event_HandOfBoss_Crush, pos);
    }

    public void Play_HandOfBoss_PortalOn(Vector3 pos)
    {
        PlayOneShot(event_HandOfBoss_PortalOn, pos);
    }

    public void Play_HandOfBoss_PortalOff(Vector3 pos)
    {
        PlayOneShot(event_HandOfBoss_PortalOff, pos);
    }
    #endregion


    #region Boss - Antagonist
    public void Play_Ant_Dodge(GameObject soundObj)
    {
        // Attached to soundObj. The handle is discarded but still tracked.
        PlayOneShot(event_Ant_Dodge, soundObj);
    }

    public void Play_Ant_DodgeFly(GameObject soundObj)
    {
        PlayOneShot(event_Ant_DodgeFly, soundObj);
    }

    public void Play_Ant_Fire(Vector3 pos)
    {
        PlayOneShot(event_Ant_Fire, pos);
    }

    public void Play_Ant_FireBig(Vector3 pos)
    {
        PlayOneShot(event_Ant_FireBig, pos);
    }

    public void Play_Ant_Jump(GameObject soundObj)
    {
        // Goes through the GameObject overload like the others, so the instance is attached,
        // tracked and released.
        PlayOneShot(event_Ant_Jump, soundObj, false);
    }

    public void Play_Ant_JumpAttackPrep(GameObject soundObj)
    {
        PlayOneShot(event_Ant_JumpAttackPrep, soundObj, false);
    }

    public void Play_Ant_Land(Vector3 pos)
    {
        PlayOneShot(event_Ant_Land, pos);
    }

    public void Play_Ant_Warning(Vector3 pos)
    {
        PlayOneShot(event_Ant_Warning, pos);
    }

    public void Play_Ant_Unhood(Vector3 pos)
    {
        PlayOneShot(event_Ant_Unhood, pos);
    }
    #endregion



    #region Bomb
    public void Play_Bomb_Explode(Vector3 pos)
    {
        PlayOneShot(event_Bomb_Explode, pos);
    }

    public FMOD.Studio.EventInstance Play_Bomb_ActivatedLoop(GameObject soundObj)
    {
        // Returns the bomb's activated loop so it can be stopped when the bomb explodes or is
        // defused.
        return PlayOneShot(event_Bomb_ActivatedLoop, soundObj);
    }

    public void Play_Bomb_Target_Explode(Vector3 pos)
    {
        PlayOneShot(event_Bomb_Target_Explode, pos);
    }

    public FMOD.Studio.EventInstance Play_Bomb_Target_ActivatedLoop(GameObject soundObj)
    {
        // Same as Play_Bomb_ActivatedLoop, for target bombs. Play_Bomb_Target_Explode does not
        // stop this loop.
        return PlayOneShot(event_Bomb_Target_ActivatedLoop, soundObj);
    }
    #endregion




    #region UI
    public void Play_UI_Menu_Open()
    {
        // UI sounds play at the origin and are not tracked, so Pause does not silence menu
        // feedback.
        PlayOneShot(event_Menu_Open);
    }

    public void Play_UI_Menu_Close()
    {
        PlayOneShot(event_Menu_Close);
    }

    public void Play_UI_Menu_Back()
    {
        PlayOneShot(event_Menu_Back);
    }

    public void Play_UI_Menu_Navigate()
    {
        PlayOneShot(event_Menu_Navigate);
    }

    public void Play_UI_Menu_Slider()
    {
        PlayOneShot(event_Menu_Slider);
    }

    public void Play_UI_MenuPause_Open()
    {
        PlayOneShot(event_MenuPause_Open);
    }


    public void Play_UI_MenuUpgrade_Open()
    {
        PlayOneShot(event_MenuUpgrade_Open);
    }

    public void Play_UI_MenuUpgrade_Navigate()
    {
        PlayOneShot(event_MenuUpgrade_Navigate);
    }

    public void Play_UI_MenuUpgrade_Buy()
    {
        PlayOneShot(event_MenuUpgrade_Buy);
    }

    public FMOD.Studio.EventInstance Play_UI_MenuUpgrade_Buying()
    {
        // A null object means no attachment. The instance is tracked and returned so the caller
        // can stop the buying sound when the purchase finishes or is cancelled.
        return PlayOneShot(event_MenuUpgrade_Buying, null);
    }

    public void Play_UI_MenuUpgrade_Cancel()
    {
        PlayOneShot(event_MenuUpgrade_Cancel);
    }

    public void Play_UI_MenuUpgrade_ColumnUnlock()
    {
        PlayOneShot(event_MenuUpgrade_ColumnUnlock);
    }

    public void Play_UI_HologramOpen()
    {
        PlayOneShot(event_HologramOpen);
    }

    public void Play_UI_HologramOpen_Enemy()
    {
        PlayOneShot(event_HologramOpen_Enemy);
    }

    public void Play_UI_TypeWriter()
    {
        // Origin one-shot, with one new sound for each call.
        PlayOneShot(event_TypeWriter);
    }

    public void Play_UI_Text_Angry()
    {
        PlayOneShot(event_Text_Angry);
    }

    public void Play_UI_DialogueChoice_Change()
    {
        PlayOneShot(event_DialogueChoiceChange);
    }

    public void Play_UI_DialogueChoice_Select()
    {
        PlayOneShot(event_DialogueChoiceSelect);
    }

    public void Play_UI_ItemPopup_Open()
    {
        PlayOneShot(event_ItemPopup_Open);
    }

    public void Play_UI_HealthCapsule(int capsuleIndex)
    {
        // capsuleIndex is zero-based and must be below the list's Count.
        PlayOneShot(eventList_HealthCapsules[capsuleIndex]);
    }

    public void Play_UI_HealthUpgrade()
    {
        PlayOneShot(event_HealthUpgrade);
    }
    #endregion
}
