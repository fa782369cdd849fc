/*
 * Ends the chapter intro by restoring normal time, unpausing the UI and hiding the intro, whose
 * OnDisable lifts the play block.
 */
using UnityEngine;

public class UI_ChapterIntro_Anim : MonoBehaviour
{
    [SerializeField]
    private UI_ChapterIntro chapterIntro;

    private void IntroEnd() {
        Time.timeScale = 1;
        chapterIntro.uiController.paused = false;
        chapterIntro.gameObject.SetActive(false);
    }
}
