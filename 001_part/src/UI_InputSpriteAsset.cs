/*
 * Picks the TextMeshPro sprite asset for input glyphs. Keyboard input gets the keyboard set. Other
 * input gets the Deck set when Steam is initialised and running on a Steam Deck, and the Xbox set
 * otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class UI_InputSpriteAsset : Singleton<UI_InputSpriteAsset> {
    [Header("Sprite Asset")]
    public TMP_SpriteAsset spriteAsset_Xbox;
    public TMP_SpriteAsset spriteAsset_Keyboard;
    public TMP_SpriteAsset spriteAsset_Switch;
    public TMP_SpriteAsset spriteAsset_Deck;

    public TMP_SpriteAsset GetInput_TextSpriteAsset(InputType inputType) {
        if (inputType == InputType.Keyboard) {
            return spriteAsset_Keyboard;
        }

        if (SteamManager.Initialized && Steamworks.SteamUtils.IsSteamRunningOnSteamDeck()) {
            return spriteAsset_Deck;
        }

        return spriteAsset_Xbox;
    }
}
