/*
 * Checks the Cyclops in the example's scene: its landing and roar, idling and wandering with no
 * player, the chase and leap, each attack's damage and force, capped damage and the hidden room,
 * and death and removal. Its status is compared as numbers.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CyclopsTests : Boss
{
	Cyclops Cyclops => (Cyclops)ai;

	[Fact]
	public void lands_hits_around_roars_then_wanders()
	{
		Build("Cyclops");
		Assert.True(RunUntil(() => Cyclops.status == 5, 10));
		Assert.Equal(new[] { "0", "1", "2", "5" }, states);
		Assert.Equal(new[] { "-", "sound 0", "sound 1", "sound 2" }, sounds);
		Assert.True(ai.GetComponent<AudioSource>().loop);
		Assert.Equal(new object[] { false }, Values("Respawn_Animals", "Set_Respawn_Animals"));
		Assert.NotNull(GameObject.Find("Tornado(Clone)"));
		Assert.Single(Messages("_CameraShake"));
		// Player1 at (4, 0, 3) is one unit from the landing spot (3, 0, 3) and takes the landing
		// hit of 200; Player2 at (-15, 0, 20) is out of reach.
		Assert.Equal(new object[] { 200 }, Values("Player1", "Damage"));
		Assert.Equal(50, ((Vector3)Values("Player1", "doHitReaction")[0]).magnitude, 3);
		Assert.Empty(Messages("Player2"));
	}

	[Fact]
	public void idles_and_walks_in_turn_past_skipped_entries_then_finds_a_player()
	{
		BuildWithSkippedEntries("Cyclops");
		// Only destroyed players, null and the boss's namesake remain in users_info, so no chase
		// starts within 20 s.
		Assert.False(RunUntil(() => Cyclops.status == 5, 20));
		Assert.Equal(new[] { "0", "1", "2", "4", "3", "4", "3" }, states.Take(7));
		Assert.True(RunUntil(() => Cyclops.status == 3, 8) && ai.GetComponent<Rigidbody>().isKinematic);

		// Player3 enters users_info on its Start in the next frame, after which the Cyclops finds
		// it.
		Scene.Player("Player3", new Vector3(10, 0, 10), ai.gameObject, 0);
		Assert.True(RunUntil(() => Cyclops.status == 5, 10));
		Assert.Equal("sound 2", sounds.Last());
	}

	[Fact]
	public void chase_ends_when_the_target_leaves_and_jumps_after_5_s_out_of_reach()
	{
		Build("Cyclops");
		Assert.True(RunUntil(() => Cyclops.status == 5, 10));
		Object.Destroy(GameObject.Find("Player1"));
		Object.Destroy(GameObject.Find("Player2"));
		Run(0.1f);
		Assert.Equal(3, Cyclops.status);

		GameObject player = Scene.Player("Player3", new Vector3(30, 0, 30), ai.gameObject, 0);
		// With run_speed 0 the Cyclops cannot close in, so after 5 s of chasing it turns to the
		// leap, attack_type 4.
		Cyclops.run_speed = 0;
		Assert.True(RunUntil(() => Cyclops.status == 5, 10));
		float chase_start = Time.time;
		Assert.True(RunUntil(() => Cyclops.status == 6, 10));
		Assert.Equal(5, Time.time - chase_start, 1);
		Assert.Equal(4, Cyclops.attack_type);

		// The leap goes up and comes down again; the player walks to the landing.
		Assert.True(RunUntil(() => Body.position.y > 5, 3));
		Assert.True(RunUntil(() => Cyclops.status == 1, 5));
		// Placing Player3 one unit beside the landing spot lets the leap's landing hit it for 400.
		player.transform.position = new Vector3(Body.position.x + 1, 0, Body.position.z);
		Assert.True(RunUntil(() => Cyclops.status == 2, 5));
		Assert.Equal(new object[] { 400 }, Values("Player3", "Damage"));
	}

	[Theory]
	[InlineData(0, 200, 50)]
	[InlineData(2, 300, 100)]
	[InlineData(3, 300, 80)]
	public void attacks_hit_the_player_in_reach_only(int attack_type, int damage, float force)
	{
		Attacking("Cyclops", attack_type);
		if (attack_type == 2)
		{
			// The spin comes through the roar.
			Assert.Equal(7, Cyclops.status);
			Assert.True(RunUntil(() => Cyclops.status == 6, 3));
			Assert.Equal("sound 1", sounds.Last());
		}
		Assert.True(RunUntil(() => Cyclops.status == 3, 5));
		Assert.Equal(new object[] { damage }, Values("Player1", "Damage"));
		Assert.Equal(force, ((Vector3)Values("Player1", "doHitReaction")[0]).magnitude, 3);
		Assert.Empty(Messages("Player2"));
	}

	[Fact]
	public void hack_swings_with_impact_waves_then_recovers()
	{
		Attacking("Cyclops", 1);
		Assert.True(RunUntil(() => Cyclops.status == 3, 15));
		// The hack makes one to four 100-point swings and ends with one 500-point blow; each of
		// these hits shakes the camera once.
		int swings = Values("Player1", "Damage").Length - 1;
		Assert.InRange(swings, 1, 4);
		Assert.Equal(Enumerable.Repeat<object>(100, swings).Append(500), Values("Player1", "Damage"));
		Assert.Equal(new Vector3(0, 60, 0), (Vector3)Values("Player1", "doHitReaction")[0]);
		Assert.Equal(swings + 1, Messages("_CameraShake").Count);
		Assert.NotNull(GameObject.Find("ImpactWave(Clone)"));
		Assert.Empty(Messages("Player2"));
	}

	[Fact]
	public void faces_a_target_on_its_left_when_it_attacks_and_between_hack_swings()
	{
		// Player1 at (2, 0, 3) is one unit to the boss's left under yaw 0; an Angle near 0 once
		// attacking shows the boss turned to face it.
		Attacking("Cyclops", 1, () => GameObject.Find("Player1").transform.position = new Vector3(2, 0, 3));
		Assert.Equal(0, Cyclops.Angle(), 1);
		// With attack_hack_count set to 2, Player1 is moved to the boss's left after the first
		// hit; the second swing still landing shows it turned again.
		typeof(Cyclops).GetField("attack_hack_count", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Cyclops, 2);
		Assert.True(RunUntil(() => Values("Player1", "Damage").Length == 1, 5));
		GameObject.Find("Player1").transform.position = Body.position - Body.right;
		Assert.True(RunUntil(() => Cyclops.status == 3, 10));
		Assert.Equal(new object[] { 100, 100, 500 }, Values("Player1", "Damage"));
	}

	[Fact]
	public void damage_is_capped_bleeds_when_set_and_hides_the_room_at_10_percent()
	{
		Build("Cyclops");
		Run(0.1f);
		ai.gameObject.SendMessage("Damage", 100);
		// 100 points take health only to 73, while 26 below is taken whole (37 - 26 = 11); the
		// next single point brings health to 10, which hides the room yet leaves it open.
		Assert.Equal(73, Cyclops.health);
		Assert.NotNull(GameObject.Find("Blood(Clone)"));
		Cyclops.BloodEffect = null;
		Cyclops.health = 37;
		ai.gameObject.SendMessage("Damage", 26);
		Assert.Equal(11, Cyclops.health);
		Assert.True(PhotonNetwork.room.IsVisible);
		ai.gameObject.SendMessage("Damage", 1);
		Assert.False(PhotonNetwork.room.IsVisible);
		Assert.True(PhotonNetwork.room.IsOpen);
	}

	[Fact]
	public void dies_then_is_removed_after_8_s()
	{
		Build("Cyclops");
		Assert.True(RunUntil(() => Cyclops.status == 5, 10));
		Cyclops.health = 20;
		ai.gameObject.SendMessage("Damage", 20);
		Assert.Equal(-99, Cyclops.status);
		AssertDied("sound 4");
		Assert.Equal(0.5f, ai.GetComponent<Animation>()[Cyclops.deathAnimation.name].speed);
		Assert.Equal(new[] { "Set_Drop_ALL", "Set_Death_Data_ALL" }, Messages("Cyclops").Select(m => m.message).Where(m => m != "Damage"));

		// Damage after death leaves health at 0 rather than going below.
		ai.gameObject.SendMessage("Damage", 20);
		Assert.Equal(0, Cyclops.health);
		// The body turns kinematic between 4.9 and 5.1 s after death and is gone by 8.1 s, with
		// Respawn_Animals told true by then.
		Run(4.9f);
		Assert.False(ai.GetComponent<Rigidbody>().isKinematic);
		Run(0.2f);
		Assert.True(ai.GetComponent<Rigidbody>().isKinematic);
		Assert.True(ai);
		Run(3);
		Assert.False(ai);
		Assert.Equal(new object[] { false, true }, Values("Respawn_Animals", "Set_Respawn_Animals"));
	}

	[Theory]
	[InlineData(-150)]
	[InlineData(150)]
	[InlineData(0)]
	public void a_lost_body_goes_back_to_the_respawn_guardian(float y)
	{
		Build("Cyclops");
		Run(0.1f);
		// Far below, far above, or at the origin on the ground, the body is moved to the
		// Respawn_Guardian's (0, 0, 20) within one frame.
		Body.position = new Vector3(y == 0 ? 0 : 5, y, 0);
		Run(0.02f);
		Assert.Equal(new Vector3(0, 0, 20), Body.position);
	}
}
