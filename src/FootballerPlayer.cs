/*
 * User-side footballer that takes its shirt and colour from the user's data before base.Awake and
 * creates a hidden SyncShield_A instance. ShowNote passes notes on to footballerUI when it exists.
 */
using UnityEngine;

public class FootballerPlayer : FootballerBase
{
	protected override void Awake()
	{
		shirtID = Singleton<GameData>.Instance.userData.shirtID;
		_shirtColorID = Singleton<GameData>.Instance.userData.shirtColorID;
		base.Awake();
		_syncShield = Object.Instantiate(Resources.Load<GameObject>("Prefab/Match/SyncShield_A"));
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

	public void ShowNote(FootballerUI.NoteType noteType)
	{
		// Without a footballerUI the note is dropped.
		if (footballerUI != null)
		{
			footballerUI.ShowNote(noteType);
		}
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
