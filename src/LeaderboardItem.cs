/*
 * A serializable record of one leaderboard entry's fields.
 */
using System;

[Serializable]
public struct LeaderboardItem
{
	public int id;
	public int position;
	public string login;
	public string name;
	public string photoUrl;
	public int score;
}
