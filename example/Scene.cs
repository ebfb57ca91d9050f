using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>Builds, in code, the scene that the engine would load for one boss.</summary>
public static class Scene
{
	public const float Step = 0.02f;

	/// <summary>The boss's component, on an object named after it at (3, 5, 3) for the Cyclops, which
	/// drops in, or (3, 0, 3) for the Fishman; Player1 stands at (4, 0, 3), Player2 at (-15, 0, 20).</summary>
	public static MonoBehaviour Build(string boss, int strike_damage)
	{
		Engine.Clear();
		Player_Info.users_info.Clear();
		PhotonNetwork.connected = true;
		PhotonNetwork.room = new Room();
		new GameObject("_CameraShake").AddComponent<Listener>();
		new GameObject("Respawn_Animals").AddComponent<Listener>();
		new GameObject("Respawn_Guardian") { tag = "Respawn_Guardian" }.transform.position = new Vector3(0, 0, 20);
		new GameObject("BGM").AddComponent<AudioSource>().Play();
		new GameObject("BGM_Win").AddComponent<AudioSource>();

		GameObject body = new GameObject(boss);
		body.transform.position = new Vector3(3, boss == "Cyclops" ? 5 : 0, 3);
		body.AddComponent<Rigidbody>();
		body.AddComponent<AudioSource>();
		body.AddComponent<Hit_Message>();
		body.AddComponent<Listener>();
		Effect_Sound sound = body.AddComponent<Effect_Sound>();
		sound.effect_Sound = new AudioClip[6];
		for (int i = 0; i < sound.effect_Sound.Length; i++)
			sound.effect_Sound[i] = new AudioClip { name = "sound " + i };
		MonoBehaviour ai;
		if (boss == "Cyclops")
		{
			Cyclops cyclops = body.AddComponent<Cyclops>();
			cyclops.isControll = true;
			cyclops.raycastMask = 1 << LayerMask.NameToLayer("Default");
			cyclops.tornadoEffect = new GameObject("Tornado");
			cyclops.ImpactWave = new GameObject("ImpactWave");
			cyclops.BloodEffect = new GameObject("Blood");
			ai = cyclops;
		}
		else
		{
			Fishman fishman = body.AddComponent<Fishman>();
			fishman.isControll = true;
			fishman.BloodEffect = new GameObject("Blood");
			ai = fishman;
		}
		// A blank two-second clip for each clip field: five attacks for the Cyclops, three for the
		// Fishman (bite, punch, water bite).
		Animation animation = body.AddComponent<Animation>();
		foreach (FieldInfo field in ai.GetType().GetFields())
		{
			if (field.FieldType == typeof(AnimationClip))
				field.SetValue(ai, Clip(animation, field.Name));
			else if (field.FieldType == typeof(AnimationClip[]))
			{
				var clips = new List<AnimationClip>();
				for (int i = 0; i < (boss == "Cyclops" ? 5 : 3); i++)
					clips.Add(Clip(animation, field.Name + i));
				field.SetValue(ai, clips.ToArray());
			}
		}

		Player("Player1", new Vector3(4, 0, 3), body, strike_damage);
		Player("Player2", new Vector3(-15, 0, 20), body, strike_damage);
		return ai;
	}

	public static GameObject Player(string name, Vector3 position, GameObject boss, int strike_damage)
	{
		GameObject player = new GameObject(name);
		player.transform.position = position;
		player.AddComponent<Player_Info>();
		Listener listener = player.AddComponent<Listener>();
		listener.strike = boss;
		listener.strike_damage = strike_damage;
		return player;
	}

	static AnimationClip Clip(Animation animation, string name)
	{
		AnimationClip clip = new AnimationClip { name = name, length = 2 };
		animation.AddClip(clip, name);
		return clip;
	}
}

/// <summary>Stands for the game's other scripts on an object: records and prints each message that
/// the bosses send it, and, on a player, strikes the boss every 2 s.</summary>
public class Listener : MonoBehaviour
{
	public readonly List<(string message, object value, float time)> messages = new List<(string, object, float)>();
	public GameObject strike;
	public int strike_damage;
	float strike_time;

	void Update()
	{
		strike_time += Time.deltaTime;
		if (strike && strike_damage > 0 && strike_time >= 2)
		{
			strike_time -= 2;
			strike.SendMessage("Damage", strike_damage);
		}
	}

	void Record(string message, object value = null)
	{
		messages.Add((message, value, Time.time));
		Debug.Log($"[{Time.time:F2}s] {gameObject.name} got {message} {value}".TrimEnd());
	}

	void Damage(int damage) => Record("Damage", damage);
	void doHitReaction(Vector3 force) => Record("doHitReaction", force);
	void Start_Shake() => Record("Start_Shake");
	void Set_Respawn_Animals(bool respawn) => Record("Set_Respawn_Animals", respawn);
	void Set_Drop_ALL() => Record("Set_Drop_ALL");
	void Set_Death_Data_ALL() => Record("Set_Death_Data_ALL");
	void Death_Boss() => Record("Death_Boss");
}
