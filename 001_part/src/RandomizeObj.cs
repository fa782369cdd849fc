/*
 * Activates one randomly chosen GameObject from a list and deactivates the rest, optionally never
 * choosing the same one twice in a row.
 */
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
		/// <summary>
		/// Index in the full list of the last pick, -1 until the first pick; it is only updated
		/// while dontUseLatestObj is on.
		/// </summary>
		private int latestIndex = -1;
		#endregion

		#region Functions
		public void RandomlyActiveOneObj() {
				GameObject newObj;
				// The latest object is left out of the copy, so it is not chosen twice in a row.
				if (dontUseLatestObj == true) {
						List<GameObject> listRandomizedObjs_Copy = new List<GameObject>(listRandomizedObjs);
						if (latestIndex >= 0 && listRandomizedObjs_Copy.Count > 1)
								listRandomizedObjs_Copy.RemoveAt(latestIndex);
						// The integer Random.Range excludes its upper bound. With 4 objects and
						// the last pick at index 2, the copy holds 3 and Range(0, 3) yields 0, 1
						// or 2.
						newObj = listRandomizedObjs_Copy[UnityEngine.Random.Range(0, listRandomizedObjs_Copy.Count)];
						latestIndex = listRandomizedObjs.IndexOf(newObj);
				} else {
						newObj = listRandomizedObjs[UnityEngine.Random.Range(0, listRandomizedObjs.Count)];
				}

				foreach (GameObject g in listRandomizedObjs) {
						g.SetActive(g == newObj);
				}
    }
		#endregion
}
