/*
 * Gathers position, parent, rotation and facing helpers that act on this transform. Most are
 * public and take at most one argument. On enable it can snap X, Y or both to a reference
 * transform. MoveToTarget glides the world position to a target over a set time in a coroutine,
 * runs one glide at a time and fires an event on arrival. The move helpers keep the object's own
 * Z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class QuickMove : MonoBehaviour {
		#region Unity Editor
		[Header("On Enable")]
		[SerializeField]
		private Transform referenceTransformOnEnable;
		[SerializeField]
		private bool setPosX_OnEnable;
		[SerializeField]
		private bool setPosY_OnEnable;

		[Header("Event")]
		[SerializeField]
		private UnityEvent event_AfterMoveTarget;
		#endregion

		#region New Var
		/// <summary>
		/// Handle of the glide in progress, or null when none runs; MoveToTarget stops it before
		/// starting another.
		/// </summary>
		private Coroutine coroutine_MoveToTarget;
		#endregion

		#region Functions

		private void OnEnable() {
				// Without a reference transform nothing moves, and with both flags off nothing
				// moves either.
				if (referenceTransformOnEnable == null) { return; }

				if (setPosX_OnEnable && setPosY_OnEnable) {
						SetPos_OnEnable(referenceTransformOnEnable);
				} else if (setPosX_OnEnable) {
						SetPosX_OnEnable(referenceTransformOnEnable);
				} else if (setPosY_OnEnable) {
						SetPosY_OnEnable(referenceTransformOnEnable);
				}
		}

		private void SetPos_OnEnable(Transform referenceTransform) {
				transform.position = new Vector3(referenceTransform.position.x, referenceTransform.position.y, transform.position.z);
		}

		private void SetPosX_OnEnable(Transform referenceTransform) {
				transform.position = new Vector3(referenceTransform.position.x, transform.position.y, transform.position.z);
		}

		private void SetPosY_OnEnable(Transform referenceTransform) {
				transform.position = new Vector3(transform.position.x, referenceTransform.position.y, transform.position.z);
		}

		/// <summary>
		/// A null argument detaches the object unless it has no parent or its parent is inactive in
		/// the hierarchy, in which case it stays attached. Any other argument becomes the new
		/// parent through SetParent's default, which keeps the world position.
		/// </summary>
		public void Set_Parent(Transform newParent) {
				if (newParent == null) {
						if (transform.parent == null) { return; }
						if (transform.parent.gameObject.activeInHierarchy == false) { return; }
						transform.SetParent(null);
						return;
				}

				transform.SetParent(newParent);
		}

		public void Set_ParentToNull() {
				Set_Parent(null);
		}

		/// <summary>
		/// SetPosX and SetPosY write the local position, while the MoveToTarget helpers write the
		/// world position.
		/// </summary>
		public void SetPosX(float posX) {
				transform.localPosition = new Vector3(posX, transform.localPosition.y, transform.localPosition.z);
		}

		public void SetPosY(float posY) {
				transform.localPosition = new Vector3(transform.localPosition.x, posY, transform.localPosition.z);
		}

		public void MoveToTarget_Instant(Transform newTarget) {
				transform.position = new Vector3(newTarget.position.x, newTarget.position.y, transform.position.z);
		}

		public void MoveToTarget_OnlyX_Instant(Transform newTarget) {
				transform.position = new Vector3(newTarget.position.x, transform.position.y, transform.position.z);
		}

		public void MoveToTarget_OnlyY_Instant(Transform newTarget) {
				transform.position = new Vector3(transform.position.x, newTarget.position.y, transform.position.z);
		}

		public void MoveToTarget_05Sec(Transform newTarget) {
				MoveToTarget(newTarget, 0.5f);
		}

		public void MoveToTarget_1Sec(Transform newTarget) {
				MoveToTarget(newTarget, 1f);
		}

		public void MoveToTarget_2Sec(Transform newTarget) {
				MoveToTarget(newTarget, 2f);
		}

		/// <summary>
		/// A new call cancels the glide in progress, so that glide's event never fires, and the new
		/// glide starts from wherever the object is now.
		/// </summary>
		public void MoveToTarget(Transform newTarget, float moveTime) {
				if (coroutine_MoveToTarget != null) {
						StopCoroutine(coroutine_MoveToTarget);
				}

				coroutine_MoveToTarget = StartCoroutine(Coroutine_MoveToTarget(newTarget, moveTime));
		}

		/// <summary>
		/// Both end points are fixed at the start, so a target that moves later is not followed.
		/// Progress grows by fixedDeltaTime per physics step. With 0.02 and moveTime 0.5, alpha
		/// runs 0.04, 0.08 and so on, and a last step may push it to 1.04, which Vector3.Lerp
		/// clamps to 1 so the object lands on the target. A moveTime of 0 gives an infinite alpha,
		/// clamped, which makes a one-step jump.
		/// </summary>
		private IEnumerator Coroutine_MoveToTarget(Transform newTarget, float moveTime) {
				Vector3 posBegin = transform.position;
				Vector3 posEnd = new Vector3(newTarget.position.x, newTarget.position.y, posBegin.z);

				float animTime = 0;
				float animDuration = moveTime;

				while (animTime <= animDuration) {
						animTime += Time.fixedDeltaTime;

						float alpha = animTime / animDuration;
						transform.position = Vector3.Lerp(posBegin, posEnd, alpha);

						yield return new WaitForFixedUpdate();
				}

				// The event fires only after the final lerp has placed the object, and the handle
				// is cleared afterwards.
				event_AfterMoveTarget?.Invoke();

				coroutine_MoveToTarget = null;
		}

		public void SetRotationZ(float rotationZ) {
				Debug.Log(transform.localRotation.eulerAngles);
				// Only the Z angle is replaced; X and Y are read back from the current Euler
				// angles.
				transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, rotationZ);
		}

		/// <summary>
		/// Negating local X scale mirrors the object and its children horizontally.
		/// </summary>
		public void Flip() {
				transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
		}

		/// <summary>
		/// Facing is read from lossyScale, the world scale, so a flipped parent counts. Local X is
		/// negated only when the world X sign points the wrong way.
		/// </summary>
		public void TurnRight() {
				// If facing left, flip
				if (transform.lossyScale.x < 0) {
						Flip();
				}
		}

		public void TurnLeft() {
				// If facing right, flip
				if (transform.lossyScale.x > 0) {
						Flip();
				}
		}
    #endregion
}
