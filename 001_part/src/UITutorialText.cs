/*
 * Shows a tutorial prompt and hides it once the player performs the move it asks for. Start
 * snapshots the player's action counters from the SceneController under the MainCameraParent tag.
 * A coroutine then polls every half second until the matching counter rises above its snapshot.
 * The Attack prompt clears its text, waits one second and activates the dodge prompt; the Fire
 * prompt also saves that tutorial as done.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UITutorialText : MonoBehaviour
{
	public TutorialType type;

	[SerializeField]
	private GameObject dodgeTutorialObj;

	private int meleeCount;

	private int dodgeCount;

	private int fireCount;

	private int parryCount;

	private bool tutorialCompleted;

	private TextMeshProUGUI text;

	private SceneController sceneScript;

	private void Awake()
	{
		GameObject gameObject = GameObject.FindGameObjectWithTag("MainCameraParent");
		sceneScript = gameObject.GetComponent<SceneController>();
		text = GetComponent<TextMeshProUGUI>();
		// A Dodge prompt sets dodgeCountActive as soon as it wakes; the Attack prompt sets it only
		// just before showing the dodge prompt.
		if (type == TutorialType.Dodge)
		{
			sceneScript.pScript.dodgeCountActive = true;
		}
	}

	private void Start()
	{
		if (type != TutorialType.None && !tutorialCompleted)
		{
			// Baselines are taken at Start, so only moves made after the prompt appears count.
			meleeCount = sceneScript.pScript.meleeCount;
			fireCount = sceneScript.pScript.fireCount;
			dodgeCount = sceneScript.pScript.dodgeCount;
			parryCount = sceneScript.pScript.totalParryCount;
			StartCoroutine(UpdateSlow());
		}
	}

	private IEnumerator UpdateSlow()
	{
		yield return new WaitForSeconds(0.5f);
		while (type != TutorialType.None && !tutorialCompleted)
		{
			yield return new WaitForSeconds(0.5f);
			if (type == TutorialType.Attack)
			{
				if (meleeCount < sceneScript.pScript.meleeCount)
				{
					tutorialCompleted = true;
					text.text = "";
					yield return new WaitForSeconds(1f);
					sceneScript.pScript.dodgeCountActive = true;
					dodgeTutorialObj.SetActive(value: true);
				}
			}
			else if (type == TutorialType.Dodge)
			{
				if (dodgeCount < sceneScript.pScript.dodgeCount)
				{
					tutorialCompleted = true;
					sceneScript.pScript.dodgeCountActive = true;
				}
			}
			else if (type == TutorialType.Fire)
			{
				if (fireCount < sceneScript.pScript.fireCount)
				{
					SaveSystem.Save_Tutorial_RangedWeapon_Fire(true);
					tutorialCompleted = true;
				}
			}
		}
		// Reached once the prompt is completed or its type is None; the prompt object deactivates
		// itself.
		base.gameObject.SetActive(value: false);
	}
}
