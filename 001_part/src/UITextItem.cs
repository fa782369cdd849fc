/*
 * Wraps whichever text component sits on this object, a legacy Text or a TextMeshProUGUI, so
 * callers can set text, font size, localization terms and parameters through one API. SetInitials
 * caches the components once and records the starting text as originalText. SetText either writes
 * the string directly or, when an enabled Localize component exists, treats it as a term and keeps
 * its translation. UpdateInputInText takes originalText, swaps each {name} placeholder for an
 * input binding string from InputHandler, and passes the result to SetText_AfterInputUpdate. That
 * method writes only after a placeholder has been replaced. Set_FromStart clears the cached
 * components and can re-enable Localize first.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Febucci.UI;

public class UITextItem : MonoBehaviour
{
    [Header("Color")]
    public List<Color> listClrCustom;

    /// <summary>
    /// Writes go to txt when both components exist, but GetText reads txtPro first.
    /// </summary>
    private Text txt;
    [HideInInspector]
    public TextMeshProUGUI txtPro;
    /// <summary>
    /// Source string for placeholder substitution. It is set by SetInitials from the current text,
    /// and by SetText when updateOriginalText is true.
    /// </summary>
    private string originalText;
    private string localizeTerm;

    [HideInInspector]
    public float defaultFontSize;
    /// <summary>
    /// Set once UpdateInputInText replaces a placeholder and never cleared in this class. Until
    /// then SetText_AfterInputUpdate leaves the text untouched.
    /// </summary>
    private bool hasInput;

	/// <summary>
	/// When true, OnEnable runs Set_FromStart, which resets this flag, so the refresh happens on
	/// the next enable only.
	/// </summary>
	[HideInInspector]
	public bool setFromStart;

    private InputDeviceChange_UI inputDeviceChangeUI;
    private Localize txtLocalize;
    private LocalizationParamsManager txtLocalParams;

    private TextAnimator txtAnimator;
    private TextAnimatorPlayer txtAnimatorPlayer;
    private void Awake() {
        SetInitials();
    }
    private void OnEnable() {
		if (setFromStart) {
			Set_FromStart();
		}
	}
    public void Set_FromStart(bool localizeOn = true) {
        // Clearing both references defeats the early return in SetInitials, so components,
        // originalText and the default font size are read again.
        txt = null;
        txtPro = null;
        if (localizeOn) {
            if (txtLocalize == null) {
                txtLocalize = GetComponent<Localize>();
            }

            if (txtLocalize != null) {
                // Localize is enabled before SetInitials runs, because SetInitials drops a
                // disabled Localize reference.
                txtLocalize.enabled = true;
            }
        }

        SetInitials();
        UpdateInputInText();
        setFromStart = false;
    }

    public void SetInitials()
    {
        // Once either text component is found, nothing is re-read, including a Localize enabled
        // later. An object with neither component is searched again on every call.
        if (txt != null || txtPro != null) {
            return;
        }

        try {
            txt = this.GetComponent<Text>();
            txtPro = this.GetComponent<TextMeshProUGUI>();
            inputDeviceChangeUI = this.GetComponent<InputDeviceChange_UI>();

            //For text animator
            txtAnimator = this.GetComponent<TextAnimator>();
            txtAnimatorPlayer = this.GetComponent<TextAnimatorPlayer>();
            // A disabled TextAnimatorPlayer is treated as absent.
            if (txtAnimatorPlayer != null) {
                if (txtAnimatorPlayer.enabled == false) {
                    txtAnimatorPlayer = null;
                }
            }

            if (txtLocalize == null) {
                txtLocalize = this.GetComponent<Localize>();
            }


            if (txtLocalize != null)
            {
                // Dropping a disabled Localize makes SetText write raw strings instead of treating
                // them as terms.
                if (txtLocalize.enabled == false) {
                    txtLocalize = null;
				}
			}

			// Read after Localize is resolved, because GetText falls back to the term's
			// translation when the component text is empty.
			originalText = GetText();
            
            //Defaults
            if (txt != null)
            {
                defaultFontSize = txt.fontSize;
            }
            else if (txtPro != null)
            {
                defaultFontSize = txtPro.fontSize;
            }
        }
        catch(Exception e)
        {
			Debug.LogError("WARNING: " + e.Message);
        }
    }
    /// <summary>
    /// With no Localize, newText is written as-is. Otherwise newText is stored as the term and its
    /// translation (empty when the lookup gives null) replaces newText, so originalText holds
    /// translated text for later placeholder substitution.
    /// </summary>
    public void SetText(string newText, bool updateOriginalText = true)
    {
        SetInitials();

        if (txtLocalize == null)
        {
			if (txt != null)
            {
                txt.text = newText;
            }
            else if (txtPro != null)
            {
                txtPro.text = newText;
            }
        }
        else
        {
			if (txtLocalize != null)
			{
				txtLocalize.enabled = true;
			}

			localizeTerm = newText;
			txtLocalize.Term = newText;


            // An empty term clears the visible text at once; the translation lookup below still
            // runs for it.
            if (string.IsNullOrEmpty(newText))
            {
                if (txt != null)
                {
                    txt.text = "";
                }
                else if (txtPro != null)
                {
                    txtPro.text = "";
                }
            }

            string translation = newText;
            if (txtLocalize != null)
            {
                translation = LocalizationManager.GetTranslation(newText, true, 0, true, false, null, null, true);
            }
            if (translation == null)
            {
                translation = "";
            }

            // Only the animator player is handed the translated string here. Without one, this
            // branch writes nothing to the text component itself.
            if (txtAnimatorPlayer != null)
            {
                txtAnimatorPlayer.ShowText(translation);
            }
        
            newText = translation;
		}

        // Passing false keeps the previous originalText, so a later UpdateInputInText rebuilds
        // from the old source.
        if (updateOriginalText)
        {
            originalText = newText;
        }
    }
    private void SetText_AfterInputUpdate(string newText)
    {
        SetInitials();

        // Plain texts never pass this check, so this path cannot overwrite them.
        if (hasInput == false) {
            return;
        }

        if (txtLocalize == null)
        {
            if (txt != null)
            {
                txt.text = newText;
            }
            else if (txtPro != null)
            {
                txtPro.text = newText;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(newText))
            {
                if (txt != null)
                {
                    txt.text = "";
                }
                else if (txtPro != null)
                {
                    txtPro.text = "";
                }
            }

            if (txtAnimatorPlayer != null)
            {
                // Any reveal in progress is stopped before the substituted string is shown.
                txtAnimatorPlayer.StopShowingText();
                txtAnimatorPlayer.ShowText(newText);
            }
            else
            {
				if (txtLocalize != null)
				{
					// Localize is disabled before the direct write; SetText and Set_FromStart
					// enable it again.
					txtLocalize.enabled = false;
				}
				if (txt != null)
                {
                    txt.text = newText;
                }
                else if (txtPro != null)
                {
                    txtPro.text = newText;
                }
            }
        }
    }
    public void SetTextWithInput(string newText)
    {
        // Order matters: SetText refreshes originalText, which UpdateInputInText then scans for
        // placeholders.
        SetText(newText);
        UpdateInputInText();
    }
    /// <summary>
    /// Does not call SetInitials, so before the components are cached only defaultFontSize changes.
    /// Legacy Text truncates the size, e.g. 18.7 becomes 18.
    /// </summary>
    public void Set_Font(float value) {
        defaultFontSize = value;
        if (txt != null)
        {
            txt.fontSize = (int)defaultFontSize;
        }
        else if (txtPro != null)
        {
            txtPro.fontSize = defaultFontSize;
        }
    }
    public void SetParam(string paramName, int value)
    {
        // Looked up lazily and cached. The call silently does nothing when no
        // LocalizationParamsManager is present.
        if (txtLocalParams == null)
        {
            txtLocalParams = this.GetComponent<LocalizationParamsManager>();
        }
        if (txtLocalParams == null)
        {
            return;
        }
        txtLocalParams.SetParameterValue(paramName, value.ToString(), true);
    }
    public string GetText()
    {
        string returnValue = "";

        if (txtPro != null)
        {
			returnValue = txtPro.text;
        }
        else if (txt != null)
        {
			returnValue = txt.text;
        }

        // Empty component text falls back to translating the enabled Localize term.
        if (string.IsNullOrEmpty(returnValue) && txtLocalize != null && txtLocalize.enabled && txtLocalize.Term.Length > 0)
        {
            returnValue = LocalizationManager.GetTranslation(txtLocalize.Term, true, 0, true, false, null, null, true);
		}

        return returnValue;
	}
    public void UpdateInputInText()
    {
        SetInitials();

        string tmpString = originalText;

        // With no source string there is nothing to substitute, and the text is left as it is.
        if (tmpString == null) {
            return;
        }

        // Empty means no forced device; a UI limited to one input type passes that type instead.
        InputType inputType = InputType.Empty;

        if (inputDeviceChangeUI != null) {
            if (inputDeviceChangeUI.onlyOneInput) {
                inputType = inputDeviceChangeUI.onlyOneInput_Type;
			}
		}

        // Each pass takes the token that StringCustom.GetStringBetweenTwoStrings finds between
        // braces and replaces every "{token}" with its binding string. The loop stops when no
        // brace pair remains, or at once when the string holds "{[" and "]}", which leaves the
        // remaining tokens as they are.
        while (tmpString.Contains("{") && tmpString.Contains("}"))
        {
            if (tmpString.Contains("{[") && tmpString.Contains("]}")) {
                break;
			}

            var inputString = StringCustom.GetStringBetweenTwoStrings(tmpString, "{", "}");

            var bindingResult = InputHandler.GetInputBindingKey(inputString, inputDeviceChangeUI.inputActionType, inputType);

            tmpString = tmpString.Replace("{" + inputString + "}", bindingResult);

            // Marks this item as input-driven so SetText_AfterInputUpdate writes the result.
            hasInput = true;
		}

        SetText_AfterInputUpdate(tmpString);
    }
    public void UpdateSpriteAsset(TMP_SpriteAsset spriteAsset) {
        // Legacy Text has no sprite asset, so only TextMeshPro items change.
        if (txtPro == null) {
            return;
		}

        txtPro.spriteAsset = spriteAsset;
	}
}
