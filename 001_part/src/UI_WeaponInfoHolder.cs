/*
 * Holds references to weapon info panels plus visibility flags for three of them, which
 * SetBar_Width turns into the width and visibility of a bar image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_WeaponInfoHolder : MonoBehaviour {
		[SerializeField]
		private Image imgBar;

    public UIWeaponInfo weaponInfo_Main;
		[HideInInspector]
		public bool weaponInfo_Main_visibility = true;

		public UIWeaponInfo weaponInfo_Secondary;
		[HideInInspector]
		public bool weaponInfo_Secondary_visibility = false;

		public UIWeaponInfo weaponInfo_Hammer;
    public UIWeaponInfo weaponInfo_Shield;

    public UIWeaponInfo weaponInfo_Disguise;
    [HideInInspector]
    public bool weaponInfo_Disguise_visibility = false;

    private void Awake() {
        weaponInfo_Main_visibility = true;
    }

		/// <summary>
		/// hiddenCount counts hidden entries. The bar loses 110 per hidden entry: 512,
		/// 402, 292, then it is hidden when all 3 are hidden.
		/// </summary>
		public void SetBar_Width() {
				int hiddenCount = 0;

				if (weaponInfo_Main_visibility == false) { hiddenCount++; }
				if (weaponInfo_Secondary_visibility == false) { hiddenCount++; }
				if (weaponInfo_Disguise_visibility == false) { hiddenCount++; }

				imgBar.gameObject.SetActive(hiddenCount < 3);

				// Only the three flags count; the hammer and shield panels do not change the bar.
				imgBar.rectTransform.sizeDelta = new Vector2(512 - 110 * hiddenCount, imgBar.rectTransform.sizeDelta.y);
		}
}
