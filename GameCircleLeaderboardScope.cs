/// <summary>
/// Lists four leaderboard scopes: friends all time, and global over three spans.
/// </summary>
public enum GameCircleLeaderboardScope
{
	FriendsAllTime,
	GlobalAllTime,
	GlobalDay,
	GlobalWeek
}
