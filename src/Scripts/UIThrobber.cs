/*
 * Pulses a UI element's x and y scale between 1 and about 1.06.
 */
using UnityEngine;

public class UIThrobber : MonoBehaviour {

	RectTransform _RectTransform;

	public float speed = 0.1f;

	void Start () {
		_RectTransform = GetComponent<RectTransform>();
	}

	void Update () {
		// PingPong keeps t within 0 to 0.15, and 3t²−2t³ at 0.15 is 0.06075. At speed 0.1, one
		// swing takes 1.5 s.
		_RectTransform.localScale = new Vector3( 1 + Hermite(Mathf.PingPong(Time.time * speed, 0.15f)), 
												1 + Hermite(Mathf.PingPong(Time.time * speed, 0.15f)),
												0);
	}

	float Hermite(float t){
		return -t * t * t * 2 + t * t * 3;
	}
}
