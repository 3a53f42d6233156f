using UnityEngine;
using UnityEngine.EventSystems;

// Stands for what the draw scene file holds (scene files are not written): the drag panel's EventTrigger, wired to
// GachaScene.OnPanelDrag; and for the scene's two clips, whose animation events the host sends on its frames as the
// clips would: the box's drop ends in ReadyForDraw, the footballer's run sends StartRun then Complete, again after
// each ReplayShort trigger. Both clips play on scaled time, so they wait while ReadyForDraw holds the time scale at 0.

/// <summary>
/// The draw scene's contents and its clips, registered by GameHost.Setup.
/// </summary>
public static class LuckyDrawScenes
{
	const float BoxReady = 2f;
	static readonly float[] Run = { 3f, 5f };
	static readonly float[] Replay = { 0.5f, 2f };
	static GachaAnimationCallback box, model;
	static float boxTime, modelTime;
	static float[] modelEvents;
	static int modelSent;

	public static void Register()
	{
		EngineHost.RegisterSceneBuilder("LuckyDrawScene", BuildLuckyDrawScene);
		box = model = null;
		EngineHost.onFrame -= PlayClips;
		EngineHost.onFrame += PlayClips;
	}

	static void BuildLuckyDrawScene()
	{
		GachaScene scene = EngineHost.SceneObject("GachaScene").GetComponent<GachaScene>();
		EventTrigger.Entry drag = new EventTrigger.Entry { eventID = EventTriggerType.Drag };
		drag.callback.AddListener(scene.OnPanelDrag);
		EngineHost.SceneObject("PanelDrag", typeof(CanvasGroup), typeof(EventTrigger)).GetComponent<EventTrigger>().triggers.Add(drag);
	}

	static void PlayClips()
	{
		if (Application.loadedLevelName != "LuckyDrawScene")
		{
			return;
		}
		foreach (GachaAnimationCallback clip in Object.FindObjectsOfType<GachaAnimationCallback>())
		{
			if (clip.name == "boxbg_field")
			{
				PlayBox(clip);
			}
			else if (clip.name == "model" && clip.ani != null && clip.ani.enabled)
			{
				PlayFootballer(clip);
			}
		}
	}

	static void PlayBox(GachaAnimationCallback clip)
	{
		if (clip != box)
		{
			box = clip;
			boxTime = 0f;
		}
		if (boxTime < BoxReady && (boxTime += Time.deltaTime) >= BoxReady)
		{
			EffectClips.sent.Add(clip.name + " ReadyForDraw");
			clip.ReadyForDraw();
		}
	}

	static void PlayFootballer(GachaAnimationCallback clip)
	{
		// The animator's state machine takes the trigger and plays the short run.
		if (clip != model || clip.ani.IsTriggerSet("ReplayShort"))
		{
			modelEvents = clip != model ? Run : Replay;
			model = clip;
			clip.ani.ResetTrigger("ReplayShort");
			modelTime = 0f;
			modelSent = 0;
		}
		modelTime += Time.deltaTime;
		if (modelSent == 0 && modelTime >= modelEvents[0])
		{
			modelSent = 1;
			EffectClips.sent.Add(clip.name + " OnFootballerAnimationStartRun");
			clip.OnFootballerAnimationStartRun();
		}
		else if (modelSent == 1 && modelTime >= modelEvents[1])
		{
			modelSent = 2;
			EffectClips.sent.Add(clip.name + " OnFootballerAnimationComplete");
			clip.OnFootballerAnimationComplete();
		}
	}
}
