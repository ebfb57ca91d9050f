/*
 * Checks the Fishman in the example's scene: idling and walking with land or _swim clips by
 * monster_pattern, each attack's clip, sounds, hit time and reach, jumping into the water and
 * getting out, when damage is taken or refused, and death on land, after which the body stays.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FishmanTests : Boss
{
	Fishman Fishman => (Fishman)ai;

	[Fact]
	public void idles_and_walks_in_turn_past_skipped_entries_with_land_or_swim_clips_then_finds_a_player()
	{
		BuildWithSkippedEntries("Fishman");
		// With only skipped entries in users_info it never chases, just alternating Idle and
		// Walking on the land clips.
		Assert.False(RunUntil(() => Fishman.monster_States == Monster_States.Chasing, 12));
		Assert.Equal(new[] { "Idle", "Walking", "Idle", "Walking" }, states);
		Assert.Equal(new[] { "idleAnimation", "walkAnimation", "idleAnimation", "walkAnimation" }, clips);

		// monster_pattern 1 switches both idle and walk to their _swim clips.
		Fishman.monster_pattern = 1;
		Run(8);
		Assert.Equal(new[] { "walkAnimation_swim", "idleAnimation_swim", "walkAnimation_swim" }, clips.Skip(4));

		Scene.Player("Player3", new Vector3(10, 0, 10), ai.gameObject, 0);
		Assert.True(RunUntil(() => Fishman.monster_States == Monster_States.Chasing, 8));
		Run(0.1f);
		Assert.Equal("runAnimation_swim", clips.Last());
	}

	/// <summary>
	/// Per attack: damage, seconds from start to hit and sounds played; only the punch (1) shakes
	/// the camera, and the water bite (2) hits after 0.8 s rather than 1.
	/// </summary>
	[Theory]
	[InlineData(0, 60, 1.0, "sound 2,-")]
	[InlineData(1, 80, 1.0, "sound 1,sound 0,-")]
	[InlineData(2, 100, 0.8, "sound 2,-")]
	public void attacks_hit_at_their_time_the_player_in_front_only(int attack_type, int damage, double hit_after, string played)
	{
		// The water bite is sought with monster_pattern 1, the others with 0.
		Attacking("Fishman", attack_type, () => Fishman.monster_pattern = attack_type == 2 ? 1 : 0);
		float start = Time.time;
		// Player2 stands two units behind the boss, so it checks that the attack reaches only what
		// is in front.
		GameObject.Find("Player2").transform.position = Body.position - Body.TransformDirection(Vector3.forward) * 2;
		Assert.True(RunUntil(() => Fishman.monster_States == Monster_States.Idle, 3));

		Assert.Equal("attackAnimation" + attack_type, clips[0]);
		Assert.Equal(played.Split(','), sounds);
		var hit = Messages("Player1").Where(m => m.message == "Damage").ToArray();
		Assert.Equal(new object[] { damage }, hit.Select(m => m.value));
		Assert.Equal(hit_after, hit[0].time - start, 1);
		Assert.Single(Values("Player1", "doHitReaction"));
		Assert.Equal(attack_type == 1 ? 1 : 0, Messages("_CameraShake").Count);
		Assert.Empty(Messages("Player2"));
	}

	[Fact]
	public void jumps_into_the_water_after_enough_hits_or_time_and_gets_out_again()
	{
		Build("Fishman");
		// Three hits, matching swim_attack_count 3, start the jump within 3.5 s.
		Fishman.swim_attack_count = 3;
		Fishman.swim_attack_time = 6;
		Run(0.1f);
		for (int i = 0; i < 3; i++)
			ai.gameObject.SendMessage("Damage", 1);
		Assert.True(RunUntil(() => Fishman.monster_States == Monster_States.Jump_to_Water, 3.5f));
		float jump = Time.time;
		Assert.True(RunUntil(() => Fishman.monster_States == Monster_States.Water_Get_Out, 8));
		// Out only from Idle or Chasing, so an attack under way finishes first.
		Assert.InRange(Time.time - jump, 6, 8.1);
		Assert.Equal(1, Messages("_CameraShake").Single().time - jump, 1);
		Assert.Contains("sound 0", sounds);
		int jumped = clips.IndexOf("jump_to_water_Animation");
		Assert.True(jumped >= 0);
		Assert.All(clips.Skip(jumped + 1), c => Assert.True(c.EndsWith("_swim") || c == "attackAnimation2", c));

		float out_of_water = Time.time;
		clips.Clear();
		// swim_attack_delay 4 brings the next jump about 4 s after leaving the water, all on land
		// clips.
		Fishman.swim_attack_delay = 4;
		Assert.True(RunUntil(() => Fishman.monster_States == Monster_States.Jump_to_Water, 6));
		Assert.Equal(4, Time.time - out_of_water, 0);
		Assert.Equal("water_Get_Out_Animation", clips[0]);
		Assert.DoesNotContain(clips, c => c.EndsWith("_swim"));
	}

	[Fact]
	public void damage_is_capped_none_while_jumping_and_none_deadly_in_the_water()
	{
		Build("Fishman");
		Fishman.swim_attack_delay = 1;
		Fishman.swim_attack_time = 3;
		Run(0.1f);
		ai.gameObject.SendMessage("Damage", 100);
		Assert.Equal(73, Fishman.health);
		Assert.True(RunUntil(() => Fishman.monster_States == Monster_States.Jump_to_Water, 3));
		ai.gameObject.SendMessage("Damage", 20);
		// Damage during the jump is refused: health stays 73.
		Assert.Equal(73, Fishman.health);

		Assert.True(RunUntil(() => Fishman.monster_States != Monster_States.Jump_to_Water, 3));
		Fishman.health = 12;
		// In the water a hit that would kill leaves health at 1 and no death, though the room is
		// hidden.
		ai.gameObject.SendMessage("Damage", 20);
		Assert.Equal(1, Fishman.health);
		Assert.NotEqual(Monster_States.Death, Fishman.monster_States);
		Assert.False(PhotonNetwork.room.IsVisible);

		Assert.True(RunUntil(() => Fishman.monster_States == Monster_States.Water_Get_Out, 3));
		ai.gameObject.SendMessage("Damage", 20);
		// Getting out of the water refuses damage as well.
		Assert.Equal(1, Fishman.health);
	}

	[Fact]
	public void dies_on_land_and_stays()
	{
		Build("Fishman");
		Assert.True(RunUntil(() => Fishman.monster_States == Monster_States.Chasing, 5));
		Fishman.health = 20;
		ai.gameObject.SendMessage("Damage", 20);
		Assert.Equal(Monster_States.Death, Fishman.monster_States);
		// Death sends Death_Boss to its own object before the drop and death data messages.
		Assert.Equal(new[] { "Damage", "Death_Boss", "Set_Drop_ALL", "Set_Death_Data_ALL" }, Messages("Fishman").Select(m => m.message));
		AssertDied("sound 3");
		AnimationState death = ai.GetComponent<Animation>()[Fishman.deathAnimation.name];
		Assert.Equal((WrapMode.Once, 1f), (death.wrapMode, death.speed));

		ai.gameObject.SendMessage("Damage", 20);
		Assert.Equal(0, Fishman.health);
		// The death clip, two seconds long, Once, at speed 1, has ended by 2.1 s; the body goes
		// kinematic near 5 s and is still there after 10 s.
		Run(2.1f);
		Assert.False(ai.GetComponent<Animation>().IsPlaying(Fishman.deathAnimation.name));
		Run(2.8f);
		Assert.False(ai.GetComponent<Rigidbody>().isKinematic);
		Run(0.2f);
		Assert.True(ai.GetComponent<Rigidbody>().isKinematic);
		Run(5);
		Assert.True(ai);
		Assert.Equal(new[] { "Idle", "Chasing", "Death" }, states);
	}
}
