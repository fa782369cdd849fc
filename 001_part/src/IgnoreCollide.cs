/*
 * On each enable, tells 2D physics to ignore contacts between this object's BoxCollider2D and
 * every non-null collider in a serialized list; an empty list does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class IgnoreCollide : MonoBehaviour {
		#region Unity Default
		[SerializeField]
		private List<BoxCollider2D> listIgnoredColliders;
		#endregion

		#region Unity Editor		
		private void OnEnable() {
				if (listIgnoredColliders.Count <= 0) { return; }

				BoxCollider2D col = GetComponent<BoxCollider2D>();
				foreach (BoxCollider2D otherCol in listIgnoredColliders) {
					if (otherCol != null) {
							Physics2D.IgnoreCollision(col, otherCol, true);
						}
				}
    }
		#endregion
}
