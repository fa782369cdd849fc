using System.Collections;
using System.Collections.Generic;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game canvas (the object tagged MainCanvas). It holds the HUD and menu parts that the
/// scene's scripts reach through SceneController.uiController, and makes the HUD updates they ask
/// for: ammo, weapon and anomaly power slots, HUD visibility, black bars and screens, the screen
/// flash and the pause state.
/// </summary>
public class UIController : MonoBehaviour
{
    [Header("Menu")]
    public UIMenuParent menuParent;
    public UI_ItemPopup itemPopup;
    public UIKeycards keycards;
    public UIPasscodePieces passcodePieces;

    [Header("Coins & Combo")]
    public UICoinParent coinParent;
    public UICoinParent coinEmotionPositive;
    public UICoinParent coinEmotionNegative;
    public UI_ComboHolder comboHolder;
    [Tooltip("Levels without the coin HUD leave combos out of the coin count.")]
    public bool showCoinUI = true;

    [Header("Dialogue")]
    public UIDialogueButtonList dialogueBoxButtonsScript;
    public GameObject dialogueChoiceObj;
    // The speaker's dialogue box of the running cinematic; CinematicController sets and clears it.
    [HideInInspector] public UIDialogueParent dialogueParent;

    [Header("HUD")]
    [Tooltip("Everything ToggleHud shows and hides.")]
    [SerializeField] private List<GameObject> listHud;
    public RectTransform upperLeft;
    public GameObject compass;
    public UI_ChapterIntro chapterIntro;
    public Text txtLvlNo;
    public Text timerText;
    public Text txtRestart;
    public Text txtTimerCountdown;
    public UI_WeaponInfoHolder weaponInfoHolder;
    public UI_WeaponInfoHolder_Anomaly weaponInfoHolder_Anomaly;
    [Tooltip("Prefab of the shield break icon shown over the player.")]
    public GameObject icon_shieldBreak;
    // Melee prompts of objects that wait for the player to get the hammer.
    [HideInInspector] public List<UIMeleeRangeInput> listMeleeRangeInputs_WithoutEnemy = new List<UIMeleeRangeInput>();

    [Header("Screen")]
    public Animator fadeAnim;
    [SerializeField] private FlashEffect flashEffect;
    [SerializeField] private Animator animBlackBar;
    [SerializeField] private GameObject blackScreen_2;
    [SerializeField] private LevelTransitionType levelTransition_Exit;
    [Tooltip("Background colour of the loading screen when this level is left for the next one.")]
    public Color colorLoadingBG_NextScene = Color.black;

    [Header("Sprites")]
    [SerializeField] private KeycardType_Sprite_Dictionary dicKeycardSprite;
    [SerializeField] private TMP_SpriteAsset spriteAsset_Xbox;
    [SerializeField] private TMP_SpriteAsset spriteAsset_Keyboard;
    [SerializeField] private TMP_SpriteAsset spriteAsset_Deck;

    // True while a menu or the chapter intro holds the game; gameplay input checks it.
    [HideInInspector] public bool paused;

    private SceneController sceneController;
    private Coroutine coroutine_PauseBoolState;

    /// <summary>
    /// The scene's SceneController, looked up on first use, so it does not matter whether the
    /// canvas or the camera parent was made first.
    /// </summary>
    public SceneController sceneScript
    {
        get
        {
            if (sceneController == null)
            {
                GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
                sceneController = cameraParent.GetComponent<SceneController>();
            }

            return sceneController;
        }
    }

    #region HUD
    public void ToggleHud(bool state)
    {
        foreach (GameObject hudObj in listHud)
        {
            if (hudObj != null)
            {
                hudObj.SetActive(state);
            }
        }
    }

    /// <summary>
    /// Shows the main ranged weapon and its ammo: the icon of the gun the player holds, the ammo
    /// count against the clip size, or an empty slot when no gun is held.
    /// </summary>
    public void UpdateAmmoUI()
    {
        Player pScript = sceneScript.pScript;
        UIWeaponInfo weaponInfo = weaponInfoHolder.weaponInfo_Main;

        PickupTypes weaponType = PickupTypes.Empty;
        if (pScript.rangedWeapon_Main != null)
        {
            weaponType = pScript.rangedWeapon_Main.weaponType;
        }

        weaponInfo.ChangeGunUI(weaponType);

        if (weaponType == PickupTypes.Empty)
        {
            weaponInfo.SetAmmoText("");
            return;
        }

        // Thrown weapons (boomerang, sticky bomb) have no gun; their count is their whole clip.
        int ammo = pScript.rangedWeapon_Main.ammo;
        Gun gun;
        int clipSize = pScript.dicGuns.TryGetValue(weaponType, out gun) ? gun.GetClipSize() : ammo;

        weaponInfo.SetAmmoText(ammo, clipSize, true);
    }

    /// <summary>
    /// Shows or hides the main weapon slot; a save that has not unlocked the ranged weapon hides
    /// it.
    /// </summary>
    public void UpdateUI_FromSave_Weapon(bool state)
    {
        weaponInfoHolder.weaponInfo_Main_visibility = state;
        weaponInfoHolder.weaponInfo_Main.gameObject.SetActive(state);
        weaponInfoHolder.SetBar_Width();
    }

    /// <summary>
    /// Shows or hides an anomaly power's slot, depending on whether the player owns the power.
    /// </summary>
    public void UpdateUI_FromSave_AnomalyPower(SaveData_Equipment_Key equipment, bool state)
    {
        weaponInfoHolder_Anomaly.SetInitials();
        weaponInfoHolder_Anomaly.list_WeaponInfos_visibility[equipment] = state;
        weaponInfoHolder_Anomaly.list_WeaponInfos[equipment].gameObject.SetActive(state);
        weaponInfoHolder_Anomaly.SetBar_Width();

        if (state)
        {
            UpdateUI_AnomalyPower(equipment);
        }
    }

    /// <summary>
    /// Lights an anomaly power's slot when its bar is full and the power can be used, and dims it
    /// otherwise.
    /// </summary>
    public void UpdateUI_AnomalyPower(SaveData_Equipment_Key equipment)
    {
        bool ready = sceneScript.pScript.shieldAttackController.IsPowerReady(equipment);
        weaponInfoHolder_Anomaly.list_WeaponInfos[equipment].SetWeaponInfoVisibility(ready);
    }

    public Sprite GetKeycardSprite(KeycardType keycardType)
    {
        return dicKeycardSprite[keycardType];
    }

    /// <summary>
    /// The keyboard has its own button icons. Any other input shows Steam Deck icons when Steam
    /// reports a Deck, and Xbox icons otherwise.
    /// </summary>
    public TMP_SpriteAsset GetInput_TextSpriteAsset(InputType inputType)
    {
        if (inputType == InputType.Keyboard)
        {
            return spriteAsset_Keyboard;
        }

        if (SteamManager.Initialized && SteamUtils.IsSteamRunningOnSteamDeck())
        {
            return spriteAsset_Deck;
        }

        return spriteAsset_Xbox;
    }
    #endregion

    #region Screen
    /// <summary>
    /// The cinematic black bars slide in and out with their animation.
    /// </summary>
    public void BlackBarShow(bool state)
    {
        animBlackBar.SetBool("show", state);
    }

    /// <summary>
    /// The black screen that covers a restart while the scene reloads.
    /// </summary>
    public void Toggle_BlackScreen_2(bool state)
    {
        blackScreen_2.SetActive(state);
    }

    /// <summary>
    /// Starts the exit transition before the level is left: a plain black screen when the scene
    /// asks for one, otherwise the slide set for this level (trigger "exit_LeftToRight" and so
    /// on). NoTransition leaves the screen as it is.
    /// </summary>
    public void LevelTransition_Set_Exit()
    {
        if (sceneScript.blackScreenOnTransition)
        {
            Toggle_BlackScreen_2(true);
            return;
        }

        if (levelTransition_Exit == LevelTransitionType.NoTransition)
        {
            return;
        }

        fadeAnim.SetTrigger("exit_" + levelTransition_Exit);
    }

    /// <summary>
    /// Flashes the screen for a kill, a hit taken or health gained. The flash object switches
    /// itself off when its fade ends, so it is switched back on first. Other effect types have no
    /// flash, and the screen flash setting turns them all off.
    /// </summary>
    public void FlashEffect(EffectTypes type)
    {
        if (!SaveSystem.Load_Settings_General().screenFlash)
        {
            return;
        }

        if (type != EffectTypes.Kill && type != EffectTypes.TakeDamage && type != EffectTypes.TakeHealth)
        {
            return;
        }

        flashEffect.gameObject.SetActive(true);

        if (type == EffectTypes.Kill)
        {
            flashEffect.KillEffect();
        }
        else if (type == EffectTypes.TakeDamage)
        {
            flashEffect.TakeDamageEffect();
        }
        else
        {
            flashEffect.TakeHealthEffect();
        }
    }
    #endregion

    #region Pause
    /// <summary>
    /// Opens or closes the pause menu, e.g. when a controller is unplugged.
    /// </summary>
    public void Pause_Set(bool state)
    {
        menuParent.EnableMenu_Pause(state);
    }

    /// <summary>
    /// The paused flag follows a menu one frame late, so the press that closes a menu is not also
    /// taken by gameplay (a dialogue skip, for example) in the same frame.
    /// </summary>
    public void PauseBoolState_Set_Delayed(bool state)
    {
        if (coroutine_PauseBoolState != null)
        {
            StopCoroutine(coroutine_PauseBoolState);
        }

        coroutine_PauseBoolState = StartCoroutine(Coroutine_PauseBoolState(state));
    }

    private IEnumerator Coroutine_PauseBoolState(bool state)
    {
        // A frame passes even at time scale 0, so this still ends while the game is paused.
        yield return null;

        paused = state;
        coroutine_PauseBoolState = null;
    }
    #endregion
}
