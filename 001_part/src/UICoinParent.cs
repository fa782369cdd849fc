/*
 * Shows the coin total on two texts, one for the game view and one for the upgrade menu, each with
 * a short-lived +N or -N delta beside it. Coin_Update adds the difference from the last shown
 * total to a running delta. Each change restarts a real-time timer, and when the timer ends the
 * delta is hidden and zeroed. Disabling the object clears the delta and stops the timer, and
 * enabling restarts the timer only when a positive delta is pending.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UICoinParent : MonoBehaviour
{
    [Header("UI Component - In Game")]
    [SerializeField] Text txtCoin;
    [SerializeField] Text txtCoin_Increase;

    [Header("UI Component - Upgrade Menu")]
    [SerializeField] Text txtCoin_UpgradeMenu;
    [SerializeField] Text txtCoin_Increase_UpgradeMenu;

    [Header("Timing")]
    [SerializeField][Range(0, 5)] float coinIncreaseDisappearTime;

    [Header("Parent")]
    [SerializeField] UIController uiController;

    /// <summary>
    /// Last total shown; Coin_Update subtracts it from the new total to get the change.
    /// </summary>
    int coinValue;
    int coinIncreaseDiff;
    Coroutine coroutine_CoinIncrease;

    private void OnEnable()
    {
        if (coinIncreaseDiff > 0)
        {
            Coroutine_CoinIncrease_Stop();
            coroutine_CoinIncrease = StartCoroutine(Coroutine_CoinIncrease());
        }
    }

    private void OnDisable()
    {
        CoinIncrease_Reset();
        Coroutine_CoinIncrease_Stop();
    }

    #region Public
    public void Coin_Update(int value)
    {
        CoinIncrease(value - coinValue);
        coinValue = value;
        txtCoin.text = coinValue.ToString();
        txtCoin_UpgradeMenu.text = coinValue.ToString();
    }
    #endregion

    #region Coin Increase
    private void CoinIncrease(int increaseValue)
    {
        // At scene start no delta is accumulated, but Coin_Update still records the new total, so
        // the initial load shows no +N.
        if (uiController.sceneScript.IsAtSceneStart()) return;

        coinIncreaseDiff += increaseValue;
        string plus = "+";
        // Non-negative sums get a plus sign, and negative ones already carry a minus from
        // ToString. For example, +30 followed by -50 gives -20, and a sum of 0 shows +0.
        if (coinIncreaseDiff < 0) plus = "";
        txtCoin_Increase.text = plus + coinIncreaseDiff.ToString();
        txtCoin_Increase_UpgradeMenu.text = txtCoin_Increase.text;

        if (!txtCoin_Increase.gameObject.activeInHierarchy)
        {
            txtCoin_Increase.gameObject.SetActive(true);
            txtCoin_Increase_UpgradeMenu.gameObject.SetActive(true);
        }

        // A coroutine cannot be started on an inactive object, so the timer is left for OnEnable
        // to start.
        if (!gameObject.activeInHierarchy) return;

        Coroutine_CoinIncrease_Stop();
        coroutine_CoinIncrease = StartCoroutine(Coroutine_CoinIncrease());
    }

    private void CoinIncrease_Reset()
    {
        txtCoin_Increase.gameObject.SetActive(false);
        txtCoin_Increase_UpgradeMenu.gameObject.SetActive(false);
        coinIncreaseDiff = 0;
        txtCoin_Increase.text = "";
        txtCoin_Increase_UpgradeMenu.text = "";
    }
    /// <summary>
    /// Coroutine for coin_increase
    /// </summary>
    /// <returns></returns>
    IEnumerator Coroutine_CoinIncrease()
    {
        // The wait uses real time, so the delta still fades while Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(coinIncreaseDisappearTime);
        CoinIncrease_Reset();
        coroutine_CoinIncrease = null;
    }

    private void Coroutine_CoinIncrease_Stop()
    {
        if (coroutine_CoinIncrease == null) return;

        StopCoroutine(coroutine_CoinIncrease);
        coroutine_CoinIncrease = null;
    }
    #endregion
}
