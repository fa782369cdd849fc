/*
 * Keeps one language choice that persists across scenes. Awake takes the saved language code, or
 * picks one from the system language when none is saved, and applies it. Lang_Change_Next and
 * Lang_Change_Prev step through the code list with wraparound. SelectLanguage turns a code into
 * its display name, hands that name to the VIDE dialogue system without spaces and to I2
 * Localization as is, and saves the code.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Schema;
using System;
using System.IO.IsolatedStorage;

public class Language : MonoBehaviour {

    /// <summary>
    /// Order matters: langCurIndex and the system language mapping in Awake both index into this
    /// list.
    /// </summary>
    private List<string> listLangs = new List<string>() {

        "en",
        "tr",
        "de",
        "fr",
        "es-ES",
        "es-US",
        "pt-BR",
        "ru",
        "ja",
        "zh-CN",
        "zh-TW"
    };


    int langCurIndex;

    [HideInInspector]
    public string languageFull;


    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        string curLang = SaveSystem.Load_Settings_General().lang;


        // A null or empty saved code means no choice has been made yet, so the system language
        // decides.
        if(String.IsNullOrEmpty(curLang))
        {

            if(Application.systemLanguage == SystemLanguage.Turkish)
            {
                langCurIndex = 1;
            }
            else if(Application.systemLanguage == SystemLanguage.German)
            {
                langCurIndex = 2;
            }
            else if (Application.systemLanguage == SystemLanguage.French)
            {
                langCurIndex = 3;
            }
            else if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                // Spanish maps to es-ES; es-US at index 5 is reached only from a saved code or by
                // cycling.
                langCurIndex = 4;
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                langCurIndex = 6;
            }
            else if (Application.systemLanguage == SystemLanguage.Russian)
            {
                langCurIndex = 7;
            }
            else if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                langCurIndex = 8;
            }
            else if (Application.systemLanguage == SystemLanguage.Chinese ||
                Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                // Generic Chinese is treated as simplified.
                langCurIndex = 9;
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                langCurIndex = 10;
            }
            else
            {
                langCurIndex = 0;
            }

            curLang = listLangs[langCurIndex];
        }
        else
        {
            // A saved code not in the list leaves langCurIndex at its current value, 0 at startup,
            // while the code itself is still passed to SelectLanguage.
            for (int i = 0; i < listLangs.Count; i++)
            {
                if(listLangs[i] == curLang)
                {
                    langCurIndex = i;
                    break;
                }
            }
        }



        // This is switched on before the first SelectLanguage call, which sets the VIDE language.
        VIDE_Data.VD.localizationEnabledSET = true;

        SelectLanguage(curLang);
    }

    public void Lang_Change_Next()
    {
        langCurIndex += 1;
        SelectLanguage_ByIndex();
        
    }

    public void Lang_Change_Prev()
    {
        langCurIndex -= 1;
        SelectLanguage_ByIndex();
    }

    public void SelectLanguage_ByIndex()
    {
        // The index wraps both ways: from index 10, Next gives 11 and lands on 0; from 0, Prev
        // gives -1 and lands on 10.
        if(langCurIndex >= listLangs.Count)
        {
            langCurIndex = 0;
        }
        else if(langCurIndex < 0)
        {
            langCurIndex = listLangs.Count - 1;
        }

        SelectLanguage(listLangs[langCurIndex]);
    }

    public void SelectLanguage(string language)
    {

        // A code not listed in this chain leaves languageFull at its previous value.
        if (language == "tr")
        {
            languageFull = "Turkish";
        }
        else if (language == "en")
        {
            languageFull = "English";
        }
        else if (language == "zh-CN")
        {
            languageFull = "Simplified Chinese";
        }
        else if (language == "zh-TW")
        {
            languageFull = "Traditional Chinese";
        }
        else if (language == "ja")
        {
            languageFull = "Japanese";
        }
        else if (language == "de")
        {
            languageFull = "German";
        }
        else if (language == "es-ES")
        {
            languageFull = "Castilian Spanish";
        }
        else if (language == "ru")
        {
            languageFull = "Russian";
        }
        else if (language == "fr")
        {
            languageFull = "French";
        }
        else if (language == "es-US")
        {
            languageFull = "LATAM";
        }
        else if (language == "pt-BR")
        {
            languageFull = "Brazilian Portuguese";
        }


        // Dialogues are fetched before the language is set; VIDE gets the name without spaces, so
        // "Simplified Chinese" becomes "SimplifiedChinese".
        VIDE_Data.VD.FetchDiags();
        VIDE_Data.VD.SetCurrentLanguage(languageFull.Replace(" ", ""));


        I2.Loc.LocalizationManager.CurrentLanguage = languageFull;

        // Only the short code is saved, and Awake matches it against listLangs next time.
        SaveSystem.Save_Settings_General_Language(language);


        Debug.Log("Language: " + language);
    }
}
