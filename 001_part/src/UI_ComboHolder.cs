/*
 * Shows combo feedback: pooled labels coloured by combo type, and a slider that turns combo
 * progress into coins. Each time the slider wraps past its maximum, ComboSlider_Increase counts
 * coinIncrease_UnitValue coins and returns the total to its caller. The label shows
 * comboController.comboCoins plus those new coins, divided by 5. When a combo ends, a coroutine
 * drains comboCoins unit by unit into the coin controller, animating the slider on each step, then
 * hides the slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ComboHolder : MonoBehaviour
{
    [Header("Value")]
    [SerializeField]
    [Range(0, 10)]
    private int coinIncrease_UnitValue;

    [Header("Parent")]
    [SerializeField]
    private UIController uiController;

    [Header("Child")]
    [SerializeField]
    private GameObject textHolder;

    [SerializeField]
    private Slider sliderCombo;

    [SerializeField]
    private Shake shake_sliderCombo;

    [SerializeField]
    private Animator anim_sliderCombo;

    [SerializeField]
    private UITextItem textComboCoins;

    [SerializeField]
    private Animator anim_goldParent;

    [SerializeField]
    private UITextItem text_gold;

    private void Awake() {
        // The slider range scales with the unit value, e.g. a unit of 3 gives a maximum of 300.
        sliderCombo.maxValue = 100 * coinIncrease_UnitValue;
    }
    //-----------COMBO FUNCTIONALITY-----------

    public void Create_ComboText(ComboType comboType) {

        try
        {
            // Nothing is spawned when UI visibility is turned off in settings.
            if (SaveSystem.GetSettings_General_UIVisibility() == false)
            {
                return;
            }

            GameObject comboObj = uiController.sceneScript.objectPool.GetObj_UI(ObjPool_UIType.TextItem_Combo, 1, Vector3.zero);
            comboObj.transform.SetParent(textHolder.transform);
            comboObj.transform.localScale = Vector3.one;
            comboObj.transform.SetAsFirstSibling();

            UITextItem uiTextItem = comboObj.GetComponentInChildren<UITextItem>();

            // "COMBO_" plus the enum name is passed as the text, or as the term when the label
            // localizes.
            uiTextItem.SetText("COMBO_" + comboType.ToString(), true);

            // The label's listClrCustom needs at least four colours: 1 for sword, hammer and bat
            // combos, 2 for ranged finishers, 3 for environmental ones, 0 for the rest.
            if (comboType == ComboType.SwordFinisher  ||
                comboType == ComboType.HammerFinisher ||
                comboType == ComboType.BatLaunch)
            {
                uiTextItem.txtPro.color = uiTextItem.listClrCustom[1];
            }
            else if (comboType == ComboType.RangedFinisher)
            {
                uiTextItem.txtPro.color = uiTextItem.listClrCustom[2];
            }
            else if (comboType == ComboType.EnvironmentalKill ||
                     comboType == ComboType.EnvironmentalHit)
            {
                uiTextItem.txtPro.color = uiTextItem.listClrCustom[3];
            }
            else
            {
                uiTextItem.txtPro.color = uiTextItem.listClrCustom[0];
            }
        }
        catch(System.Exception e)
        {
                Debug.LogError(e.Message);
        }
	}
    public int ComboSlider_Increase(float sliderIncreaseAmount) {

        // Zero or negative gains change nothing and return 0.
        if (sliderIncreaseAmount <= 0)
        {
            return 0;
        }

        int coinIncrease_Total = 0;

		float tmpValue = sliderCombo.value + sliderIncreaseAmount;


        // Each full slider length consumed awards one unit. For example, with max 300, value 250
        // and a gain of 400, the value reaches 650, wraps twice and leaves 50, returning two
        // units.
        while (tmpValue >= sliderCombo.maxValue) {

            tmpValue -= sliderCombo.maxValue;

            coinIncrease_Total += coinIncrease_UnitValue;


            // With a positive comboLimit, wrapping stops and the slider empties once (comboCoins +
            // new coins) / 5 reaches the limit.
            if (uiController.sceneScript.comboController.comboLimit > 0 &&
                uiController.sceneScript.comboController.comboLimit <= (uiController.sceneScript.comboController.comboCoins + coinIncrease_Total) / 5) {
                tmpValue = 0;
                break;
            }
        }

        // Integer division, so 12 coins shows 2.
        textComboCoins.SetText("" + ((uiController.sceneScript.comboController.comboCoins + coinIncrease_Total) / 5), true);

		sliderCombo.value = tmpValue;
		if (sliderCombo.gameObject.activeInHierarchy==false) {
            SliderToggle( true);
        }
		// A running shake is stopped first so each gain restarts it.
		if (this.shake_sliderCombo.shake) {
			this.shake_sliderCombo.ShakeStop();
		}

		this.shake_sliderCombo.ShakeIt();

        if (coinIncrease_Total > 0) {
            anim_sliderCombo.SetTrigger("glow");
        }
        return coinIncrease_Total;
	}
	public void ComboEnd() {

        // Nothing to pay out when both the slider and the coins are empty.
        if (sliderCombo.value <= 0 && uiController.sceneScript.comboController.comboCoins <= 0)
        {
            return;
        }

        // Coroutines cannot start on an inactive object, so a combo that ends while hidden skips
        // the payout animation.
        if (gameObject.activeInHierarchy) {
            StartCoroutine(Coroutine_ComboEndAnim());
        }
	}
    public void SliderToggle(bool state) {

		// Showing is refused when UI visibility is off; hiding also hides the gold display.
		if (state)
        {
            if (SaveSystem.GetSettings_General_UIVisibility() == false)
            {
                return;
            }
        }
        else
        {
            anim_goldParent.gameObject.SetActive(false);
		}

        sliderCombo.gameObject.SetActive(state);
    }
    //-----------COMBO FUNCTIONALITY-----------


	//-----------COROUTINES-----------
	private IEnumerator Coroutine_ComboEndAnim() {

        if (uiController.sceneScript.comboController.comboCoins > 0)
        {
            anim_goldParent.gameObject.SetActive(true);
		}

		yield return new WaitForSeconds(1);

		int coinIncrease_Total = 0;
		// Each pass sweeps the slider to zero, moves one unit from comboCoins to the coin
		// controller and refills the slider. The loop leaves after a sweep once comboCoins is zero
		// or less.
		while (uiController.sceneScript.comboController.comboCoins >= 0)
		{
			float sliderBeginValue = sliderCombo.value;
			float animTime = 0;
			float animDuration = 0.25f;


			// The sweep starts partway in proportion to the fill: a full slider takes 0.25 s, and
			// a half-full one starts at 0.125 and takes about 0.125 s.
			animTime = sliderBeginValue / sliderCombo.maxValue * animDuration;
			animTime = animDuration - animTime;

			while (animTime <= animDuration)
			{
				animTime += Time.fixedDeltaTime;
				float NormalizedValue = animTime / animDuration;
				sliderCombo.value = Mathf.Lerp(sliderBeginValue, 0, NormalizedValue);
				yield return new WaitForFixedUpdate();
			}

			if (uiController.sceneScript.comboController.comboCoins <= 0)
			{
				break;
			}
			coinIncrease_Total += coinIncrease_UnitValue;

			uiController.sceneScript.coinController.Coin_Increase(coinIncrease_UnitValue);
			// comboCoins falls by whole units; if it is not a multiple of the unit it drops below
			// zero and the label below is forced to 0.
			uiController.sceneScript.comboController.comboCoins -= coinIncrease_UnitValue;



			if (uiController.sceneScript.comboController.comboCoins <= 0)
			{
                textComboCoins.SetText("0", true);
			}
			else
			{
                textComboCoins.SetText("" + (uiController.sceneScript.comboController.comboCoins / 5), true);
			}
			anim_goldParent.SetTrigger("highlight");

            // Shows the running total paid in this drain, e.g. with a unit of 5, after three
            // passes it shows 15.
            text_gold.SetText(coinIncrease_Total.ToString(), true);

			sliderCombo.value = sliderCombo.maxValue;
		}

		yield return new WaitForSeconds(2);
		SliderToggle(false);
	}
	private IEnumerator Coroutine_ComboEndAnim_Slider()
	{
		if (sliderCombo.value <= 0)
		{
			yield break;
		}

		yield return new WaitForSeconds(1);

		float sliderBeginValue = sliderCombo.value;
		float animTime = 0;
		float animDuration = 1;


		animTime = sliderBeginValue / sliderCombo.maxValue;

		while (animTime <= animDuration)
		{
			animTime += Time.fixedDeltaTime;
			float NormalizedValue = animTime / animDuration;
			sliderCombo.value = Mathf.Lerp(sliderBeginValue, 0, NormalizedValue);
			yield return new WaitForFixedUpdate();
		}
	}
	//-----------COROUTINES-----------
}
