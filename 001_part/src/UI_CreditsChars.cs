/*
 * Steps through character sprites on a credits image, one per SetNextChar call, scaling the image
 * to each sprite's pixel size relative to 2048, and hides it once the list runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_CreditsChars : MonoBehaviour {
    [Header("Component")]
    [SerializeField]
    private Image imgChar;
    [SerializeField]
    private Image imgChar_OtherPart;

    [Header("Sprite")]
    [SerializeField]
    private List<Sprite> listChars;

    /// <summary>
    /// Starts at -1 so the first SetNextChar shows index 0.
    /// </summary>
    private int curCharIndex = -1;
    private Vector2 imgChar_DefaultScale;

    private bool initialized = false;

    private void SetInitials() {
        if (initialized == true) { return; }

        imgChar_DefaultScale = imgChar.transform.localScale;
        initialized = true;
    }

    public void SetNextChar() {
        SetInitials();

        curCharIndex++;
        if (curCharIndex >= listChars.Count) {
            imgChar.gameObject.SetActive(false);
            return;
        }
        imgChar.sprite = listChars[curCharIndex];
        imgChar_OtherPart.gameObject.SetActive(curCharIndex == 2);

        float sizeX = imgChar.sprite.rect.width;
        float sizeY = imgChar.sprite.rect.height;
        // Both axes scale from the default X scale. A default of 1 and a 1024 by 2048 sprite give
        // 0.5 by 1.
        Vector2 newScale = new Vector2(imgChar_DefaultScale.x * (sizeX / 2048), imgChar_DefaultScale.x * (sizeY / 2048));
        imgChar.transform.localScale = newScale;
    }
}
