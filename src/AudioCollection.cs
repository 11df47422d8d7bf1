/*
 * Lazily creates one persistent object holding audio clips assigned in the inspector. The first
 * read of Instance loads the "Prefabs/AudioCollection" prefab from Resources, instantiates it, and
 * keeps it across scene loads. It then caches the component, and later reads return that cached
 * component.
 */
using UnityEngine;

public class AudioCollection : MonoBehaviour
{
	public AudioClip bounsAudioClip;
	public AudioClip bounsScoreAudioClip;
	public AudioClip bounsTimeAudioClip;
	public AudioClip clickAudioClip;
	public AudioClip close1AudioClip;
	public AudioClip close2AudioClip;
	public AudioClip close3AudioClip;
	public AudioClip menuMusicAudioClip;
	public AudioClip gameMusicAudioClip;
	public AudioClip gameOverAudioClip;
	public AudioClip overStepsAudioClip;
	public AudioClip stageEndAudioClip;
	public AudioClip tranzitionAudioClip;
	public AudioClip keyAudioClip;
	public AudioClip star1AudioClip;
	public AudioClip star2AudioClip;
	public AudioClip star3AudioClip;
	public AudioClip questWinAudioClip;
	public AudioClip rewardAudioClip;
	public AudioClip openQuestAudioClip;
	public AudioClip tutorialPageAudioClip;
	public AudioClip mineOverAudioClip;

	static AudioCollection instance = null;

	public static AudioCollection Instance
	{
		get
		{
			// Unity's null check is also true once the cached object has been destroyed, so a
			// destroyed instance is rebuilt from the prefab.
			if(instance == null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/AudioCollection"));

				gameObject.name = "AudioCollection";
				DontDestroyOnLoad(gameObject);

				instance = gameObject.GetComponent<AudioCollection>();
			}

			return instance;
		}
	}
}
