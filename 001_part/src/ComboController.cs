using UnityEngine;

/// <summary>
/// Turns combat combos into combo coins shown on the combo slider and pays them out when the combo
/// ends.
/// </summary>
public class ComboController : MonoBehaviour
{
    [Tooltip("If 0, there is no combo limit.")]
    [Range(0, 100)] public int comboLimit;
    public bool autoFinish = false;

    [HideInInspector] public int comboCoins;

    public bool ComboFinished
    {
        get
        {
            return comboFinished;
        }
    }

    private bool comboFinished;

    private SceneController sceneController;


    public void ComboIncrease_Custom_500()
    {
        ComboIncrease(ComboType.Normal, 500f);
    }

    public void ComboIncrease(ComboType comboType, float increaseAmount = 0)
    {
        if (comboFinished)
        {
            return;
        }

        SetInitials();

        // A non-positive amount uses the fixed value for that combo type; types not listed add 0.
        if (increaseAmount <= 0)
        {
            switch (comboType)
            {
                case ComboType.PunchThree:
                    increaseAmount = 25;
                    break;
                case ComboType.StaffKick:
                    increaseAmount = 75;
                    break;
                case ComboType.RangedFinisher:
                    increaseAmount = 50;
                    break;
                case ComboType.SwordFinisher:
                    increaseAmount = 75;
                    break;
                case ComboType.HammerFinisher:
                    increaseAmount = 75;
                    break;
                case ComboType.BatLaunch:
                    increaseAmount = 25;
                    break;
                case ComboType.EnvironmentalKill:
                    increaseAmount = 50;
                    break;
                case ComboType.EnvironmentalHit:
                    increaseAmount = 50;
                    break;
                default:
                    break;
            }
        }
        sceneController.pScript.shieldAttackController.BarFill_Combo(increaseAmount);

        if ((sceneController.uiController.showCoinUI))
        {
            // Coins are stored at five times the combo amount, so the limit is checked against
            // comboCoins / 5; e.g. limit 20 stops gains once comboCoins reaches 100.
            if (comboLimit <= 0 || comboLimit > (comboCoins / 5))
            {
                increaseAmount *= 5;
                comboCoins += sceneController.uiController.comboHolder.ComboSlider_Increase(increaseAmount);
            }
        }

        if (comboType != ComboType.Normal)
        {
            sceneController.uiController.comboHolder.Create_ComboText(comboType);
        }
    }

    public void ComboEnd()
    {
        SetInitials();
        sceneController.pScript.MeleeIdleState_Set(false);

        // The melee idle state is cleared even when the combo already finished or coins are
        // hidden.
        if (comboFinished)
        {
            return;
        }
        if (!sceneController.uiController.showCoinUI)
        {
            return;
        }

        sceneController.uiController.comboHolder.ComboEnd();
        comboFinished = true;
    }

    /// <summary>
    /// Pays out the banked coins at once and marks the combo finished, whether or not it was
    /// already.
    /// </summary>
    public void ComboEnd_Instant()
    {
        SetInitials();

        if (!sceneController.uiController.showCoinUI)
        {
            return;
        }

        if (comboCoins > 0)
        {
            sceneController.coinController.Coin_Increase(comboCoins);
            comboCoins = 0;
        }

        sceneController.uiController.comboHolder.SliderToggle(false);
        comboFinished = true;
    }

    /// <summary>
    /// Gets the SceneController the first time it is needed, since these methods can run before any
    /// setup.
    /// </summary>
    private void SetInitials()
    {
        if (sceneController != null)
        {
            return;
        }

        sceneController = GetComponent<SceneController>();
    }
}
