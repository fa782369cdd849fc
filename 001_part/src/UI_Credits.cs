/*
 * Runs the credits scene. On enable it finds or creates the shared sound, language and input
 * objects, starts the credits music and subscribes to an any-input menu action. A coroutine checks
 * once a second whether the scrolling parent has risen far enough, then ends the scene. EndScene
 * runs once, fades to black and loads scene 1 after 1.1 s. Any input while the credits run shows
 * the skip slider, which hides again four seconds after the latest input.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class UI_Credits : MonoBehaviour
{
    [Header("Prefab")]
    public GameObject prefab_language;
    public GameObject prefab_soundController;
    public GameObject prefab_userInput;


    [Header("Component")]
	[SerializeField]
	private GameObject slidingItemsParent;
    [SerializeField]
    private RectTransform slidingItemsParent_Rect;

	[SerializeField]
	private Text txtVersionNo;

	[SerializeField]
	private Animator animBlackScreen;

	[SerializeField]
	private GameObject skipSliderParent;


    [Header("Sound")]
    [SerializeField]
    private MusicType music;

	[Header("Reference")]
	[HideInInspector]
	public SoundController soundController;

	[HideInInspector]
	public Language langController;

	private bool sceneEnding;

	private MenuInputActions controls;

	private Coroutine coroutine_CheckSkipVisibility;

	public void SetInitials() {

		// The sound controller doubles as the initialised flag, so the lookups and the input
		// subscription happen once even if the object is enabled again.
		if (soundController != null)
		{
			return;
		}


		slidingItemsParent_Rect = slidingItemsParent.GetComponent<RectTransform>();

		txtVersionNo.text = "v." + Application.version;

		GameObject soundController_Obj = GameObject.FindGameObjectWithTag("SoundController");
		// An existing tagged object is reused; the prefab is instantiated only when none is found.
		if (soundController_Obj == null)
		{
			soundController_Obj = GameObject.Instantiate(prefab_soundController);
		}
		soundController = soundController_Obj.GetComponent<SoundController>();




		// Language Controller
		GameObject[] languageObjArray = GameObject.FindGameObjectsWithTag("Language");
        GameObject languageObj = null;

        if (languageObjArray.Length == 0)
        {
            languageObj = Instantiate(prefab_language);
		}
        else
        {
            // With several Language objects, the first one returned is used.
            languageObj = languageObjArray[0];
		}
        langController = languageObj.GetComponent<Language>();


        //USER INPUT
        GameObject userInputObj = GameObject.FindGameObjectWithTag("InputManager");
        if (userInputObj == null) {
            // The instance is not kept; it only needs to exist.
            Instantiate(prefab_userInput);
        }

        soundController.PlayMusic(music, 0);
        soundController.PlayAmbientSounds(new System.Collections.Generic.List<AmbientType>());
        soundController.UpdateVolume_MenuState(false);

		controls = new MenuInputActions();
	    // Added once, since SetInitials creates the action set only on its first full run.
	    controls.menu.any.performed += ctx => InputAction_Any();
	}
	private void OnEnable()
	{
		SetInitials();
        controls.Enable();
        // A fresh check starts on every enable, because disabling the object stops its coroutines.
        StartCoroutine(Coroutine_CheckForEnd());
    }
    private void OnDisable()
    {
        controls.Disable();
    }
    private IEnumerator Coroutine_CheckForEnd() {
        // Waits a second before each check, until the parent's local y reaches 12040.
        do
        {
            yield return new WaitForSeconds(1);
        }
        while (slidingItemsParent_Rect.localPosition.y < 12040);

        EndScene();
    }
    //-----------SCENE EVENT-----------
    public void EndScene()
    {
        // sceneEnding blocks repeat calls and also makes InputAction_Any ignore later input.
        if (sceneEnding)
        {
            return;
        }

        sceneEnding = true;
        skipSliderParent.SetActive(false);
        StartCoroutine(Coroutine_EndScene());
    }
	private IEnumerator Coroutine_EndScene()
	{
		animBlackScreen.gameObject.SetActive(true);

		yield return new WaitForSeconds(1.1f);
		LoadingScreenManager.LoadScene(1);
	}
	//-----------SCENE EVENT-----------


	//-----------INPUT-----------
	private void InputAction_Any()
	{ 
		if (sceneEnding)
		{
			return;
		}
		SetSkipVisibility();
    }
    private void SetSkipVisibility()
    {
        skipSliderParent.SetActive(true);
		// Restarting the timer means the slider hides four seconds after the last input, not the
		// first.
		Coroutine_CheckSkipVisibility_Stop();
		coroutine_CheckSkipVisibility = StartCoroutine(Coroutine_CheckSkipVisibility());
	}
    private IEnumerator Coroutine_CheckSkipVisibility()
    {
        yield return new WaitForSeconds(4);
        skipSliderParent.SetActive(false);
        // Cleared so a later stop call does not target a finished coroutine.
        coroutine_CheckSkipVisibility = null;
	}
    private void Coroutine_CheckSkipVisibility_Stop()
	{
		if (coroutine_CheckSkipVisibility == null)
		{
			return;
		}

		StopCoroutine(coroutine_CheckSkipVisibility);
        coroutine_CheckSkipVisibility = null;
	}
	//-----------INPUT-----------
}
