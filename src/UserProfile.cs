/*
 * Stores the player's account and score data in ObscuredPrefs under fixed keys, so each property
 * reads or writes storage directly and the object holds no state of its own. Save and Wipe call
 * PlayerPrefs.Save to write pending changes to disk.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserProfile {
	private static UserProfile instance;

	public UserProfile()
	{
	}

	public static UserProfile Instance
	{
		get
		{
			// Created on first access. The constructor is public, but any other instance uses the
			// same keys and so sees the same data.
			if(instance == null)
			{
				instance = new UserProfile();
			}

			return instance;
		}
	}

	public void Wipe()
	{
		// Each key gets the value its getter returns when the key is missing, so a wiped profile
		// reads like a fresh one.
		IsAccessTokenValid = true;
		SessionKey = string.Empty;
		Id = 0;
		Login = string.Empty;
		Name = string.Empty;
		PhotoUrl = string.Empty;
		BestScore = 0;

		PlayerPrefs.Save ();
	}

	public bool IsAccessTokenValid
    {
		get
		{				
			// A missing key reads as 1, so the token counts as valid until false is stored.
			return ObscuredPrefs.GetInt("is_access_token_valid", 1) != 0;
		}
		set
		{
			ObscuredPrefs.SetInt("is_access_token_valid", value ? 1 : 0);
		}
    }

	public string SessionKey
	{
		get{
			return ObscuredPrefs.GetString("session_key", string.Empty);
		}

		set{
			ObscuredPrefs.SetString("session_key", value);
		}
	}

	public int Id
	{
		get 
		{
			return ObscuredPrefs.GetInt("id", 0);
		}
		set
		{
			ObscuredPrefs.SetInt("id", value);
		}        
	}

	public string Login
	{
		get
		{
			return ObscuredPrefs.GetString("login", string.Empty);
		}
		set{
			ObscuredPrefs.SetString("login", value);
		}
	}

	public string Name
	{
		get{
			return ObscuredPrefs.GetString("name", string.Empty);
		}
		set{
			ObscuredPrefs.SetString("name", value);
		}
	}        

	public string PhotoUrl
	{
		get{
			return ObscuredPrefs.GetString("photo_url", string.Empty);
		}
		set{
			ObscuredPrefs.SetString("photo_url", value);
		}
	}

	public int BestScore
	{
		get{
			return ObscuredPrefs.GetInt("best_score", 0);
		}
		set{
			ObscuredPrefs.SetInt("best_score", value);
		}
	}

	public void Save()
	{
		PlayerPrefs.Save ();
	}        

	public override string ToString ()
	{
		// Each placeholder calls a getter, so this reads all seven stored values.
		return string.Format ("[UserProfile: IsAccessTokenValid={0}, SessionKey={1}, Id={2}, Login={3}, Name={4}, PhotoUrl={5}, BestScore={6}]", IsAccessTokenValid, SessionKey, Id, Login, Name, PhotoUrl, BestScore);
	}   
}
