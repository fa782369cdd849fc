/*
 * Runs a passcode screen where each typed letter fills the next space in order. A letter counts as
 * correct when its GameObject name contains "0" followed by the current space index. Three correct
 * letters raise the unlock event. Screen_Reset hides the spaces and clears both counters, and
 * Screen_CorrectVisual tints every letter sprite separately.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SkyscrapperPasscodeScreen : MonoBehaviour
{
    [Header("Lines")]
    [SerializeField] List<SpriteRenderer> listLetters;
    [SerializeField] List<SpriteRenderer> listPuzzleSpaces;
    [Header("Color")]
    [SerializeField] Color clr_Correct;
    [Header("Event")]
    [SerializeField] UnityEvent event_Correct;
    int curSpaceIndex = 0;
    int curPassCorrectLetterCount = 0;

    public void Screen_TypeLetter(SpriteRenderer sRendererNewLetter)
    {
        // Once every space is filled, further letters are ignored until Screen_Reset.
        if(curSpaceIndex >= listPuzzleSpaces.Count)
            return;
        
        listPuzzleSpaces[curSpaceIndex].sprite = sRendererNewLetter.sprite;
        listPuzzleSpaces[curSpaceIndex].gameObject.SetActive(true);

       // Correct Letter
        if(sRendererNewLetter.gameObject.name.Contains("0" + curSpaceIndex.ToString()))
        {
            curPassCorrectLetterCount += 1;
            // The threshold stays at three whatever the number of spaces. Wrong letters still use
            // up a space, and because of >= each correct letter after the third raises the event
            // again.
            if(curPassCorrectLetterCount >= 3)
            {
            // Correct Code : Unlock

                Screen_PasscodeCorrect();
            }
        }
        
        curSpaceIndex += 1;  
        Debug.Log("Correct Letter Count: " + curPassCorrectLetterCount.ToString());
    }

    public void Screen_Reset()
    {
        for(int i = 0; i < listPuzzleSpaces.Count; i++)
        {
            // Only hides the spaces; their sprites stay until the next typed letter overwrites
            // them.
            listPuzzleSpaces[i].gameObject.SetActive(false);
        }
        curPassCorrectLetterCount = 0;
        curSpaceIndex = 0;
    }

    public void Screen_PasscodeCorrect()
    {
        event_Correct.Invoke();
    }

    public void Screen_CorrectVisual()
    {
        foreach(SpriteRenderer sRend in listLetters)
        {
            sRend.color = clr_Correct;
        }
    }
}
