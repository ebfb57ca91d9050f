/*
 * Drives a networked boss creature through a frame-by-frame state machine keyed on the integer
 * status, advanced from Update via Check_State while isControll is true. After a drop-and-land
 * opening it roars, then alternates between idling and wandering. While wandering it scans
 * Player_Info.users_info for a target, chases it, and runs one of six attack routines chosen by
 * attack_type. Each state times itself with check_time, so every transition resets it to zero; the
 * attack routines share attack_flag (clip started) and attack_Check_flag (hit applied) until
 * Attack_End clears them. Hits go out through Check_Multiple_Attack, and Damage leads to the dying
 * status -99, after which the object is destroyed over the Photon network.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Random = UnityEngine.Random;

[Serializable]
public class Cyclops : MonoBehaviour
{
	public bool debugGizmo = true;
	public float debugGizmo_value = 30.0f;
	public float health = 100;
	public float health_Max = 100;
	/// <summary>
	/// Upper bound on a single hit taken by Damage, computed in Start.
	/// </summary>
	float damage_max;
	/// <summary>
	/// State codes as handled in Check_State: -1 push down, 0 wait for ground, 1 landing jump, 2
	/// and 7 roar, 3 idle, 4 wander, 5 chase, 6 attack, -99 dead.
	/// </summary>
	public int status = -1;
	public float walk_speed = 1;
	public float run_speed = 3;
	public float attack_Distance = 0.8f;
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	Transform _transform;
	public bool isControll = false;
	/// <summary>
	/// Seconds spent in the current state; each transition resets it so timeouts compare against
	/// clip lengths or fixed delays.
	/// </summary>
	public float check_time;

	//### Start Animation ###
	public AnimationClip jumpAnimation;
	public AnimationClip jump_Start_Animation;
	public AnimationClip roarAnimation;
	//### End Animation ###

	//### Start Animation ###
	public AnimationClip idleAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	/// <summary>
	/// Indexed by attack routine: 0 normal, 1 hack, 2 spin, 3 front spin, 4 recover, so at least
	/// five clips are needed.
	/// </summary>
	public AnimationClip[] attackAnimation;
	public AnimationClip deathAnimation;
	public float runAnimationSpeed = 1;
	//### End Animation ###

	//### Start AI ###
	private float idle_time = 3;
	private float walk_time = 5;
	private float attack_time = 1;
	private Vector3 freePosition;
	private Transform target;
	/// <summary>
	/// True once the current attack clip has been started, so the start branch runs one time per
	/// swing.
	/// </summary>
	private bool attack_flag = false;
	public int attack_type = 0;
	/// <summary>
	/// True once the current swing has applied its hit, so Check_Multiple_Attack runs at most once
	/// per swing.
	/// </summary>
	private bool attack_Check_flag = false;
	public Effect_Sound effect_Sound;
	public float test = 1;
	public LayerMask raycastMask;
	GameObject cameraShake;
	public GameObject tornadoEffect;
	public GameObject ImpactWave;
	/// <summary>
	/// Seconds of chasing without reaching attack range before a jump attack is chosen.
	/// </summary>
	float jump_attack_time = 5;
	/// <summary>
	/// Remaining swings in a hack sequence, drawn in Chase_Target.
	/// </summary>
	int attack_hack_count = 0;
	//### End AI ###

	public virtual void Start()
	{
		// Without a Photon connection the component disables itself; Update also returns early
		// until isControll is true, which Start itself never sets.
		if (!PhotonNetwork.connected)
		{
			enabled = false;
			isControll = false;
		}
		else
		{
			// The health_Max terms cancel, so the cap is 10000/360, about 27.78, for any nonzero
			// health_Max; with the default 100 it is 100/3.6.
			damage_max = health_Max / ((360 * health_Max) / 10000);
			_transform = transform;
			effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
			GameObject respawn_Animals = GameObject.Find("Respawn_Animals");
			if (respawn_Animals)
			{
				// Start sends false here and the destroy branch in Check_State sends true, so the
				// two messages span this creature's lifetime.
				respawn_Animals.SendMessage("Set_Respawn_Animals", false, SendMessageOptions.DontRequireReceiver);
			}
			cameraShake = GameObject.Find("_CameraShake");
		}
	}

	public virtual void Update()
	{
		if (!isControll)
		{
			return;
		}
		// Leaving the -100..100 height band, or sitting exactly at the origin, teleports the
		// creature to the object tagged Respawn_Guardian if one exists.
		if (_transform.position.y < -100 || _transform.position.y > 100 || _transform.position == Vector3.zero)
		{
			GameObject respawn_Guardian = GameObject.FindWithTag("Respawn_Guardian");
			if (respawn_Guardian)
			{
				_transform.position = respawn_Guardian.transform.position;
			}
		}
		Check_State();
	}

	public virtual void Check_State()
	{
		check_time += Time.deltaTime;
		if (status == -1)
		{
			// Status -1 lasts one frame: a single downward push, then the ground wait.
			GetComponent<Rigidbody>().AddForce(Vector3.down * 3000);
			status = 0;
		}
		else if (status == 0)
		{
			// The 3 second timeout moves on even if the ray never finds ground.
			if (Check_Ground(1) || check_time >= 3)
			{
				status = 1;
				check_time = 0;
			}
		}
		else if (status == 1)
		{
			// Whenever the jump clip is not playing it is started along with the tornado, sound,
			// shake and a 360 degree hit; once check_time passes the clip length the roar follows.
			if (check_time >= GetComponent<Animation>()[jumpAnimation.name].length)
			{
				status = 2;
				check_time = 0;
			}
			else if (!GetComponent<Animation>().IsPlaying(jumpAnimation.name))
			{
				Set_Animation(jumpAnimation, 1f);
				if (tornadoEffect)
				{
					Instantiate(tornadoEffect, transform.position, transform.rotation);
				}
				effect_Sound.Effect_Sound_Play(0, false);
				cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
				// The landing hit reaches players in any direction. After a jump attack,
				// attack_type is still 4 here, so this hit uses the type 4 power.
				Check_Multiple_Attack(360);
			}
		}
		else if (status == 2)
		{
			Mountain_Guardian_Roar();
		}
		else if (status == 3)
		{
			if (check_time >= idle_time)
			{
				status = 4;
				// Picks a wander point up to 10 units away on each horizontal axis at the current
				// height; the integer Range overload yields -10..9. Leftover target and attack
				// state are cleared too.
				freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10));
				check_time = 0;
				target = null;
				attack_flag = false;
				attack_type = 0;
				attack_Check_flag = false;
				// Idle holds the body kinematic so it does not drift; wandering needs physics
				// again.
				GetComponent<Rigidbody>().isKinematic = false;
			}
			else
			{
				Set_Animation(idleAnimation, 1f);
				GetComponent<Rigidbody>().isKinematic = true;
			}
		}
		else if (status == 4)
		{
			if (check_time >= walk_time)
			{
				status = 3;
				check_time = 0;
			}
			else
			{
				Set_Animation(walkAnimation, 1);
				// Turns at most 180 degrees per second toward the point while always stepping
				// forward, so it walks in an arc.
				RotateTowardsPosition(freePosition, 180);
				GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
			}
		}
		else if (status == 5)
		{
			Chase_Target();
		}
		else if (status == 6)
		{
			Attack();
		}
		else if (status == 7)
		{
			Mountain_Guardian_Roar();
		}
		else if (status == -99 && check_time >= 8)
		{
			GameObject respawn_Animals = GameObject.Find("Respawn_Animals");
			if (respawn_Animals)
			{
				respawn_Animals.SendMessage("Set_Respawn_Animals", true, SendMessageOptions.DontRequireReceiver);
			}
			PhotonNetwork.Destroy(gameObject);
		}
		// Player scanning happens only while wandering, after any state change made above in this
		// frame.
		if (status == 4)
		{
			Check_Players();
		}
	}

	public virtual void Mountain_Guardian_Roar()
	{
		GetComponent<Rigidbody>().isKinematic = true;
		// The roar clip plays with the body kinematic; afterwards attack_type 2 (set with status 7
		// in Chase_Target) continues into the spin attack, and any other type returns to
		// wandering.
		if (check_time >= GetComponent<Animation>()[roarAnimation.name].length)
		{
			GetComponent<Rigidbody>().isKinematic = false;
			if (attack_type == 2)
			{
				status = 6;
			}
			else
			{
				status = 4;
			}
			check_time = 0;
		}
		else if (!GetComponent<Animation>().IsPlaying(roarAnimation.name))
		{
			Set_Animation(roarAnimation, 1);
			effect_Sound.Effect_Sound_Play(1, false);
		}
	}

	public virtual bool Check_Ground(float distance)
	{
		Vector3 direction = _transform.TransformDirection(Vector3.down);
		// Starts 0.1 above the pivot so a pivot resting on the floor still finds the ground.
		return Physics.Raycast(_transform.position + Vector3.up * 0.1f, direction, distance, raycastMask);
	}

	public virtual void Chase_Target()
	{
		if (target == null)
		{
			Debug.Log("target=================null");
			// Losing the target drops back to idle.
			Attack_End(3);
		}
		else
		{
			Set_Animation(runAnimation, runAnimationSpeed);
			float h = Mathf.Abs(RotateTowardsPosition(target.position, 360));
			// Forward speed falls off with the yaw to the target: 0 degrees gives 1, 45 gives 0.5,
			// and 90 or more gives 0, so it turns in place.
			float move_speed = Mathf.Clamp01((90 - h) / 90);
			Vector3 moveDirection = _transform.TransformDirection(Vector3.forward * move_speed);
			GetComponent<Rigidbody>().MovePosition(_transform.position + moveDirection * run_speed * Time.deltaTime);
			Vector3 dif = _transform.position - target.position;
			if (attack_Distance >= dif.magnitude)
			{
				effect_Sound.Effect_Sound_Stop();
				status = 6;
				check_time = 0;
				// Snaps to face the target before striking; Range(0, 4) then picks 0 to 3, since
				// types 4 and 5 come only from the chase timeout and the hack sequence.
				_transform.Rotate(0, Angle(), 0);
				attack_type = Random.Range(0, 4);
				if (attack_type == 2)
				{
					status = 7;
				}
				else if (attack_type == 1)
				{
					// The hack swing repeats 1 to 4 times.
					attack_hack_count = Random.Range(1, 5);
				}
			}
			else if (check_time >= jump_attack_time)
			{
				// check_time keeps counting through the chase, so after jump_attack_time seconds
				// without reaching range it jumps instead.
				Debug.Log(RuntimeServices.op_Addition("check_time: ", check_time));
				Debug.Log(RuntimeServices.op_Addition("jump_attack_time: ", jump_attack_time));
				effect_Sound.Effect_Sound_Stop();
				status = 6;
				check_time = 0;
				attack_type = 4;
			}
		}
	}

	/// <summary>
	/// Dispatches on attack_type each frame while status is 6; a lost target ends the attack in
	/// idle.
	/// </summary>
	public virtual void Attack()
	{
		if (target == null)
		{
			Attack_End(3);
		}
		else if (attack_type == 0)
		{
			Attack_Normal();
		}
		else if (attack_type == 1)
		{
			Attack_Hack();
		}
		else if (attack_type == 2)
		{
			Attack_Spin();
		}
		else if (attack_type == 3)
		{
			Attack_Spin_Front();
		}
		else if (attack_type == 4)
		{
			Attack_Jump_Attack();
		}
		else if (attack_type == 5)
		{
			Attack_Recover();
		}
	}

	public virtual void Attack_Jump_Attack()
	{
		// Waits the launch clip's length plus one second, then returns to status -1 so the drop
		// and landing sequence replays.
		if (check_time >= jump_Start_Animation.length + 1)
		{
			Debug.Log("Attack_Jump_Attack================================");
			status = -1;
			check_time = 0;
			attack_flag = false;
		}
		else if (!attack_flag)
		{
			Set_Animation(jump_Start_Animation, 1.3f);
			attack_flag = true;
			effect_Sound.Effect_Sound_Stop();
			effect_Sound.Effect_Sound_Play_isPlaying(3, false);
			// The launch impulse is applied once: forward 500 plus up 1000 in force units.
			GetComponent<Rigidbody>().AddForce(_transform.TransformDirection(Vector3.forward * 500) + Vector3.up * 1000);
		}
	}

	public virtual void Attack_Recover()
	{
		// Same frame pattern as the other swings: end in idle at clip length, start the clip once,
		// fall back to wandering if the clip stops early, and hit once at a fraction of its time,
		// here one fifth.
		if (check_time >= GetComponent<Animation>()[attackAnimation[4].name].length)
		{
			Attack_End(3);
		}
		else if (!attack_flag)
		{
			Set_Animation(attackAnimation[4], 1);
			attack_flag = true;
		}
		else if (!GetComponent<Animation>().IsPlaying(attackAnimation[4].name))
		{
			Attack_End(4);
		}
		else if (!attack_Check_flag && GetComponent<Animation>()[attackAnimation[4].name].time >= GetComponent<Animation>()[attackAnimation[4].name].length / 5)
		{
			Debug.Log("Attack_Recover==============================");
			attack_Check_flag = true;
			effect_Sound.Effect_Sound_Play(0, false);
			cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
			Check_Multiple_Attack(360);
		}
	}

	public virtual void Attack_Spin_Front()
	{
		if (check_time >= GetComponent<Animation>()[attackAnimation[3].name].length)
		{
			Attack_End(3);
		}
		else if (!attack_flag)
		{
			Set_Animation(attackAnimation[3], 1);
			attack_flag = true;
			effect_Sound.Effect_Sound_Play_isPlaying(3, false);
		}
		else if (!GetComponent<Animation>().IsPlaying(attackAnimation[3].name))
		{
			Attack_End(4);
		}
		else if (!attack_Check_flag && GetComponent<Animation>()[attackAnimation[3].name].time >= GetComponent<Animation>()[attackAnimation[3].name].length / 2)
		{
			// The front spin hits at the clip's midpoint, within 60 degrees.
			Debug.Log("Attack_Spin==============================");
			attack_Check_flag = true;
			Check_Multiple_Attack(60);
		}
	}

	public virtual void Attack_Spin()
	{
		if (check_time >= GetComponent<Animation>()[attackAnimation[2].name].length)
		{
			Attack_End(3);
		}
		else if (!attack_flag)
		{
			Set_Animation(attackAnimation[2], 1);
			effect_Sound.Effect_Sound_Stop();
			effect_Sound.Effect_Sound_Play_isPlaying(3, false);
			attack_flag = true;
		}
		else if (!GetComponent<Animation>().IsPlaying(attackAnimation[2].name))
		{
			Attack_End(4);
		}
		else if (!attack_Check_flag && GetComponent<Animation>()[attackAnimation[2].name].time >= GetComponent<Animation>()[attackAnimation[2].name].length / 2)
		{
			Debug.Log("Attack_Spin==============================");
			attack_Check_flag = true;
			Check_Multiple_Attack(360);
		}
	}

	public virtual void Attack_Hack()
	{
		// Each finished swing counts down; with a count of 3, swings one and two restart the clip
		// after turning toward the target, and the third hands over to recover (type 5) without
		// leaving status 6.
		if (check_time >= GetComponent<Animation>()[attackAnimation[1].name].length)
		{
			attack_hack_count--;
			if (attack_hack_count > 0)
			{
				if (target != null)
				{
					_transform.Rotate(0, Angle(), 0);
				}
				attack_flag = false;
				attack_Check_flag = false;
				check_time = 0;
			}
			else
			{
				attack_flag = false;
				status = 6;
				attack_type = 5;
				attack_Check_flag = false;
				check_time = 0;
				attack_hack_count = 0;
			}
		}
		else if (!attack_flag)
		{
			Set_Animation(attackAnimation[1], 1);
			effect_Sound.Effect_Sound_Play_isPlaying(3, false);
			attack_flag = true;
		}
		else if (!GetComponent<Animation>().IsPlaying(attackAnimation[1].name))
		{
			Attack_End(4);
		}
		else if (!attack_Check_flag && GetComponent<Animation>()[attackAnimation[1].name].time >= GetComponent<Animation>()[attackAnimation[1].name].length / 2)
		{
			attack_Check_flag = true;
			effect_Sound.Effect_Sound_Play(0, false);
			cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
			Create_ImpactWave();
			Check_Multiple_Attack(60);
		}
	}

	public virtual void Create_ImpactWave()
	{
		if (ImpactWave)
		{
			// The wave spawns 10 units ahead along the facing direction, unrotated.
			Instantiate<GameObject>(ImpactWave, transform.position + _transform.TransformDirection(Vector3.forward * 10), Quaternion.identity);
		}
	}

	public virtual void Attack_Normal()
	{
		if (check_time >= GetComponent<Animation>()[attackAnimation[0].name].length)
		{
			Attack_End(3);
		}
		else if (!attack_flag)
		{
			Set_Animation(attackAnimation[0], 1);
			effect_Sound.Effect_Sound_Play_isPlaying(3, false);
			attack_flag = true;
		}
		else if (!GetComponent<Animation>().IsPlaying(attackAnimation[0].name))
		{
			Attack_End(4);
		}
		else if (!attack_Check_flag && GetComponent<Animation>()[attackAnimation[0].name].time >= GetComponent<Animation>()[attackAnimation[0].name].length / 3)
		{
			// The normal swing hits at a third of the clip, within 45 degrees.
			Debug.Log("Attack_Normal==============================");
			attack_Check_flag = true;
			Check_Multiple_Attack(45);
		}
	}

	public virtual void Attack_End(int _status)
	{
		status = _status;
		check_time = 0;
		target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
		effect_Sound.Effect_Sound_Stop();
		// Every attack ending funnels through here, so per-attack flags and the target are cleared
		// in one place; only the idle outcome plays sound 5.
		if (status == 3)
		{
			effect_Sound.Effect_Sound_Play(5, false);
		}
	}

	public virtual void Check_Multiple_Attack(int _attack_range)
	{
		// Each entry is coerced to GameObject; null entries and any object whose name matches this
		// one are skipped.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Player_Info.users_info);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is GameObject))
			{
				current = RuntimeServices.Coerce(current, typeof(GameObject));
			}
			GameObject _target = (GameObject)current;
			if (_target == null)
			{
				continue;
			}
			if (_target.gameObject.name == gameObject.name)
			{
				continue;
			}
			Vector3 dif = _transform.position - _target.gameObject.transform.position;
			UnityRuntimeServices.Update(enumerator, _target);
			// Reach is attack_Distance plus one, 1.8 with defaults. The facing test compares
			// Angle(), the yaw to the target field, against _attack_range; Angle() returns 0 with
			// no target, which passes any range.
			if (dif.magnitude <= attack_Distance + 1)
			{
				if (Mathf.Abs(Angle()) <= _attack_range)
				{
					float power = 0;
					Vector3 _direction = _target.transform.position - transform.position;
					UnityRuntimeServices.Update(enumerator, _target);
					Vector3 direction = Vector3.zero;
					float hit_force = 0;
					// Each attack type sets power, knockback direction and hit force; for example
					// a jump attack (type 4) sends 400 power along the direction to the player
					// tilted upward by transform.up.
					if (attack_type == 0)
					{
						power = 200;
						direction = _direction.normalized;
						hit_force = 50;
					}
					else if (attack_type == 1)
					{
						power = 100;
						direction = Vector3.up;
						hit_force = 60;
					}
					else if (attack_type == 2)
					{
						power = 300;
						direction = _direction.normalized;
						hit_force = 100;
					}
					else if (attack_type == 3)
					{
						power = 300;
						direction = _direction.normalized;
						hit_force = 80;
					}
					else if (attack_type == 4)
					{
						power = 400;
						direction = _direction.normalized + transform.up;
						hit_force = 100;
					}
					else if (attack_type == 5)
					{
						power = 500;
						direction = _direction.normalized + transform.up;
						hit_force = 70;
					}
					// Setter messages come before the sends that carry _target. These calls use
					// the default SendMessage options, so Unity logs an error if no component on
					// this object receives them.
					gameObject.SendMessage("Set_Damage", power);
					gameObject.SendMessage("Send_Damage", _target);
					UnityRuntimeServices.Update(enumerator, _target);
					gameObject.SendMessage("Set_Direction", direction);
					gameObject.SendMessage("Set_Hit_Force", hit_force);
					gameObject.SendMessage("Send_doHitReaction", _target);
					UnityRuntimeServices.Update(enumerator, _target);
				}
			}
		}
	}

	public virtual void Check_Players()
	{
		int users_count = 0;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Player_Info.users_info);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is GameObject))
			{
				current = RuntimeServices.Coerce(current, typeof(GameObject));
			}
			GameObject _target = (GameObject)current;
			if (_target == null)
			{
				continue;
			}
			if (_target.gameObject.name == gameObject.name)
			{
				continue;
			}
			// The first valid player becomes the target; each later one, with chance 8 in 11,
			// replaces it only if nearer, and otherwise replaces it outright.
			if (users_count > 0 && Random.Range(0, 11) < 8)
			{
				target = Swap_Target(target.gameObject, _target.gameObject);
				UnityRuntimeServices.Update(enumerator, _target);
			}
			else
			{
				target = _target.gameObject.transform;
				UnityRuntimeServices.Update(enumerator, _target);
			}
			users_count++;
			// After each player considered there is a 5 in 11 chance to stop scanning, so later
			// entries are often not reached.
			if (Random.Range(0, 11) > 5)
			{
				break;
			}
		}
		// A found target starts the chase with sound 2, its second argument true.
		if (users_count > 0 && target != null)
		{
			Debug.Log(RuntimeServices.op_Addition("========Check_Players target_count: ", users_count));
			Debug.Log(RuntimeServices.op_Addition("========Check_Players target: ", target));
			status = 5;
			check_time = 0;
			effect_Sound.Effect_Sound_Play(2, true);
		}
	}

	public virtual void Damage(int _damage)
	{
		// Hits after death are ignored.
		if (status == -99)
		{
			return;
		}
		// With the default cap, a 50 damage hit becomes 27 after the int cast.
		if (_damage > damage_max)
		{
			_damage = (int)damage_max;
		}
		health -= _damage;
		Blood();
		if (health <= 0)
		{
			status = -99;
			check_time = 0;
			health = 0;
			StartCoroutine(Death());
		}
		else if (health_Max * 0.1f >= health)
		{
			// At 10% of health_Max or below (10 with defaults) the Photon room is hidden from
			// listing.
			if (PhotonNetwork.room.IsVisible)
			{
				PhotonNetwork.room.IsVisible = false;
			}
		}
	}

	public virtual void Blood()
	{
		if (BloodEffect)
		{
			if (blood_position == null)
			{
				// Falls back to this object's own transform; the effect spawns one unit below it.
				blood_position = gameObject.transform;
			}
			GameObject blood = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			blood.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual IEnumerator Death()
	{
		Debug.Log("Death======================");
		GameObject bgm = GameObject.Find("BGM");
		if (bgm)
		{
			bgm.GetComponent<AudioSource>().Stop();
		}
		GameObject bgm_win = GameObject.Find("BGM_Win");
		if (bgm_win)
		{
			bgm_win.GetComponent<AudioSource>().Play();
		}
		// The room is closed as well as hidden; Check_State separately destroys the object 8
		// seconds after Damage set status -99.
		PhotonNetwork.room.IsVisible = false;
		PhotonNetwork.room.IsOpen = false;
		gameObject.layer = LayerMask.NameToLayer("Ragdoll");
		gameObject.tag = "Ragdoll";
		effect_Sound.Effect_Sound_Play(4, false);
		Set_Animation(deathAnimation, 0.5f);
		gameObject.SendMessage("Set_Drop_ALL", SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage("Set_Death_Data_ALL", SendMessageOptions.DontRequireReceiver);
		// The death clip runs at half speed; after its length plus 3 seconds the body is made
		// kinematic.
		yield return new WaitForSeconds(GetComponent<Animation>()[deathAnimation.name].length + 3);
		GetComponent<Rigidbody>().isKinematic = true;
	}

	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
	{
		Vector3 dif_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 dif_1 = _transform.position - taget_1.gameObject.transform.position;
		// Ties go to the first argument.
		GameObject swap_target = dif_0.magnitude <= dif_1.magnitude ? taget_0 : taget_1;
		return swap_target.transform;
	}

	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		Vector3 dist = transform.InverseTransformPoint(targetPos);
		// The result is the signed yaw to the target, positive to the right.
		float horizAngle = Mathf.Atan2(dist.x, dist.z) * Mathf.Rad2Deg;
		// With rotateSpeed 360 at 60 frames per second the turn is capped at 6 degrees per frame,
		// while the full angle is still returned for callers such as Chase_Target.
		float rotAmount = rotateSpeed * Time.deltaTime;
		float rotNeeded = Mathf.Clamp(horizAngle, -rotAmount, rotAmount);
		transform.Rotate(0, rotNeeded, 0);
		return horizAngle;
	}

	/// <summary>
	/// Signed yaw to the target in degrees, the same formula as RotateTowardsPosition but without
	/// turning; 0 with no target.
	/// </summary>
	public virtual float Angle()
	{
		float result;
		if (target == null)
		{
			result = 0;
		}
		else
		{
			Vector3 dist = transform.InverseTransformPoint(target.position);
			result = Mathf.Atan2(dist.x, dist.z) * Mathf.Rad2Deg;
		}
		return result;
	}

	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		// Speed is set on the clip's state before cross-fading, and the clip also becomes the
		// component's default clip.
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
	}

	public virtual void OnDrawGizmosSelected()
	{
	}
}
