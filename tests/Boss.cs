/*
 * Drives the example's scene frame by frame for the boss tests. Build resets the scene and seeds
 * UnityEngine.Random; RunUntil steps Scene.Step frames until a condition holds or time runs out,
 * noting each change of the boss's state, playing sound and current clip; Attacking tries seeds
 * until the wanted attack starts. The scene, time and users_info are static, so tests run one at a
 * time and each begins with Build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example's scene frame by frame and notes each change of the boss's state,
/// sound and clip.</summary>
public abstract class Boss
{
	protected MonoBehaviour ai;
	protected readonly List<string> states = new List<string>(), sounds = new List<string>(), clips = new List<string>();

	/// <summary>
	/// Cyclops status prints as a number and the Fishman's state as its name, which is why
	/// Attacking accepts "6", "7" or "Attack".
	/// </summary>
	protected string State => ai is Cyclops cyclops ? cyclops.status.ToString() : ((Fishman)ai).monster_States.ToString();
	protected Transform Body => ai.transform;

	protected void Build(string boss, int seed = 0)
	{
		// Strike damage 0 keeps the players' Listeners from ever striking, so only the boss acts.
		ai = Scene.Build(boss, 0);
		UnityEngine.Random.InitState(seed);
		states.Clear();
		sounds.Clear();
		clips.Clear();
	}

	/// <summary>Builds the scene with the players gone, leaving in users_info only entries that the
	/// boss skips: destroyed players, null and an object named like the boss.</summary>
	protected void BuildWithSkippedEntries(string boss)
	{
		Build(boss);
		Run(0.1f);
		UnityEngine.Object.Destroy(GameObject.Find("Player1"));
		UnityEngine.Object.Destroy(GameObject.Find("Player2"));
		Player_Info.users_info.Add(null);
		Player_Info.users_info.Add(new GameObject(boss));
	}

	/// <summary>What both bosses do at once when they die.</summary>
	protected void AssertDied(string sound)
	{
		Assert.False(GameObject.Find("BGM").GetComponent<AudioSource>().isPlaying);
		Assert.True(GameObject.Find("BGM_Win").GetComponent<AudioSource>().isPlaying);
		Assert.False(PhotonNetwork.room.IsVisible || PhotonNetwork.room.IsOpen);
		Assert.Equal(("Ragdoll", LayerMask.NameToLayer("Ragdoll")), (ai.gameObject.tag, ai.gameObject.layer));
		Assert.Equal(sound, ai.GetComponent<AudioSource>().clip.name);
	}

	protected bool RunUntil(Func<bool> done, float seconds)
	{
		for (float end = Time.time + seconds; !done() && Time.time < end;)
		{
			Engine.Frame(Scene.Step);
			// Stops stepping once the boss's object is destroyed; done() is still checked once
			// more on return.
			if (!ai)
				break;
			AudioSource audio = ai.GetComponent<AudioSource>();
			Note(states, State);
			Note(sounds, audio.isPlaying ? audio.clip.name : "-");
			Note(clips, ai.GetComponent<Animation>().clip?.name);
		}
		return done();
	}

	protected void Run(float seconds) => RunUntil(() => false, seconds);

	static void Note(List<string> seen, string now)
	{
		// Keeps changes only: seeing 0, 0, 1 records 0 then 1.
		if (seen.LastOrDefault() != now)
			seen.Add(now);
	}

	protected static List<(string message, object value, float time)> Messages(string name) =>
		GameObject.Find(name).GetComponent<Listener>().messages;

	protected static object[] Values(string name, string message) =>
		Messages(name).Where(m => m.message == message).Select(m => m.value).ToArray();

	/// <summary>Seeds the scene until the boss, having reached Player1, starts the given attack.</summary>
	protected void Attacking(string boss, int attack_type, Action setup = null)
	{
		for (int seed = 0; seed < 100; seed++)
		{
			Build(boss, seed);
			setup?.Invoke();
			GameObject player1 = GameObject.Find("Player1");
			// A seed is kept only if, within 20 s, the boss starts attacking within 0.8 of Player1
			// with the wanted attack_type; otherwise the scene is rebuilt with the next seed.
			if (RunUntil(() => State == "6" || State == "7" || State == "Attack", 20)
				&& (Body.position - player1.transform.position).magnitude <= 0.8f
				&& (ai is Cyclops cyclops ? cyclops.attack_type : ((Fishman)ai).attack_type) == attack_type)
			{
				Messages("Player1").Clear();
				Messages("_CameraShake").Clear();
				states.Clear();
				sounds.Clear();
				clips.Clear();
				return;
			}
		}
		throw new InvalidOperationException("no seed gives attack " + attack_type);
	}
}

public class Offline : Boss
{
	[Theory]
	[InlineData("Cyclops")]
	[InlineData("Fishman")]
	public void offline_the_boss_turns_itself_off(string boss)
	{
		Build(boss);
		// Build has just set connected to true; turning it off before the first frame is what
		// should make the boss disable itself.
		PhotonNetwork.connected = false;
		Run(5);
		Assert.False(ai.enabled);
		Assert.Equal(boss == "Cyclops" ? "-1" : "Idle", State);
		Assert.Empty(Messages("Player1"));
		Assert.Equal(new[] { "-" }, sounds);
	}
}
