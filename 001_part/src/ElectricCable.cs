/*
 * Cuts a powered cable: it turns off its collider, power and sprite, leaves a mirrored cut effect
 * in the world, then passes the cut on to any attached cable set, electrified object and falling
 * object and shakes the camera.
 */
using UnityEngine;

public class ElectricCable : MonoBehaviour
{
    [Header("Feedback")]
    [Range(0f, 1f)] private float shakeAmount = 0.05f;
    [Range(0f, 1f)] private float shakeDuration = 0.1f;

    [Header("Attached Obj")]
    [SerializeField] private ElectricCableSet attached_electricCableSet = null;
    [SerializeField] private ElectrifiedObj attached_electrifiedObj = null;
    [SerializeField] private FallWithGravity attached_fallWitGravity = null;

    [Header("Component")]
    [SerializeField] private SpriteRenderer sRenderer = null;
    [SerializeField] private Animator animCutEffect = null;
    [SerializeField] private ElectrifiedObj electrifiedObj = null;
    private BoxCollider2D bColl = null;

    private SceneController sceneController;


    private void Awake()
    {
        // Get controller
        GameObject mainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraParent.GetComponent<SceneController>();

        bColl = GetComponent<BoxCollider2D>();
    }

    public void CutCable(float directionX = 1f)
    {
        // Does nothing unless electrifiedObj is assigned and still active.
        if (electrifiedObj == null) { return; }
        if (!electrifiedObj.active) { return; }

        // Disable bColl
        bColl.enabled = false;

        // Electric off
        if (electrifiedObj.gameObject.activeInHierarchy)
        {
            // ElectricOff is called only while that object is active in the hierarchy.
            electrifiedObj.ElectricOff();
        }

        // Disable sprite
        sRenderer.gameObject.SetActive(false);

        // Put cut effect
        animCutEffect.gameObject.SetActive(true);
        // Unparented so the effect stays in the scene independent of this cable's hierarchy.
        animCutEffect.transform.SetParent(null);
        // Mirrors by directionX and forces y scale to 1: with directionX -1 and x scale 2 the
        // result is -2, 1.
        animCutEffect.transform.localScale = new Vector3(animCutEffect.transform.localScale.x * directionX, 1f, animCutEffect.transform.localScale.z);

        // ElectricCableSet
        if (attached_electricCableSet != null)
        {
            attached_electricCableSet.CutCable();
        }

        // Attached ElectrifiedObj
        if (attached_electrifiedObj != null)
        {
            attached_electrifiedObj.ElectricOff();
        }

        // Attached FallWithGravity
        if (attached_fallWitGravity != null)
        {
            attached_fallWitGravity.FallToGround();
        }

        // Screenshake
        sceneController.camShakeScript.ShakeIt(shakeDuration, shakeAmount);
    }
}
