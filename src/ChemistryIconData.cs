/// <summary>
/// The icon of a chemistry bonus; its sprite is "chemistryicon" and the icon id in four digits.
/// </summary>
public class ChemistryIconData : IconData
{
	public ChemistryIconData(int iconId)
		: base()
	{
		id = iconId;
	}

	protected override string GetSpriteName()
	{
		return "chemistryicon" + id.ToString("0000");
	}
}
