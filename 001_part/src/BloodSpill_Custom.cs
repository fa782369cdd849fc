using UnityEngine;

public class BloodSpill_Custom : MonoBehaviour {

    SceneController sceneController;



    void SetInitials()
    {
        if (sceneController != null)
            return;

        GameObject mainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraParent.GetComponent<SceneController>();
    }



    /// <summary>
    /// The sign of the world X scale gives the direction: -0.5 gives -1 and 0.5 gives 1.
    /// </summary>
    public void CreateBloodSpill()
    {
        SetInitials();

        sceneController.bloodEffectController.CreateBloodSpill(transform.position, 
            transform.lossyScale.x < 0 ? -1 : 1);
    }
}
