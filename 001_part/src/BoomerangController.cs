using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's boomerang, the secondary weapon (equipment Boomerang): each throw spends a charge
/// and charges come back one at a time after a cooldown, faster inside a BoomerangCooldownZone.
/// Lives on a child of the player.
/// </summary>
public class BoomerangController : MonoBehaviour
{
    [Header("Charges")]
    [SerializeField] [Range(1, 5)] private int clipSizeBase = 1;

    [Header("Cooldown")]
    [SerializeField] [Range(0f, 20f)] private float cooldownTimeBase = 3f;
    [Tooltip("Cooldown speed inside a boosted zone; 2 refills twice as fast.")]
    [SerializeField] [Range(1f, 10f)] private float boostedZoneMultiplier = 2f;
    [Tooltip("Share of the cooldown taken off by each cooldown upgrade tier.")]
    [SerializeField] [Range(0f, 0.5f)] private float cooldownDecreasePerUpgrade = 0.2f;

    [Header("Throw")]
    [SerializeField] private Vector2 throwPosDiff = new Vector2(0.5f, 0.5f);

    private int clipSize;
    private int ammo;
    private float cooldownTime;
    private float cooldownCur;
    private readonly List<BoomerangCooldownZone> listBoostedZones = new List<BoomerangCooldownZone>();

    private Player pScript;

    private void Awake()
    {
        SetInitials();
    }

    private void SetInitials()
    {
        if (pScript != null)
            return;

        pScript = GetComponentInParent<Player>();
        UpdateWithUpgradeData();
        // A level starts with every charge ready.
        ammo = clipSize;
    }

    private void Update()
    {
        if (ammo >= clipSize)
            return;

        float speed = listBoostedZones.Count > 0 ? boostedZoneMultiplier : 1f;
        cooldownCur += Time.deltaTime * speed;

        if (cooldownCur < cooldownTime)
            return;

        cooldownCur = 0f;
        ammo++;
        UpdateUI();

        if (!pScript.sceneController.IsAtSceneStart())
            pScript.sceneController.soundScript.Play_Boomerang_Available();
    }

    public void AddToBoostedZone(BoomerangCooldownZone zone)
    {
        if (listBoostedZones.Contains(zone))
            return;

        listBoostedZones.Add(zone);
    }

    public void RemoveFromBoostedZone(BoomerangCooldownZone zone)
    {
        listBoostedZones.Remove(zone);
    }

    public void GivePlayerBoomerang2()
    {
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Boomerang2, true);
        UpdateWithUpgradeData();
        // The new charge is ready at once.
        ammo = clipSize;
        UpdateUI();
    }

    /// <summary>
    /// Stored as equipment; the thrown boomerang reads it from the save.
    /// </summary>
    public void GivePlayerBoomerang_Electricity()
    {
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Boomerang_Electric, true);
    }

    /// <summary>
    /// Clip: the base, one more with the second boomerang and one more with the clip upgrade.
    /// Cooldown: each cooldown tier takes cooldownDecreasePerUpgrade of the base off.
    /// </summary>
    public void UpdateWithUpgradeData()
    {
        SaveData_Upgrade upgrades = SaveSystem.Load_Upgrade();

        clipSize = clipSizeBase;
        if (SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Boomerang2))
            clipSize++;
        if (upgrades.HasUpgrade(UpgradeItemType.Boomerang_ClipSize))
            clipSize++;

        float decrease = 0f;
        if (upgrades.HasUpgrade(UpgradeItemType.Boomerang_Cooldown))
            decrease += cooldownDecreasePerUpgrade;
        if (upgrades.HasUpgrade(UpgradeItemType.Boomerang_Cooldown_2))
            decrease += cooldownDecreasePerUpgrade;
        cooldownTime = cooldownTimeBase * (1f - decrease);

        if (ammo > clipSize)
            ammo = clipSize;
    }

    /// <summary>
    /// Throws a boomerang the way the player faces; without a charge only the empty sound plays.
    /// </summary>
    public bool Throw()
    {
        SetInitials();

        if (!SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Boomerang))
            return false;

        if (ammo <= 0)
        {
            pScript.sceneController.soundScript.Play_Boomerang_Unavailable();
            return false;
        }

        int dir = pScript.cController.IsFacingRight() ? 1 : -1;
        GameObject obj = pScript.sceneController.objectPool.GetObj_Bullet(BulletTypes.Boomerang, pScript.transform.position.x + throwPosDiff.x * dir, pScript.transform.position.y + throwPosDiff.y);
        if (obj == null)
            return false;

        ammo--;

        Bullet bullet = obj.GetComponent<Bullet>();
        bullet.direction = new Vector2(dir, 0f);
        bullet.originObjPos = pScript.transform.position;
        bullet.ChangeToPlayerBullet_Start();
        pScript.activeBulletList.Add(obj.GetComponent<BoxCollider2D>());

        pScript.sceneController.soundScript.Play_ThrowBoomerang(pScript.transform.position);
        UpdateUI();
        return true;
    }

    private void UpdateUI()
    {
        if (!SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Boomerang))
            return;

        pScript.uiController.weaponInfoHolder.weaponInfo_Secondary.SetAmmoText(ammo, clipSize, true);
    }
}
