using UnityEngine;

/// <summary>
/// Grows a screen in while open and shrinks it out while closed, then deactivates it.
/// </summary>
public class Scaler : MonoBehaviour {

	public bool open;

	void Update () {
		transform.localScale = Vector3.Lerp(transform.localScale, open ? new Vector3(1,1,1) : new Vector3(0,0,0), 0.25f);
		if(!open && transform.localScale.x < 0.01f)
			gameObject.SetActive(false);
	}
}
