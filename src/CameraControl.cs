/*
 * Sizes the main orthographic camera to a fixed design resolution and publishes the chosen layout
 * in static fields for other code to read. Screens wider than the 640x960 aspect get the 768x1024
 * tablet layout; all others get the 540x960 phone layout. A camera object with this script that is
 * not Camera.main strips its camera components and this script instead.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	public const float SCREEN_TABLET_WIDTH = 768;
	public const float SCREEN_TABLET_HEIGHT = 1024;
	public const float SCREEN_TABLET_ASPECT = SCREEN_TABLET_WIDTH / SCREEN_TABLET_HEIGHT; //0.75f;

	public const float SCREEN_PHONE_WIDTH = 540;
	public const float SCREEN_PHONE_HEIGHT = 960;
	public const float SCREEN_PHONE_ASPECT = SCREEN_PHONE_WIDTH / SCREEN_PHONE_HEIGHT; // 0.5625f;

	public const float SCREEN_MIDDLE_WIDTH = 640;
	public const float SCREEN_MIDDLE_HEIGHT = 960;
	public const float SCREEN_MIDDLE_ASPECT = SCREEN_MIDDLE_WIDTH / SCREEN_MIDDLE_HEIGHT; // 0.6666667f;

	private Camera currCamera;

	public static bool isPhone;
	public static float screenAspect;
	public static float screenWidth;
	public static float screenHeight;
	public static float screenScale;

	private void Awake()
	{
		if(Camera.main != gameObject.GetComponent<Camera>())
		{
			Destroy(gameObject.GetComponent<AudioListener>());
			Destroy(gameObject.GetComponent<UnityEngine.EventSystems.Physics2DRaycaster>());
			Destroy(gameObject.GetComponent<GUILayer>());
			Destroy(gameObject.GetComponent<FlareLayer>());
			Destroy(gameObject.GetComponent<Camera>());
			Destroy(this);
		}
		else
		{
			currCamera = Camera.main;

			// This local shadows the static field, which is why the writes below qualify it with
			// the class name.
			float screenAspect = (float)Screen.width / (float)Screen.height;

			if(screenAspect > SCREEN_MIDDLE_ASPECT)
			{
				isPhone = false;

				screenWidth = SCREEN_TABLET_WIDTH;
				screenHeight = SCREEN_TABLET_HEIGHT;
				CameraControl.screenAspect = SCREEN_TABLET_ASPECT;
				// screenScale gives design units per screen pixel. For example, a 1080x1920 screen
				// has aspect 0.5625, takes the phone branch, and gets 960/1920 = 0.5.
				screenScale = SCREEN_TABLET_HEIGHT / Screen.height;

				// Orthographic size is half the visible height, so exactly the design height fits
				// vertically.
				currCamera.orthographicSize = SCREEN_TABLET_HEIGHT / 2;
			}
			else
			{
				isPhone = true;

				screenWidth = SCREEN_PHONE_WIDTH;
				screenHeight = SCREEN_PHONE_HEIGHT;
				CameraControl.screenAspect = SCREEN_PHONE_ASPECT;
				screenScale = SCREEN_PHONE_HEIGHT / Screen.height;

				currCamera.orthographicSize = SCREEN_PHONE_HEIGHT / 2;
			}
		}
	}
}
