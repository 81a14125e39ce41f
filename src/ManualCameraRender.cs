/*
 * Renders the attached camera by hand at roughly fps frames per second instead of every frame.
 */
using UnityEngine;

public class ManualCameraRender : MonoBehaviour {

	public int fps = 20;
	private float elapsed;
	private Camera cam;

	void Start () {
		cam = GetComponent<Camera>();
		cam.enabled = false;
	}

	void Update () {
		elapsed += Time.deltaTime;
		if (elapsed > 1f/fps)
		{
			elapsed = 0;
			cam.Render();
		}
	}
}
