using System.Collections.Generic;
using UnityEngine;

public class RandomizeObj : MonoBehaviour {
		#region Unity Editor
		[SerializeField]
		private List<GameObject> listRandomizedObjs;

		[SerializeField]
		private bool dontUseLatestObj = false;
		#endregion

		#region New Var
		private int latestIndex = -1;
		#endregion

		#region Functions
		public void RandomlyActiveOneObj() {
				GameObject newObj;
				// The copy picks from the same items, so an object can still be chosen twice in a
				// row, and latestIndex is never used.
				if (dontUseLatestObj == true) {
						List<GameObject> listRandomizedObjs_Copy = new List<GameObject>(listRandomizedObjs);
						newObj = listRandomizedObjs_Copy[UnityEngine.Random.Range(0, listRandomizedObjs_Copy.Count)];
				} else {
						// An empty list throws here. All other objects are deactivated, and
						// duplicate entries raise that object's chance of being picked.
						newObj = listRandomizedObjs[UnityEngine.Random.Range(0, listRandomizedObjs.Count)];
				}

				foreach (GameObject g in listRandomizedObjs) {
						g.gameObject.SetActive(g == newObj);
				}
    }
		#endregion
}
