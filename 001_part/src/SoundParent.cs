/*
 * Places this object at the camera's z plus zDiff on Start and fires a start event, and offers
 * parameterless methods that forward to matching sound calls on the scene controller's sound
 * script. The controller is looked up lazily, and each method returns quietly when no
 * MainCameraParent-tagged object exists, retrying the lookup on the next call.
 */
using UnityEngine;
using UnityEngine.Events;

public class SoundParent : MonoBehaviour
{
    [Header("Detail")]
    [SerializeField][Range(-100f, 100f)] private float zDiff = 0f;

    [Header("Event")]
    [SerializeField] UnityEvent event_Start = null;

    private SceneController sceneController;

    private void Start()
    {
        SetInitials();
        // Without a controller, neither the z placement nor the start event happens. Example:
        // camera z -10 and zDiff 5 give z -5, keeping x and y.
        if (sceneController == null) { return; }

        // Set z value in position
        transform.position = new Vector3(transform.position.x, transform.position.y, sceneController.cam.transform.position.z + zDiff);
        event_Start?.Invoke();
    }

    private void SetInitials()
    {
        // An already found controller ends the lookup; a failed one leaves it null so a later call
        // tries again.
        if (sceneController != null) { return; }

        // Get controller
        GameObject mainCamParentObj = GameObject.FindGameObjectWithTag("MainCameraParent");
        if (mainCamParentObj == null) { return; }

        sceneController = mainCamParentObj.GetComponent<SceneController>();
    }


    // Sounds
    public void Play_Sound_Station_PanelElectric()
    {
        // Each sound method repeats the lazy lookup so it can run before Start.
        SetInitials();
        if (sceneController == null) { return; }

        sceneController.soundScript.Play_Station_PanelElectric(gameObject);
    }
    public void Play_Sound_Station_PanelElectricBig()
    {
        SetInitials();
        if (sceneController == null) { return; }

        sceneController.soundScript.Play_Station_PanelElectricBig(gameObject);
    }
    public void Play_Sound_Station_PC()
    {
        SetInitials();
        if (sceneController == null) { return; }

        sceneController.soundScript.Play_Station_PC(gameObject);
    }
    public void Play_Sound_LaserFire()
    {
        SetInitials();
        if (sceneController == null) { return; }

        sceneController.soundScript.Play_LaserFire(gameObject);
    }
    public void Play_Sound_Hammer_HitEnemy()
    {
        SetInitials();
        if (sceneController == null) { return; }

        // Unlike the gameObject-based calls, this passes only the current position.
        sceneController.soundScript.Play_Hammer_HitEnemy(transform.position);
    }
    public void Play_Sound_Explode()
    {
        SetInitials();
        if (sceneController == null) { return; }

        sceneController.soundScript.Play_Explode(gameObject);
    }
    public void Play_Sound_Merchant_Off()
    {
        SetInitials();
        if (sceneController == null) { return; }

        sceneController.soundScript.Play_Merchant_Off(transform.position);
    }
    public void Play_Sound_Elevator_Stop()
    {
        SetInitials();
        if (sceneController == null) { return; }

        sceneController.soundScript.Play_Elevator_Stop(gameObject);
    }
    public void Play_Sound_Train_Stop()
    {
        SetInitials();
        if (sceneController == null) { return; }

        sceneController.soundScript.Play_Train_Stop(gameObject);
    }
}
