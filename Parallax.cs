/*
 * Moves the object every frame to the camera's x and y multiplied by speed plus an offset. The
 * default speed of 1 moves it with the camera. For example, speed 0.5, camera x 10 and offset_x 2
 * give x 7.
 */
using System;
using UnityEngine;

[Serializable]
public class Parallax : MonoBehaviour
{
	private GameObject acamera;
	public float speed;
	public float offset_x;
	public float offset_y;
	public float scale;
	private float original_scale_x;
	private float original_scale_y;
	public Parallax() { speed = (float)1; }
	public virtual void Start()
	{
		acamera = GameObject.FindWithTag("MainCamera");
		original_scale_x = transform.localScale.x;
		original_scale_y = transform.localScale.z;
	}
	public virtual void Update()
	{
		Vector3 position = transform.position;
		position.x = acamera.transform.position.x * speed + offset_x;
		transform.position = position;
		// Re-reads the position after x is written, so the y update keeps the new x.
		position = transform.position;
		position.y = acamera.transform.position.y * speed + offset_y;
		transform.position = position;
	}
}
