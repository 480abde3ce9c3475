/*
 * Spins a UI element about Z at speed degrees per second; clockwise reverses the direction.
 */
using UnityEngine;

public class UIRotator : MonoBehaviour {

	RectTransform _RectTransform;

	public bool clockwise;
	public float speed = 20f;

	void Start () {
		_RectTransform = GetComponent<RectTransform>();
	}

	void Update () {
		float rot = clockwise ? -speed * Time.deltaTime : speed * Time.deltaTime;
		_RectTransform.Rotate(0, 0, rot);
	}
}
