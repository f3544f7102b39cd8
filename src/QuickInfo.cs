/// <summary>
/// One quick-bar slot, holding its index, an item config id and a count; a config id of -1 or a
/// count of zero marks it empty.
/// </summary>
public class QuickInfo
{
	// 快捷栏位置
	public int slot = 0;

	public QuickInfo(int _slot)
	{
		this.slot = _slot;
	}
	public QuickInfo(QuickInfo _quickInfo)
	{
		this.configId = _quickInfo.configId;
		this.count = _quickInfo.count;
		this.slot = _quickInfo.slot;
	}
	public int configId = -1;
	public ProtectInt count = 0;
	public bool isNull
	{
		get { return configId == -1 || count == 0; }
	}

}
