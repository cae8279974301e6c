/// <summary>
/// Lists three ways to settle a conflict: cloud, ignore or player choice.
/// </summary>
public enum GameCircleConflictStrategy
{
	AUTO_RESOLVE_TO_CLOUD,
	AUTO_RESOLVE_TO_IGNORE,
	PLAYER_SELECT
}
