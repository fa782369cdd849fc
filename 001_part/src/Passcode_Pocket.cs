/*
 * Keeps how many passcode paper pieces the pocket holds and sends that count to the UI. It reaches
 * the UI through a scene controller that it finds by tag the first time it is needed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Passcode_Pocket : MonoBehaviour
{
    [SerializeField] [Range(0, 3)] int skyscrapperPassPaperCount_OnPocket;
    SceneController sceneController;

    void Start()
    {
        // A count of zero skips the UI update at start, so the controller is not looked up until
        // UpdatePockect is called.
        if(skyscrapperPassPaperCount_OnPocket <= 0)
            return;
        
        UpdatePockect(skyscrapperPassPaperCount_OnPocket);
    }

#region  Initials
    void SetInitials()
    {
        if(sceneController != null)
            return;

        GameObject curObj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = curObj.GetComponent<SceneController>();
    }
#endregion

#region  Event Receivers
    public void UpdatePockect(int newPaperCount)
    {
        // Must run before the controller is used; the tag lookup happens once and the result is
        // reused.
        SetInitials();
        
        skyscrapperPassPaperCount_OnPocket = newPaperCount;
        sceneController.uiController.passcodePieces.ShowPasscodePieces(skyscrapperPassPaperCount_OnPocket);
    }
#endregion
}
