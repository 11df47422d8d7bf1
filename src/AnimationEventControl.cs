/*
 * Lets animation events either despawn this object through TrashMan or just deactivate it.
 */
using UnityEngine;

public class AnimationEventControl : MonoBehaviour
{
	public void DestroyObject()
	{
		TrashMan.despawn(gameObject);
	}

	public void InactiveObject()
	{
		gameObject.SetActive(false);
	}
}
