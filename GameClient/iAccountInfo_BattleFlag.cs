using UnityEngine;

/// <summary>
/// Added at runtime to the battle flag sprite so that pressing it opens the battle flag selector.
/// </summary>
public class iAccountInfo_BattleFlag : MonoBehaviour {
	
	/// <summary>
	/// Call on Load
	/// </summary>
	private void Start() {
		// A collider is added only if none exists, so one set up in the editor keeps its own size
		// and center.
		if(gameObject.GetComponent<BoxCollider>() == null) {
			// Add the collider
			BoxCollider collider = gameObject.AddComponent<BoxCollider>();
			
			// Center the BoxCollider
			collider.center = new Vector3(0f, -0.5f, 0f);
		}
	}
	
	/// <summary>
	/// This creates a modal of the BattleFlag Selector.
	/// </summary>
	/// <param name='isPressed'>
	/// Whether the button was pressed
	/// </param>
	private void OnPress(bool isPressed) {
		// Opens on press down, not on release.
		if(isPressed) {
			ModalBattleFlagSelector.Show();
		}
	}
}
