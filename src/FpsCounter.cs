/*
 * Counts frames against unscaled real time and, once more than 0.4 seconds pass, turns the count
 * into an FPS value that OnGUI draws top-left.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
	private double lastInterval;

	private int frames;

	private float timeNow;

	private float fps;

	private float updateInterval = 0.4f;

	private Rect counterRect = new Rect(0f, 0f, 100f, 20f);

	private void Start()
	{
		useGUILayout = false;
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	private void Update()
	{
		frames++;
		timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval)
		{
			// For example, 24 frames over 0.4 seconds gives 60.
			fps = (float)(frames / (timeNow - lastInterval));
			frames = 0;
			lastInterval = timeNow;
		}
	}

	private void OnGUI()
	{
		GUI.color = Color.white;
		GUI.Label(counterRect, "FPS: " + fps.ToString("f2"));
	}
}
