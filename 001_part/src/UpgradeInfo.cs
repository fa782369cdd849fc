/*
 * Serializable description of an upgrade or item: currency, value, cost, title and description
 * strings, and an optional icon or video that the item popup shows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

[System.Serializable]
public class UpgradeInfo {
    public CurrencyType currencyType;
    public float value;
    public int cost;
    public string title;
    public string desc;
    public Sprite icon;
    public VideoClip videoClip;

    [Header("Bullet")]
    [Tooltip("Bullet specific increase amounts.")]
    public BulletTypes_Int_Dictionary dicBullet;

    public UpgradeInfo() { }
    /// <summary>
    /// Copies each field except dicBullet, which keeps its default in the copy; the icon and video
    /// are shared references.
    /// </summary>
    public UpgradeInfo(UpgradeInfo info) {
        this.currencyType = info.currencyType;
        this.value = info.value;
        this.cost = info.cost;
        this.title = info.title;
        this.desc = info.desc;
        this.icon = info.icon;
        this.videoClip = info.videoClip;
    }
}
