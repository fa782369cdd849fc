/*
 * Shows as many passcode-piece images as pieces collected and hides the rest, in list order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPasscodePieces : MonoBehaviour
{
    [SerializeField] private List<Image> listImgPasscodePieces;
    private UIController uiController;

    private void SetInitials()
    {
        if (uiController != null)
            return;

        uiController = GetComponentInParent<UIController>();
    }

    public void ShowPasscodePieces(int pieceCount)
    {
        SetInitials();

        for (int i = 0; i < listImgPasscodePieces.Count; i++)
            listImgPasscodePieces[i].gameObject.SetActive(pieceCount > i);
    }
}
