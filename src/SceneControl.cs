/*
 * Persistent scene switcher. At startup it caps the frame rate, cancels pending notifications and
 * additively loads the default scene. LoadScene fades a full-screen shadow in, swaps the current
 * scene for the new one, then fades back out. On pause it schedules energy and daily reminders,
 * and on resume it cancels them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The script manages scene loading 
/// </summary>
public class SceneControl : MonoBehaviour
{
    [SerializeField]
    private E_SceneID
        defaultSceneId;

    [SerializeField]
    private Canvas
        canvas;

    [SerializeField]
    private Image
        shadowImage;

    public static SceneControl Instance { get; private set; }

    public E_SceneID PrevSceneId { get; set; }
    public E_SceneID CurrSceneId { get; private set; }

    private void Awake()
    {
        Instance = this;

        Application.targetFrameRate = 30;
        NotificationControl.CancelLocalNotifications();

        // Both ids start at the default, so the first switch unloads that scene.
        PrevSceneId = CurrSceneId = defaultSceneId;
        SceneManager.LoadScene((int)CurrSceneId, LoadSceneMode.Additive);

        shadowImage.gameObject.SetActive(false);

        DontDestroyOnLoad(gameObject);
    }

    public void LoadScene(E_SceneID sceneId)
    {
        StartCoroutine(LoadSceneAsync(sceneId));
    }

    private IEnumerator LoadSceneAsync(E_SceneID sceneId)
    {
        shadowImage.gameObject.SetActive(true);

        Color color = shadowImage.color;
        color.a = 0.0f;

        // Alpha rises by frame time, so the fade-in takes about one second.
        while (color.a < 1.0f)
        {
            color.a += Time.deltaTime;
            shadowImage.color = color;

            yield return null;
        }

        // PrevSceneId becomes the scene being left, which is unloaded before the new one loads
        // while the shadow covers the screen.
        PrevSceneId = CurrSceneId;
        SceneManager.UnloadScene((int)PrevSceneId);

        CurrSceneId = sceneId;
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync((int)CurrSceneId,
			LoadSceneMode.Additive);

        // Waits frame by frame for the load; the fade-out then takes about a second the same way.
        while (!asyncOperation.isDone)
        {
            yield return null;
        }

        color.a = 1.0f;
        while (color.a > 0.0f)
        {
            color.a -= Time.deltaTime;
            shadowImage.color = color;

            yield return null;
        }

        shadowImage.gameObject.SetActive(false);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // No energy reminder is sent when leftSeconds is 0, meaning energy is full or a unit
            // was just granted.
            if (EnergyTimer.Instance.leftSeconds > 0)
            {
                // Delay until full energy is the time to the next unit plus one interval per
                // further unit: with limit 5, energy 2 and 40 seconds left, that is 40 + 2 ×
                // NOTIFICATION_ENERGY_DELAY.
                NotificationControl.SendLocalNotification(
                    1,
                    "FlipStone",
                    LocalizationManager.Instance.energyNotification,
                    EnergyTimer.Instance.leftSeconds + (Settings.ENERGY_LIMIT - Player.Energy - 1) * Settings.NOTIFICATION_ENERGY_DELAY
                );
            }

            // The daily reminder is always scheduled, with a random message; Random.Range excludes
            // its upper bound, so the index stays within the array.
            NotificationControl.SendLocalNotification(
                2,
                "FlipStone",
                LocalizationManager.Instance.dayNotifications[Random.Range(0, LocalizationManager.Instance.dayNotifications.Length)],
                Settings.NOTIFICATION_DAY_DELAY
            );
        }
        else
        {
            // Returning to the app removes both reminders.
            NotificationControl.CancelLocalNotifications();
        }
    }
}
