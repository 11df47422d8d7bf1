/*
 * Keeps one Achievement per ID, shows a popup for each newly completed one, and syncs completion
 * with the game server. Awake fills the 28-entry table and sets Instance, so other code must not
 * use Instance before then. Complete marks an ID done and queues it. Update then shows queued
 * names one at a time. ApplyAchievements takes a comma-separated list from the server and marks
 * those IDs complete and synced. UploadAchievements posts IDs that are complete but not yet
 * synced.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour 
{
	[SerializeField]
	private UiPopUpAchievement popUpAchievement = null;

	/// <summary>
	/// Indexed by the int value of E_AchievementID, so any ID cast to int must fall in 0..27.
	/// </summary>
	private Achievement[] achievements = new Achievement[28];
	/// <summary>
	/// FIFO of completed IDs waiting for the popup; only Complete adds to it.
	/// </summary>
	private List<E_AchievementID> stack = new List<E_AchievementID>();

	public static AchievementManager Instance
	{
		get;
		private set;
	}

	private void Awake()
	{
		Instance = this;

		for(int i = 0; i < 28; i++)
		{
			achievements[i] = new Achievement((E_AchievementID)i);
		}

		popUpAchievement.gameObject.SetActive(false);

		DontDestroyOnLoad(gameObject);
	}

	private void Update()
	{
		// At most one entry is shown per frame, and only while the popup is idle, so several
		// completions in one frame appear one after another.
		if(stack.Count > 0 && !popUpAchievement.IsShow())
		{
			popUpAchievement.Show(achievements[(int)stack[0]].Name);
			stack.RemoveAt(0);
		}
	}

	public Achievement GetAchievement(E_AchievementID achievementID)
	{
		return achievements[(int)achievementID];
	}

	public void Wipe()
	{
		for(int i = 0; i < achievements.Length; i++)
		{
			achievements[i].IsComplete = false;
			achievements[i].IsSync = false;
		}

		PlayerPrefs.Save();
	}

	public void Complete(E_AchievementID achievementID)
	{
		// The guard stops a repeat completion from queueing the popup again.
		if(!achievements[(int)achievementID].IsComplete)
		{
			achievements[(int)achievementID].IsComplete = true;

			stack.Add(achievementID);
		}
	}

	public void ApplyAchievements(string value)
	{
		// Each token is compared with the enum name, not its number: "A,B" marks A and B, and
		// unknown tokens are ignored.
		string[] idArr = value.Split(new char[] { ',' });
		
		foreach(string id in idArr)
		{
			for(int i = 0; i < achievements.Length; i++)
			{
				if(id == achievements[i].AchievementID.ToString())
				{
					// These count as already uploaded, so UploadAchievements skips them; no popup
					// is queued.
					achievements[i].IsComplete = true;
					achievements[i].IsSync = true;
				}
			}
		}
	}

	public void UploadAchievements()
	{
		List<E_AchievementID> achievementIDs = new List<E_AchievementID>();

		for(int i = 0; i < achievements.Length; i++)
		{
			if(achievements[i].IsComplete && !achievements[i].IsSync)
			{
				achievementIDs.Add(achievements[i].AchievementID);
			}
		}

		// The count check also keeps the string non-empty, so removing the last character is
		// valid.
		if(achievementIDs.Count > 0)
		{
			string achievementsStr = string.Empty;
			foreach(E_AchievementID achievementID in achievementIDs)
			{
				achievementsStr += achievementID.ToString() + ",";
			}
			// Drops the trailing comma, so IDs X and Y give "X,Y," and then "X,Y".
			achievementsStr = achievementsStr.Remove(achievementsStr.Length - 1);

			WWWForm form = new WWWForm();
			form.AddField("session_key", UserProfile.Instance.SessionKey);
			form.AddField("achievments", achievementsStr);
			HTTP.Request request = new HTTP.Request("post", "https://game-server.example/api.php?cmd=users.addAchievments", form);
			// Only the IDs captured in this request are marked synced, and only on HTTP 200 with
			// code 0. On any other result they stay unsynced and are resent on the next call.
			request.Send((HTTP.Request req) =>
			{
				if(req.response != null && req.response.status == 200)
				{
					System.Collections.Hashtable hash = req.response.Object;
					if(hash != null)
					{
						if((int)hash["code"] == 0)
						{
							foreach(E_AchievementID achievementID in achievementIDs)
							{
								achievements[(int)achievementID].IsSync = true;
							}
						}
					}
				}
			});

		}
	}
}
