/// <summary>
/// A team emblem; its sprite is "teamicon" and the emblem id in four digits.
/// </summary>
public class TeamIconData : IconData
{
	public TeamIconData(int emblemId)
		: base()
	{
		id = emblemId;
	}

	protected override string GetSpriteName()
	{
		return "teamicon" + id.ToString("0000");
	}
}
