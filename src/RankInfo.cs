/// <summary>
/// 排行版信息
/// </summary>
public class RankInfo
{
	public string accountID;
	/// <summary>
	/// The 1-based position, set by UpdateRank from list order.
	/// </summary>
	public int rank;
	public string name;
	public string info;
	public int point;
}
