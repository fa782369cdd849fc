/*
 * Keeps this object alive across scene loads, starting from its Awake.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
		#region Unity Default		
		private void Awake() {
				DontDestroyOnLoad(this);
		}
    #endregion
}
