/// <summary>
/// A single member, BestChallenger1, which is also the default value.
/// </summary>
public enum LeaderboardType
{
	BestChallenger1
}
