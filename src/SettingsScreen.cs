using UnityEngine;

/// <summary>
/// The settings screen.
/// </summary>
public class SettingsScreen : MonoBehaviour {

	public Scaler scaler;

	public void Activate () {
		scaler.open = true;
		scaler.gameObject.SetActive(true);
	}
}
