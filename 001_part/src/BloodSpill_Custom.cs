using UnityEngine;

public class BloodSpill_Custom : MonoBehaviour {

    SceneController sceneController;



    void SetInitials()
    {
        if (sceneController != null)
            return;

        GameObject mainCameraNext = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraNext.GetComponent<SceneController>();
    }



    /// <summary>
    /// The sign of the world X scale gives the direction; Ceiling turns -1.0 into -1 and 0.5 into
    /// 1.
    /// </summary>
    public void CreateBloodSpill()
    {
        SetInitials();

        sceneController.bloodEffectController.CreateBloodSpill(transform.position, 
            (int) System.Math.Ceiling(transform.lossyScale.x));
    }
}
