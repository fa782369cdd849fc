using UnityEngine;

/// <summary>
/// Forwards to the CoinController so scene objects can grant coins without holding a reference to
/// it.
/// </summary>
public class Coin_Shortcut : MonoBehaviour
{
    private SceneController sceneController;

    private void SetInitials()
    {
        if (sceneController != null) { return; }
        GameObject mainCamParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCamParent.GetComponent<SceneController>();
    }

    public void Coin_Increase_5(GameObject obj)
    {
        SetInitials();
        sceneController.coinController.Coin_Increase_5(obj);
    }

    public void Coin_Increase_10(GameObject obj)
    {
        SetInitials();
        sceneController.coinController.Coin_Increase_10(obj);
    }
}
