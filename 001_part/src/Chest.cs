/*
 * Unity chest that restores its opened state from saved upgrade data on Awake and, when GiveReward
 * is called, plays an open sound, waits, then grants either a health piece with a popup or a coin
 * amount. Unless the chest is typed Empty, it is then saved as opened, and chest-count achievement
 * progress is updated from the saved total. The opened flag guards against granting the reward
 * twice.
 */
using System.Collections;
using UnityEngine;

public class Chest : MonoBehaviour
{
    [Header("Type")]
    [SerializeField] private ChestLevelType chestLevelType;

    [Header("Reward")]
    [SerializeField] UpgradeItemType upgradeType;
    [SerializeField][Range(0, 1000)] int coins;

    [Header("Child")]
    [SerializeField] Animator anim;
    [SerializeField] Pickup pickup;

    [Header("UI")]
    [SerializeField] UITextItem txtHealthPiece;
    [SerializeField] UITextItem txtHealthPieceState;

    bool opened;

    SceneController sceneController;

    private void Awake()
    {
        GameObject camParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = camParent.GetComponent<SceneController>();

        // Chests typed Empty are never persisted, so they appear closed on every load.
        if (chestLevelType != ChestLevelType.Empty)
        {
            if (SaveSystem.Load_Upgrade().HasChestOpened(chestLevelType))
            {
                // Setting opened here makes later GiveReward calls return at once, and the instant
                // break trigger shows the chest already broken.
                opened = true;
                pickup.SetParent_Active(false);
                anim.SetTrigger("break_instant");
            }
        }
    }

    public void GiveReward()
    {
        if (opened)
            return;

        StartCoroutine(Coroutine_GiveReward());
    }

    IEnumerator Coroutine_GiveReward()
    {
        if (opened)
            yield break;

        // Set before the first yield, so a second call during the 0.8 second wait returns early.
        opened = true;

        sceneController.soundScript.Play_Chest_Open(transform.position);
        yield return new WaitForSeconds(0.8f);

        // Give rewards
        if (upgradeType == UpgradeItemType.Health_Piece)
        {
            // A health-piece chest takes this branch only, so its coins value is never granted,
            // even if nonzero.
            SaveSystem.BuyUpgrade(upgradeType, false);

            // Show popup
            yield return new WaitForSeconds(0.25f);
            sceneController.uiController.itemPopup.Chest_Set(this);
            sceneController.uiController.itemPopup.Activate(UpgradeItemType.Health_Piece);

            if (chestLevelType != ChestLevelType.Empty)
                SaveSystem.OpenChest(chestLevelType);
        }
        else if (coins > 0)
        {
            sceneController.coinController.Coin_Increase_Custom(gameObject, coins);
            // The saved total is the loaded coin count plus this chest's coins; for example, 120
            // saved plus 50 saves 170.
            SaveSystem.SaveCoinValue(SaveSystem.Load_Upgrade().coins + coins, false);

            if (chestLevelType != ChestLevelType.Empty)
                SaveSystem.OpenChest(chestLevelType);
        }
        
        // This runs on every opening, including when neither branch applied (no health piece and
        // zero coins), in which case the chest was not saved as opened.
        AchievementManager.Achievement_Progress_Update(AchievementID.ChestCount, AchievementID.ChestCount_Progress, AchievementID.ChestCount_ProgressGoal, SaveSystem.Load_Upgrade().TotalChestCount());
    }
}
