/*
 * Detaches this object from its parent on Awake and on each OnEnable, saving that parent and the
 * local position so GetBackToParent can reattach it where it was.
 */
using UnityEngine;

public class BreakFromParent : MonoBehaviour {
		#region New Var
		Transform originalParent;
		Vector3 originalLocalPos;
		#endregion

		#region Unity Default		
		private void Awake() {
			Break();
		}

		private void OnEnable() {
			Break();
		}
    #endregion

		#region Unity Editor
		private void Break() {
				if (transform.parent == null) { return; }

				originalParent = transform.parent;
				originalLocalPos = transform.localPosition;

				// When the parent is inactive in the hierarchy the object stays attached, but the
				// parent and position above are still recorded.
				if (transform.parent.gameObject.activeInHierarchy == false) { return; }
				transform.SetParent(null);
		}

		public void GetBackToParent() {
				transform.SetParent(originalParent);
				transform.localPosition = originalLocalPos;
		}
    #endregion
}
