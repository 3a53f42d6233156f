/*
 * Opponent footballer that takes its shirt and colour from the current mission team. With no
 * mission data it uses 3 and 4 instead, and it creates its own hidden SyncShield_B instance.
 */
using UnityEngine;

public class FootballerOpponent : FootballerBase
{
	protected override void Awake()
	{
		if (Singleton<GameData>.Instance.matchMissionData == null)
		{
			shirtID = 3;
			_shirtColorID = 4;
		}
		else
		{
			shirtID = Singleton<GameData>.Instance.matchMissionData.currTeamData.shirtID;
			_shirtColorID = Singleton<GameData>.Instance.matchMissionData.currTeamData.shirtColorID;
		}
		// The shirt values are set before base.Awake so they are in place when it runs.
		base.Awake();
		_syncShield = Object.Instantiate(Resources.Load<GameObject>("Prefab/Match/SyncShield_B"));
		_syncShield.SetActive(false);
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void AddSyncShieldEffect()
	{
		base.AddSyncShieldEffect();
	}

	public override void RemoveSyncShieldEffect()
	{
		base.RemoveSyncShieldEffect();
	}
}
