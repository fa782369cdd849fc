/*
 * Shows the popup for an acquired item or upgrade and closes it on the menu confirm input. Each
 * Activate overload blocks play through the SceneController, gets an UpgradeInfo and starts
 * Coroutine_Start. That coroutine hides the HUD, waits, fills in health-piece slots or a video,
 * icon and description, then enables confirm after a delay. Confirm schedules Deactivate for the
 * next frame, which lifts the play block, restores the HUD and resets the per-popup flags. The
 * pickup, chest, automaticPickup and instantOpen values must be set before activation, since they
 * change the waits and the closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Video;

public class UI_ItemPopup : MonoBehaviour {
		#region Unity Editor
		[Header("Holder")]
		[SerializeField]
		private GameObject uiHolder;

		[Header("Child")]
		[SerializeField]
		private List<Image> listImgHealthPacks;
		[SerializeField]
		private Image imgIcon;
		[SerializeField]
		private GameObject healthPacksParent;
		[SerializeField]
		private VideoPlayer videoPlayer;
		[SerializeField]
		private RawImage rawImgVideo;
		[SerializeField]
		private UITextItem txtItem_Header;
		[SerializeField]
		private UITextItem txtItem_Desc;
		[SerializeField]
		private UITextItem txtItem_Confirm;

		[Header("Sprite")]
		[SerializeField]
		private Sprite spriteHealthEmpty;
		[SerializeField]
		private Sprite spriteHealthFull;

		[Header("Event")]
		[SerializeField]
		private UnityEvent event_AfterClosed;
		#endregion

		#region New Var
		[HideInInspector]
		public bool instantOpen = false;
		/// <summary>
		/// Width of the icon rect as laid out, read once and used as the reference size for every
		/// later icon.
		/// </summary>
		private float iconDefaultSize;

		[HideInInspector]
		public Pickup activePickup = null;
		[HideInInspector]
		public bool automaticPickup = false;

		[HideInInspector]
		public Chest activeChest = null;

		private MenuInputActions controls;
		#endregion

		#region Component
		private SceneController sceneController;
		#endregion

		#region Functions
		private void SetIntials() {
				// The SceneController reference doubles as the initialised flag, so the controls
				// are created and the confirm handler subscribed only once.
				if (sceneController != null) { return; }

				GameObject obj = GameObject.FindGameObjectWithTag("MainCameraParent");
				sceneController = obj.GetComponent<SceneController>();

				if (iconDefaultSize <= 0) {
						iconDefaultSize = imgIcon.rectTransform.rect.width;
				}

				controls = new MenuInputActions();
				controls.menu.confirm.performed += ctx => InputAction_Confirm();
		}

		private void OnDisable() {
				// OnDisable can run before any activation, when the controls were never created.
				if (controls == null) { return; }
				controls.Disable();
		}

		private void Activate_Before() {
				// Not playing
				SetIntials();
				controls.Disable();
				// The key is this component's ToString, and Deactivate must remove the same string
				// to lift the block.
				sceneController.PreventPlaying_AddObj(this.ToString());
		}

		public void Activate(SaveData_Equipment_Key key) {
				Activate_Before();

				// Get upgrade info
				UpgradeInfo info = sceneController.equipmentData.GetInfo(key);
				StartCoroutine(Coroutine_Start(info));
		}

		public void Activate(UpgradeItemType upgradeItemType) {
				Activate_Before();

				// Get upgrade info
				UpgradeInfo info = sceneController.upgradeData.GetUpgradeInfo(upgradeItemType);
				StartCoroutine(Coroutine_Start(info));
		}

		public void Activate_Instant(UpgradeItemType upgradeItemType) {
				// automaticPickup skips the opening waits in Coroutine_Start, and Deactivate
				// clears it again.
				automaticPickup = true;
				Activate_Before();

				// Get upgrade info
				UpgradeInfo info = sceneController.upgradeData.GetUpgradeInfo(upgradeItemType);
				StartCoroutine(Coroutine_Start(info));
		}

		public void Activate_Custom(UpgradeInfo info, bool instantOpen) {
				this.instantOpen = instantOpen;
				Activate_Before();
				StartCoroutine(Coroutine_Start(info));
		}

		IEnumerator Coroutine_Deactivate() {
				// Deactivate runs one frame after the confirm press rather than inside the input
				// callback.
				yield return null;

				Deactivate();
		}

		public void Deactivate() {
				SetIntials();
				controls.Disable();

				// The upper-left UI, which Coroutine_Start shows at sibling index 16 for a
				// completed health upgrade, is put back at index 0 and hidden, but only when a
				// chest was set.
				if (activeChest != null) {
						sceneController.uiController.upperLeft.GetComponent<SiblingReorder>().SetIndex(0);
						sceneController.uiController.upperLeft.gameObject.SetActive(false);
						activeChest = null;
				}

				// Play not playing
				Pickup_Disable();
				sceneController.PreventPlaying_RemoveObj(this.ToString());

				txtItem_Confirm.gameObject.SetActive(false);
				uiHolder.SetActive(false);

				sceneController.uiController.ToggleHud(true);

				// Popups opened with instantOpen skip event_AfterClosed, and both flags are then
				// reset for the next popup.
				if (instantOpen == false) {
						event_AfterClosed?.Invoke();
				}
				automaticPickup = false;
				instantOpen = false;
		}

		IEnumerator Coroutine_Start(UpgradeInfo info) {
				sceneController.uiController.ToggleHud(false);
				yield return null;

				// A plain pickup waits one second, or two with its sprite shaking first; instant,
				// automatic and chest popups skip this. These waits use scaled time, unlike the
				// realtime waits further down.
				if (instantOpen == false && automaticPickup == false && activeChest == null) {
						if (activePickup != null) {
								activePickup.shakeSprite.ShakeIt();
								yield return new WaitForSeconds(1);
						}

						yield return new WaitForSeconds(1);
				}

				Pickup_Disable();
				healthPacksParent.SetActive(false);
				videoPlayer.gameObject.SetActive(false);
				rawImgVideo.gameObject.SetActive(false);
				imgIcon.gameObject.SetActive(false);
				bool fullHealth = false;

				// The health-piece case is chosen by comparing the title string.
				if (info.title == "UPGRADE_HEALTH_PIECE_TITLE") {
						int healthPieceCount = SaveSystem.Load_Upgrade().healthPieceCount;

						int healthPieceCount_mod;
						// After the first three pieces, slots fill in groups of four. A count of 2
						// gives 2, 4 gives 1, 6 gives 3 and 7 gives 0, which becomes 4 just below,
						// as does a count of 0.
						if (healthPieceCount > 3) {
								healthPieceCount_mod = (healthPieceCount - 3) % 4;
						} else {
								healthPieceCount_mod = healthPieceCount;
						}

						if (healthPieceCount_mod == 0) { healthPieceCount_mod = 4; }

						// The fourth slot appears only once more than three pieces have been
						// collected.
						listImgHealthPacks[3].gameObject.SetActive(healthPieceCount > 3);

						for (int i = 0; i < listImgHealthPacks.Count; i++) {
								if (healthPieceCount_mod > i) {
										listImgHealthPacks[i].sprite = spriteHealthFull;
								} else {
										listImgHealthPacks[i].sprite = spriteHealthEmpty;
								}
						}
						healthPacksParent.SetActive(true);

						// A full upgrade is reported at exactly three pieces or when a group of
						// four completes, for example at counts 3, 7 and 11.
						if (healthPieceCount == 3 || healthPieceCount_mod == 4) {
								// Health upgraded
								txtItem_Desc.SetText("UPGRADE_HEALTH_PIECE_DESC_FULL");

								fullHealth = true;

								sceneController.soundScript.Play_UI_HealthUpgrade();
						} else {
								// Health piece added
								txtItem_Desc.SetText("UPGRADE_HEALTH_PIECE_DESC");
								// The sound index here is 0 to 2, since a completed group takes
								// the upgrade branch.
								sceneController.soundScript.Play_UI_HealthCapsule(healthPieceCount_mod - 1);
						}
				} else {
						// Other item, upgrade
						if (info.videoClip != null) {
								videoPlayer.clip = info.videoClip;
								videoPlayer.gameObject.SetActive(true);
								rawImgVideo.gameObject.SetActive(true);
						} else if (info.icon != null) {
								imgIcon.sprite = info.icon;
								imgIcon.rectTransform.sizeDelta = HelperFunctions.GetIdealImageSize(info.icon, iconDefaultSize);
								imgIcon.gameObject.SetActive(true);
						}

						txtItem_Desc.SetText(info.desc);
				}

				txtItem_Header.SetText(info.title);

				uiHolder.SetActive(true);

				// Play sfx
				sceneController.soundScript.Play_UI_ItemPopup_Open();

				// For a completed health upgrade, the upper-left HUD is shown and raised before
				// the player's health display updates. This adds 1.5 real seconds before confirm
				// is allowed, and realtime waits keep running even when the time scale is zero.
				if (fullHealth) {
						yield return new WaitForSecondsRealtime(1);

						sceneController.uiController.upperLeft.gameObject.SetActive(true);
						sceneController.uiController.upperLeft.GetComponent<SiblingReorder>().SetIndex(16);

						sceneController.pScript.UpgradeHealth_Update();

						yield return new WaitForSecondsRealtime(0.5f);
				}

				yield return new WaitForSecondsRealtime(1);

				// Confirm input is enabled only after the text and sounds are in place, at least
				// one real second after opening.
				controls.Enable();
				txtItem_Confirm.gameObject.SetActive(true);
		}

		public void Event_Reset() {
				// RemoveAllListeners clears only listeners added at runtime; listeners set in the
				// Inspector stay.
				event_AfterClosed?.RemoveAllListeners();
		}
		#endregion

		#region Input Action
		/// <summary>
		/// Disabling the controls at once keeps a second press before the next frame from starting
		/// another close.
		/// </summary>
		private void InputAction_Confirm() {
				SetIntials();
				controls.Disable();

				StartCoroutine(Coroutine_Deactivate());
		}
		#endregion

		#region Quick
		public void Pickup_Set(Pickup pickup) {
				activePickup = pickup;
		}

		/// <summary>
		/// Marks the next popup as automatic, which skips its opening waits.
		/// </summary>
		public void Pickup_SetAutomatic(Pickup pickup) {
				automaticPickup = true;
		}

		public void Pickup_Disable() {
				// Plays the pickup's closing animation and drops the reference, so a second call
				// does nothing.
				if (activePickup == null) { return; }

				activePickup.anim.SetBool("open_end", true);
				activePickup = null;
		}

		public void Chest_Set(Chest chest) {
				activeChest = chest;
		}
		#endregion
}
