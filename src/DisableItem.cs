/*
 * Empty component with no fields and no behaviour in its methods.
 */
using UnityEngine;

	public class DisableItem : MonoBehaviour {
		public DisableItem () {
		}

		private void Start() {
		}

		private void Update() {
		}
	}
