/*
 * Holds one ranged weapon's settings under the player and applies them. GetClipSize adds an
 * upgrade bonus to the base clip unless the gun is an item. GetMuzzleObj and GetAnimLight pick the
 * normal or combo variant and deactivate the other so only one shows. Fire shakes the camera and
 * zooms it relative to its default size. The Player is found lazily by SetInitials before the
 * methods that need it.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    [Header("Type")]
    [SerializeField]
    private UpgradeItemType upgradeItemType;
    [SerializeField]
    private BulletTypes bulletType;

    [Header("Child")]
    [SerializeField]
    private GameObject muzzleObj;
    [SerializeField]
    private Animator animLight;
    [SerializeField]
    private GameObject muzzleObj_Combo;
    [SerializeField]
    private Animator animLight_Combo;

    [Header("Detail")]
    [SerializeField]
    private int clipSize;
    public float rateOfFire; //in seconds - time gap between two bullet

    [Header("Shake")]
    [Range(0f, 1f)]
    public float shakeAmount;
    [Range(0f, 1f)]
    public float shakeDuration;

    [Header("Zoom")]
    [Range(-5f, 5f)]
    public float zoomAmount;
    [Range(0f, 5f)]
    public float zoomDuration;
    [Range(0f, 50f)]
    public float zoomMaxSpeed;

    Player pScript;



    void SetInitials()
    {
        if (pScript != null)
            return;
        pScript = GetComponentInParent<Player>();
    }

    public int GetClipSize()
    {
        SetInitials();

        // Returns before any use of pScript, so item guns need no Player parent.
        if (upgradeItemType == UpgradeItemType.Item) //potion version
            return clipSize;

        // Any failure of the upgrade lookup, such as a missing Player parent, is logged and the
        // base size returned; clipSize 6 with an upgrade of 2 returns 8.
        try
        {
            return clipSize + pScript.sceneController.upgradeData.GetUpgradeValue_RangedWeapon_ClipSize(bulletType);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message, this.gameObject);
            return clipSize;
        }
    }

    public GameObject GetMuzzleObj(bool comboActive)
    {
        // The normal muzzle is used when combo is off or no combo muzzle is assigned, so muzzleObj
        // must be assigned for that path.
        if (!comboActive || muzzleObj_Combo == null)
        {
            if (muzzleObj_Combo != null)
            {
                muzzleObj_Combo.SetActive(false);
            }
            muzzleObj.SetActive(true);

            return muzzleObj;
        }
        else
        {
            if (muzzleObj != null)
            {
                muzzleObj.SetActive(false);
            }
            muzzleObj_Combo.SetActive(true);

            return muzzleObj_Combo;
        }
    }

    public Animator GetAnimLight(bool comboActive)
    {
        // Same choice as GetMuzzleObj, applied to the light animators' objects.
        if (!comboActive || animLight_Combo == null)
        {
            if (animLight_Combo != null)
            {
                animLight_Combo.gameObject.SetActive(false);
            }
            animLight.gameObject.SetActive(true);

            return animLight;
        }
        else
        {
            if (animLight != null)
            {
                animLight.gameObject.SetActive(false);
            }
            animLight_Combo.gameObject.SetActive(true);

            return animLight_Combo;
        }
    }

    public void Fire(Vector2 shakePos)
    {
        SetInitials();

        //shake and zoom here (regardless of charge shot shake)
        pScript.sceneController.camShakeScript.ShakeIt(shakeDuration, shakeAmount, shakePos);
        // The zoom target is the camera's default size plus zoomAmount: default 10 and zoomAmount
        // -1 target 9.
        pScript.sceneController.camScript.ZoomInOut(pScript.sceneController.camScript.defaultUnitSize + zoomAmount, zoomDuration, zoomMaxSpeed);
    }
}
