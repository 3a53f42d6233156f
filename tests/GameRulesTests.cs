using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Xunit;

// Rules carried by the game's own data classes and helpers: chemistry activation, the server's reward and core
// records, the MD5 token, the time texts and the localization fallback.
public class GameRulesTests
{
	// A footballer whose catalogue entry gives the team and type the chemistry rules read.
	static FootballerData Footballer(int footballerId, string type, int teamId)
	{
		FootballerData footballer = new FootballerData();
		footballer.id = footballerId;
		footballer.footballerID = footballerId;
		footballer.serializableFootballerData = new SerializableFootballerData(JSON.Parse(
			"{\"footballer_id\":" + footballerId + ",\"type\":\"" + type + "\",\"selnenor_team_id\":" + teamId +
			",\"display_position\":\"FW\",\"evolution_resources\":{}}"));
		return footballer;
	}

	[Fact]
	public void ChemistryIsActiveOnlyWhenTheLineupMeetsEnoughOfItsRequirement()
	{
		List<FootballerData> lineup = new List<FootballerData>
		{
			Footballer(1, "POW", 7),
			Footballer(2, "POW", 7),
			Footballer(3, "SPE", 7),
			Footballer(4, "TEC", 8),
			Footballer(5, "POW", 9),
		};

		// Listed footballers: each entry counts once when any of its ids plays (ids 1 and 2 are one entry).
		ChemistryData listed = new ChemistryData(JSON.Parse(
			"{\"id\":1,\"type\":0,\"active_require\":2,\"footballer_arr\":[" +
			"{\"name_key\":\"a\",\"footballer_id_arr\":[1,2]},{\"name_key\":\"b\",\"footballer_id_arr\":[4]}," +
			"{\"name_key\":\"c\",\"footballer_id_arr\":[6]}],\"effect_arr\":[{\"i\":4,\"v\":0.05}]}"));
		Assert.Equal(2, listed.CheckMeetRequireCount(lineup));
		Assert.True(listed.IsMeetRequirment(lineup));
		Assert.False(listed.IsMeetRequirment(lineup.GetRange(0, 3)));
		Assert.Equal(4, listed.chemistryEffectList[0].id);
		Assert.Equal(0.05f, listed.chemistryEffectList[0].value, 3);

		// One team: footballers of that team.
		ChemistryData team = new ChemistryData(JSON.Parse("{\"id\":2,\"type\":1,\"active_require\":3,\"selnenor_team_id\":7}"));
		Assert.Equal(3, team.CheckMeetRequireCount(lineup));
		Assert.True(team.IsMeetRequirment(lineup));
		Assert.False(team.IsMeetRequirment(lineup.GetRange(1, 4)));

		// One type: footballers of that type.
		ChemistryData power = new ChemistryData(JSON.Parse("{\"id\":3,\"type\":2,\"active_require\":4}"));
		ChemistryData technique = new ChemistryData(JSON.Parse("{\"id\":4,\"type\":4,\"active_require\":1}"));
		Assert.Equal(3, power.CheckMeetRequireCount(lineup));
		Assert.False(power.IsMeetRequirment(lineup));
		Assert.True(technique.IsMeetRequirment(lineup));
		Assert.False(technique.IsMeetRequirment(new List<FootballerData>()));
	}

	[Fact]
	public void RewardLineReadsIdKindAndAmountFromTheServerKeys()
	{
		RewardData footballer = new RewardData(JSON.Parse("{\"i\":7,\"t\":1,\"a\":3}"));
		Assert.Equal(7, footballer.id);
		Assert.Equal(RewardData.RewardType.kFootballer, footballer.type);
		Assert.Equal(RewardData.RewardType.kCharacter, footballer.type);
		Assert.Equal(3, footballer.amount);

		RewardData item = new RewardData(JSON.Parse("{\"i\":2,\"t\":2,\"a\":100}"));
		Assert.Equal(RewardData.RewardType.kItem, item.type);
		Assert.Equal(ItemData.Type.kCoin, ItemData.IDToType(item.id));
		Assert.Equal(100, item.amount);
	}

	[Fact]
	public void CoreReadsItsStatBonusesAndItsWearerFromTheServerJson()
	{
		CoreData worn = new CoreData(JSON.Parse(
			"{\"instance_id\":5,\"core_id\":2,\"name\":\"Core\",\"footballer_instance_id\":12,\"pow\":10,\"sht\":5,\"spd\":0}"));
		Assert.Equal(5, worn.instanceID);
		Assert.Equal(12, worn.instanceIdOfEquipedFootballer);
		Assert.Equal("Core", worn.name);
		Assert.Equal(new Dictionary<string, int> { { "pow", 10 }, { "sht", 5 } }, worn.dictCoreDeatil);
		Dictionary<string, int> bonus = worn.getAddtionalDataDict();
		Assert.Equal(worn.dictCoreDeatil, bonus);
		Assert.NotSame(worn.dictCoreDeatil, bonus);

		// Nobody wears a core whose wearer is absent, 0 or -1.
		Assert.Equal(-1, new CoreData(JSON.Parse("{\"instance_id\":6,\"core_id\":2}")).instanceIdOfEquipedFootballer);
		Assert.Equal(-1, new CoreData(JSON.Parse("{\"instance_id\":6,\"footballer_instance_id\":-1}")).instanceIdOfEquipedFootballer);
	}

	[Fact]
	public void Md5IsTheLowercaseHexDigestOfTheUtf8Text()
	{
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Util.MD5(""));
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Util.MD5("abc"));
		Assert.Equal("66ddcd97cfdeabb2f6fb8a999b4bc76f", Util.MD5("\u00e9"));
	}

	[Fact]
	public void TimeTextsShowTheLargestWholeUnitOrCountdownDigits()
	{
		// Unit names are localization keys, shown as the keys while no table holds them.
		Assert.Equal("0 minutes", Util.GetTimeBetweenLastLogin(59));
		Assert.Equal("2 hours", Util.GetTimeBetweenLastLogin(7200));
		Assert.Equal("2 days", Util.GetTimeBetweenLastLogin(172800 + 3599));

		Assert.Equal("02:05", Util.GetStaminaRemainTime(125));
		Assert.Equal("01:02:05", Util.GetPvpEventReaminTime(3725f));
		Assert.Equal("00:00:00", Util.GetPvpEventReaminTime(-5f));

		Assert.Equal("1 days 1 hours 1 minutes", Util.GetTimeToString(90061, false, true, true));
		Assert.Equal("1 hours 1 minutes 1 seconds", Util.GetTimeToString(3661, true, true, true));
	}

	[Fact]
	public void AMissingTextReadsAsItsKey()
	{
		const string missing = "GameRulesTests.missingKey";
		const string present = "GameRulesTests.presentKey";
		Assert.Equal(missing, K_Localization.Get(missing));

		K_LanguageData table = ScriptableObject.CreateInstance<K_LanguageData>();
		table.keys = new List<string> { present, missing };
		foreach (string language in K_Localization.knownLanguages)
		{
			table.languages.Add(new K_LanguageData.LanguageTexts { language = language, texts = new List<string> { "Text" } });
		}

		// A key the language has no text for, and any key of a language the table lacks, read as the key.
		Assert.Equal("Text", table.GetText(present, "English"));
		Assert.Equal(missing, table.GetText(missing, "English"));
		Assert.Equal(present, table.GetText(present, "Klingon"));
		Assert.Equal(new[] { present, missing }, table.GetDictionary("Klingon").Values);

		K_Localization.Load(table);
		Assert.Equal("Text", K_Localization.Get(present));
		Assert.Equal(missing, K_Localization.Get(missing));
	}
}
