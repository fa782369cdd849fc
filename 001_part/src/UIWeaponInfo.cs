/*
 * Drives a HUD slot for the equipped weapon: its icon, input hints, border, ammo text and ammo
 * slider. ChangeGunUI picks the sprite for a pickup type and fits it inside a square sized from
 * the icon's starting rect. SetAmmoText shows or dims the whole slot depending on whether there is
 * any ammo text. The on state is white, with clrDynamic_On on the border when dynamicColor is set,
 * and the off state is colorInputTransparent.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIWeaponInfo : MonoBehaviour
{
	[Header("Details")]
	[SerializeField]
	private bool weaponIconAlwaysVisible;

	[SerializeField]
	private bool weaponIcon_UseHalfOpacityInactive;

	[SerializeField]
	private bool hasAmmoCount;

	[Header("Child")]
	[SerializeField]
	private Image imgBorder;

	[SerializeField]
	private Animator animBorder;

	[SerializeField]
	private List<TextMeshProUGUI> listTxtInput;

	[SerializeField]
	private GameObject weaponInfoParent;

	[SerializeField]
	private Image imgWeaponIcon;

	[SerializeField]
	private TextMeshProUGUI txtAmmo;

	[Header("Slider")]
	public List<Slider> listSliders;

	[SerializeField]
	private Image imgSliderFill;

	public List<GameObject> listSliderLines;

	[Header("Color")]
	[SerializeField]
	private Color colorInputTransparent;

	[SerializeField]
	private bool dynamicColor;

	[SerializeField]
	private Color clrDynamic_On;

	[Header("Sprite List")]
	[SerializeField]
	private List<Sprite> listCustomSprites;

	[SerializeField]
	private PickupTypes_Sprite_Dictionary dicPickupSprites;

	[Header("Scales")]
	[SerializeField]
	private float defaultIconSize;

	/// <summary>
	/// Longer side of the icon rect at Awake; fitted sprites use it as their own longer side.
	/// </summary>
	private float weaponIconDefaultSize;

	/// <summary>
	/// Ensures the size is measured once, before any sprite resizes the rect.
	/// </summary>
	private bool initialsSet;

	private Vector2 scaleFull = Vector2.one;

	private Vector2 scaleSmall = new Vector2(0.5f, 0.5f);

	private void Awake()
	{
		SetInitials();
	}

	private void SetInitials()
	{
		if (!initialsSet)
		{
			initialsSet = true;
			if (imgWeaponIcon.rectTransform.rect.height > imgWeaponIcon.rectTransform.rect.width)
			{
				weaponIconDefaultSize = imgWeaponIcon.rectTransform.rect.height;
			}
			else
			{
				weaponIconDefaultSize = imgWeaponIcon.rectTransform.rect.width;
			}
		}
	}

	public Image GetSliderFillImg()
	{
		return imgSliderFill;
	}

	public void ChangeGunUI(PickupTypes type)
	{
		// Empty hides the icon and dims the hints and border but leaves weaponInfoParent as it is.
		if (type == PickupTypes.Empty)
		{
			imgWeaponIcon.gameObject.SetActive(value: false);
			foreach (TextMeshProUGUI item in listTxtInput)
			{
				item.color = colorInputTransparent;
			}
			imgBorder.color = colorInputTransparent;
			if (animBorder != null)
			{
				animBorder.SetBool("on", value: false);
			}
			return;
		}
		// Throws if the dictionary has no sprite for the type.
		imgWeaponIcon.sprite = dicPickupSprites[type];
		float width = imgWeaponIcon.sprite.rect.width;
		float height = imgWeaponIcon.sprite.rect.height;
		float xScale = 0f;
		float yScale = 0f;
		// Keeps the sprite's aspect with its longer side equal to weaponIconDefaultSize. For
		// example, with a size of 100 a 200x50 sprite becomes 100x25, and a 50x200 sprite becomes
		// 25x100.
		if (width == height)
		{
			xScale = weaponIconDefaultSize;
			yScale = weaponIconDefaultSize;
		}
		else if (width >= height)
		{
			xScale = weaponIconDefaultSize;
			yScale = weaponIconDefaultSize / (width / height);
		}
		else if (width <= height)
		{
			xScale = weaponIconDefaultSize / (height / width);
			yScale = weaponIconDefaultSize;
		}
		imgWeaponIcon.rectTransform.sizeDelta = new Vector2(xScale, yScale);
		imgWeaponIcon.gameObject.SetActive(value: true);
		foreach (TextMeshProUGUI txtInput in listTxtInput)
		{
			txtInput.color = Color.white;
		}
		if (dynamicColor)
		{
			imgBorder.color = clrDynamic_On;
		}
		else
		{
			imgBorder.color = Color.white;
		}
		if (animBorder != null)
		{
			animBorder.SetBool("on", value: true);
		}
	}

	public void SetWeaponInfoVisibility(bool state)
	{
		// With weaponIconAlwaysVisible set, the parent can only be switched on here, never off.
		if (!weaponIconAlwaysVisible || state)
		{
			weaponInfoParent.SetActive(state);
		}
		foreach (TextMeshProUGUI txtInput in listTxtInput)
		{
			txtInput.color = ((!state) ? colorInputTransparent : Color.white);
		}
		imgBorder.color = ((!state) ? colorInputTransparent : ((!dynamicColor) ? Color.white : clrDynamic_On));
		if (animBorder != null)
		{
			animBorder.SetBool("on", state);
		}
		if (weaponIcon_UseHalfOpacityInactive)
		{
			imgWeaponIcon.color = ((!state) ? colorInputTransparent : Color.white);
		}
	}

	public void SetAmmoText(string txt)
	{
		txtAmmo.text = txt;
		// An empty string counts as no weapon: the ammo text (when used) and the whole slot go to
		// the off state.
		bool hasText = txt.Length > 0;
		if (hasAmmoCount)
		{
			txtAmmo.gameObject.SetActive(hasText);
		}
		SetWeaponInfoVisibility(hasText);
	}

	public void SetAmmoText(int ammo, int clipSize, bool updateBar)
	{
		SetAmmoText(ammo.ToString());
		if (hasAmmoCount)
		{
			// A full clip, or more, shows green.
			if (ammo >= clipSize)
			{
				txtAmmo.color = Color.green;
			}
			else
			{
				txtAmmo.color = Color.white;
			}
		}
		if (updateBar)
		{
			// Only the first slider tracks ammo. maxValue is set before value so the new value is
			// not clamped to the old maximum.
			listSliders[0].maxValue = clipSize;
			listSliders[0].value = ammo;
		}
	}

	public void SetCustomWeaponImage(int index)
	{
		imgWeaponIcon.sprite = listCustomSprites[index];
		// Sizes by the serialized defaultIconSize through HelperFunctions rather than by the
		// aspect fit in ChangeGunUI.
		imgWeaponIcon.rectTransform.sizeDelta = HelperFunctions.GetIdealImageSize(listCustomSprites[index], defaultIconSize);
	}
}
