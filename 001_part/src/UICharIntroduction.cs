/*
 * Shows an intro for the character in targetObj: on Start it finds the SceneController on the
 * object tagged MainCameraParent and runs the sequence. The sequence blocks play, zooms the camera
 * to a fixed size, centres it near the target and pauses. It turns on the camera's intro animation
 * and waits. Then it restores the saved camera settings, unpauses, unblocks play, fires
 * event_OnClose and disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UICharIntroduction : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] private GameObject targetObj;

    [Header("Timing")]
    [SerializeField] [Range(0f, 5f)] private float time;

    [Header("Event")]
    [SerializeField] private UnityEvent event_OnClose;

    private Animator anim;

    [HideInInspector] public SceneController sceneController;


    private void Awake()
    {
        anim = GetComponent<Animator>();
    }
    

    private void Start()
    {
        // StartIntroduction reads sceneController, so calling it before Start has assigned the
        // field would fail.
        GameObject mainCameraObj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraObj.GetComponent<SceneController>();

        StartIntroduction();
    }

    public void StartIntroduction()
    {
        // The same ToString() key goes to PreventPlaying_RemoveObj at the end, so the block is
        // lifted by the matching entry.
        sceneController.PreventPlaying_AddObj(ToString());

        StartCoroutine(Coroutine_StartIntroduction());
        
    }
    private IEnumerator Coroutine_StartIntroduction()
    {
        sceneController.soundScript.Play_EnemyIntro();

        // These are captured before the zoom changes them, so the same values can be restored
        // after the wait.
        float defaultUnitSize = sceneController.camScript.defaultUnitSize;
        float camTargetDiffX = sceneController.camScript.camTargetDif.x;

        sceneController.main.UnitsSize = 4;
        sceneController.main.ComputeResolution();

        // The camera sits 1 unit right of and 0.5 above the target and keeps its own z; a target
        // at (10, 2) gives (11, 2.5).
        Vector3 camPos = new Vector3(targetObj.transform.position.x + 1f, targetObj.transform.position.y + 0.5f, sceneController.camScript.transform.position.z);
        sceneController.camScript.transform.position = camPos;

        sceneController.Pause(true);

        sceneController.camScript.anim.SetBool("char_introduction", true);
        
        // This counts unscaled time, so the wait does not depend on Time.timeScale.
        yield return new WaitForSecondsRealtime(time);
        

        sceneController.camScript.ChangeTarget_ToDefault();
        sceneController.camScript.ZoomQuickAndPermanent_Basic(defaultUnitSize);
        sceneController.camScript.ChangeCamTargetDiffX(camTargetDiffX);
        sceneController.camScript.anim.SetBool("char_introduction", false);

        sceneController.Pause(false);
        sceneController.PreventPlaying_RemoveObj(ToString());

        event_OnClose?.Invoke();

        gameObject.SetActive(false);
    }
}
