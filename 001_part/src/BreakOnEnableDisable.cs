/*
 * Detaches the GameObjects in one serialized list from their parents when this component is
 * enabled, and those in a second list when it is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakOnEnableDisable : MonoBehaviour {
		[SerializeField]
		private List<GameObject> listObjToBreak_OnEnable;
		[Tooltip("Note: Any process on disabling may cause errors. Do not use this unless it's necessary.")]
		[SerializeField]
		private List<GameObject> listObjToBreak_OnDisable;

		[Header("Deprecated")]
		[Tooltip("Deprecated.")]
		[SerializeField]
		private List<GameObject> listObjToBreak;

		#region Functions
		private void OnEnable() {
			foreach (GameObject g in listObjToBreak_OnEnable) {
					// An entry is skipped when this component's own object has no parent, when the
					// entry has no parent, or when the entry's parent is inactive in the
					// hierarchy.
					if (transform.parent == null || g.transform.parent == null) { continue; }
					if (g.transform.parent.gameObject.activeInHierarchy == false) { continue; }
					g.transform.SetParent(null);
			}
		}

		private void OnDisable() {
			foreach (GameObject g in listObjToBreak_OnDisable) {
					if (transform.parent == null || g.transform.parent == null) { continue; }
					if (g.transform.parent.gameObject.activeInHierarchy == false) { continue; }
					g.transform.SetParent(null);
			}
		}
    #endregion
}
