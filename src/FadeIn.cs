/*
 * While status is FadeIn, each Update eases the Image's alpha a tenth of the way to 1; Idle leaves
 * it alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeIn : MonoBehaviour {

	public enum Status
	{
		Idle,
		FadeIn
	}

	public Status status;

	void Update () {
		if(status == Status.FadeIn)
		{
			var image = GetComponent<Image>();
			Color color = image.color;
			color.a = Mathf.Lerp(color.a, 1, 0.1f);
			image.color = color;
		}
	}
}
