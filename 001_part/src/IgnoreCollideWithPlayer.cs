/*
 * On each enable, makes this object's BoxCollider2D ignore four colliders belonging to every
 * Player component found on objects tagged Player.
 */
using UnityEngine;

public class IgnoreCollideWithPlayer : MonoBehaviour {
		#region Functions
		private void OnEnable() {
				BoxCollider2D col = GetComponent<BoxCollider2D>();

				foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Player")) {
						Player player = obj.GetComponent<Player>();

						if (player == null) { continue; }

						// SetInitials runs before the four colliders are read from the Player.
						player.SetInitials();

						Physics2D.IgnoreCollision(col, player.coll, true);
						Physics2D.IgnoreCollision(col, player.collDown, true);
						Physics2D.IgnoreCollision(col, player.pTrigger.colUp, true);
						Physics2D.IgnoreCollision(col, player.pTrigger.colDown, true);
				}
		}
		#endregion
}
