using UnityEngine;

// Скрипт, который делает вращение камеры вокруг пространства игры
public class RotateCamera : MonoBehaviour {

	public Transform rotationCenter;
	public float speed = 30;

	/// <summary>
	/// Static, so one switch pauses every RotateCamera instance at once.
	/// </summary>
	public static bool rotating = true;

	// Update is called once per frame
	void Update () {
		if(rotating)
		{
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
		}
	}
}
