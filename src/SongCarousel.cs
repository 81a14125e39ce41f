using UnityEngine;

/// <summary>
/// The classic song screen.
/// </summary>
public class SongCarousel : MonoBehaviour {

	public Scaler scaler;

	public void Activate () {
		scaler.open = true;
		scaler.gameObject.SetActive(true);
	}
}
