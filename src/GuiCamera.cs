/*
 * Exposes the Camera on this object through a static property set in Awake.
 */
using UnityEngine;

public class GuiCamera : MonoBehaviour
{
	private static Camera _instance;
	
	public static Camera Instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = GetComponent<Camera>();
	}
}
