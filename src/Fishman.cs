/*
 * Drives a networked boss monster through a per-frame state machine that cycles between idling,
 * wandering, chasing, melee attacks and swapping between a land pattern and a swim pattern. Update
 * runs Check_State only on the controlling instance; Check_State advances the shared check_time
 * and swim timers, runs the handler for monster_States, and then may switch the swim pattern.
 * Handlers move it from state to state by assigning monster_States and resetting check_time, and
 * Attack_End is the common exit that clears target and attack data. Damage, Death and
 * Check_Multiple_Attack pass results to other components on the same object through SendMessage.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Fishman : MonoBehaviour
{
	//    Health
	public float health = 100;
	public float health_Max = 100;
	private float damage_max;
	
	//    ==============Move Base==============*/
	public float walk_speed = 1.0f;
	public float run_speed = 3.0f;
	public float attack_Distance = 0.8f;
	
	//==============Blood==============
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	
	//==============Check==============
	private Transform _transform;
	public bool isControll;        //Confirm Multiplayer
	public float check_time = 0.0f;
	
	//==============Animation==============
	public AnimationClip idleAnimation;
	public AnimationClip idleAnimation_swim;
	
	public AnimationClip walkAnimation;
	public AnimationClip walkAnimation_swim;
	
	public AnimationClip runAnimation;
	public AnimationClip runAnimation_swim;
	
	public AnimationClip[] attackAnimation;
	public AnimationClip deathAnimation;
	
	public AnimationClip jump_to_water_Animation;
	private bool jump_to_water_Animation_flag = false;
	
	public AnimationClip water_Get_Out_Animation;
	private bool water_Get_Out_Animation_flag = false;
	
	public float runAnimationSpeed = 1.0f;
	//==============Time Base==============
	private float idle_time = 3;
	private float walk_time = 5;
	private float attack_time = 1;
	
	private Vector3 freePosition;
	
	//==============Move==============
	private Transform target;
	
	private bool attack_flag       = false;
	public int attack_type         = 0;

	private bool attack_Check_flag = false;
	
	//==============Sound Manager==============
	Effect_Sound effect_Sound;
	GameObject cameraShake;
	
	//==============Monster Pattern==============
	public Monster_States monster_States;
	public int monster_pattern;
	
	public float swim_attack_time = 30f;
	public float swim_attack_delay = 180f;
	public float swim_attack_check_time = 0f;
	public int swim_attack_count = 30;
	private int swim_attack_count_temp = 0;
	
	
	public virtual void Start()
	{
		if(!PhotonNetwork.connected){
			this.enabled = false;
			isControll = false;
		}else{
			_transform = this.transform;
			
			cameraShake = GameObject.Find("_CameraShake");
			
			effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
			
			// Caps any single hit. The result is always 10000/360 (about 27.78) whatever
			// health_Max is, provided it is non-zero; for example, 100 / (36000/10000) = 100 / 3.6
			// ≈ 27.78, which Damage truncates to 27.
			damage_max = health_Max /( (360*health_Max)/10000 );
		}
	}
	
	public virtual void Update()
	{
		// Only the instance flagged as controlling runs the AI. Start disables this component when
		// Photon is not connected.
		if(!isControll)
			return;
		
		Check_State();
	}	
	
	public virtual void Check_State()
	{
		// check_time measures how long the current state has lasted, and every state change resets
		// it. swim_attack_check_time keeps running across states and paces the swaps between land
		// and water.
		check_time += Time.deltaTime;			
		swim_attack_check_time += Time.deltaTime;
		
		if( monster_States == Monster_States.Idle ){			
			Idle ();
		}
		else if( monster_States == Monster_States.Walking ){			
			Warking ();
		}
		else if( monster_States == Monster_States.Chasing ){			
			Chase_Target();
		}					
		else if( monster_States == Monster_States.Attack ){			
			// Attack and Jump_to_Water are started again as new coroutines on every frame of their
			// state, so each call acts as one step that reads the flags left by earlier calls.
			StartCoroutine(Attack());
		}
		
		
		
		else if( monster_States == Monster_States.Jump_to_Water ){
			StartCoroutine(Jump_to_Water());			
		}
		else if( monster_States == Monster_States.Water_Get_Out ){
			Water_Get_Out();
		}
		
		
		if( monster_States == Monster_States.Walking){
			// New targets are picked only while wandering, so an idle monster must first switch to
			// Walking before it can start chasing.
			Check_Players();
		}
		else if( monster_States == Monster_States.Chasing || monster_States == Monster_States.Idle){
			

			// Pattern 0 is the land pattern. It jumps into the water after swim_attack_delay
			// seconds (180 by default), or at once when Damage has pushed the timer up to that
			// value. Pattern 1 is the water pattern and gets out after swim_attack_time seconds
			// (30 by default).
			if(monster_pattern == 0){
				if( swim_attack_check_time >= swim_attack_delay ){
					swim_attack_check_time = 0;
					monster_States = Monster_States.Jump_to_Water;
				
					check_time = 0;
				}
			}
			else{
				if( swim_attack_check_time >= swim_attack_time ){		
					swim_attack_check_time = 0;
					monster_States = Monster_States.Water_Get_Out;

					check_time = 0;
				}
			}
			
		}
	}
	
	
	//=========================================================================================//	
	public virtual void Idle()
	{	
		if( check_time >= idle_time ){
			monster_States = Monster_States.Walking;
			
			// Integer Random.Range excludes its upper bound, so each offset falls between -10 and
			// 9 world units from the current position.
			freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10) );
			
			check_time = 0;
			
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			
			// Idling makes the rigidbody kinematic so it cannot be pushed around, and leaving Idle
			// turns physics back on so MovePosition can move it while walking.
			GetComponent<Rigidbody>().isKinematic = false;
		}
		else{
			if(monster_pattern == 0)
				Set_Animation(idleAnimation, 1);
			else
				Set_Animation(idleAnimation_swim, 1);
			
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}
	
	//=========================================================================================//	
	public virtual void Warking()
	{		
		if( check_time >= walk_time ){			
			monster_States = Monster_States.Idle;	
			check_time = 0;
		}
		else{
			if(monster_pattern == 0)
				Set_Animation(walkAnimation, 1);
			else
				Set_Animation(walkAnimation_swim, 1);
			
			
			// Turns toward the wander point by at most 180 degrees per second, then always steps
			// forward along its own facing, so the path curves toward the point.
			RotateTowardsPosition(freePosition, 180);
		
			GetComponent<Rigidbody>().MovePosition (_transform.position + _transform.TransformDirection(Vector3.forward ) * walk_speed * Time.deltaTime);
		}
	}
	
	//=========================================================================================//
	public virtual IEnumerator Attack()
	{	
		if( target == null ){
			Attack_End(Monster_States.Idle);	
			yield break;
		}
		else if( check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length ){
			Attack_End(Monster_States.Idle);	
			yield break;
		}
		
		
		if( attack_flag == false ){
			// ClampForever holds the last frame of the attack clip, so the end of the attack
			// depends on the length checks here rather than on the clip looping back.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			Set_Animation(attackAnimation[attack_type], 1);
			
			// Turns to face the target in one step before the swing.
			_transform.Rotate(0, Angle(), 0);						
			attack_flag = true;
			
			if(attack_type == 0 || attack_type == 2){//bite
				effect_Sound.Effect_Sound_Play(2, false);
			}
			else if(attack_type == 1){//punch
				effect_Sound.Effect_Sound_Play(1, false);
				
				// The punch plays its second sound and the camera shake one second after the swing
				// starts, which is handled inside this first coroutine.
				yield return new WaitForSeconds(1);
				
				effect_Sound.Effect_Sound_Play(0, false);
				cameraShake.SendMessage ("Start_Shake", SendMessageOptions.DontRequireReceiver);
			}

		}
		else{					
			if( GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name) == false ){			
				Attack_End(Monster_States.Idle);
				yield break;
			}
			else{	
				if(attack_Check_flag == false){
					float check_attack_time = 2f;
					
					// Damage is applied once, when the clip reaches length divided by this value:
					// halfway through for types 0 and 1, and 40% of the way through for type 2
					// (length / 2.5).
					if(attack_type == 2)
						check_attack_time = 2.5f;
					
					
					if(GetComponent<Animation>()[attackAnimation[attack_type].name].time >= (GetComponent<Animation>()[attackAnimation[attack_type].name].length / check_attack_time) ){						
						Debug.Log("Attack_Normal==============================");
						
						attack_Check_flag = true;
						Check_Multiple_Attack(45);						
					}
				}
				
			}			
		}
	}
	
	public virtual IEnumerator Jump_to_Water()
	{				
		// Switching to the water pattern right away means Damage treats the monster as being in
		// water for the whole transition.
		monster_pattern = 1;
		
		
				
		// Once the transition clip has played out, the monster goes back to Chasing. Chase_Target
		// falls back to Idle if no target is set.
		if( check_time >= GetComponent<Animation>()[jump_to_water_Animation.name].length ){
			Debug.Log ("Jump_to_Water============= end");

			monster_States = Monster_States.Chasing;	
			jump_to_water_Animation_flag = false;
		}
		else if( jump_to_water_Animation_flag == false ){
			Debug.Log ("Jump_to_Water============= start");
			Set_Animation(jump_to_water_Animation, 1);
			jump_to_water_Animation_flag = true;
			
			// The splash sound and camera shake come one second into the jump, in the first
			// coroutine that set the flag.
			yield return new WaitForSeconds(1);
			effect_Sound.Effect_Sound_Play(0, false);
			cameraShake.SendMessage ("Start_Shake", SendMessageOptions.DontRequireReceiver);
		}
		else{					
			if( GetComponent<Animation>().IsPlaying(jump_to_water_Animation.name) == false ){			
				Attack_End(Monster_States.Chasing);
			}			
		}
	}
	
	public virtual void Water_Get_Out()
	{
		// Switches back to the land pattern as soon as the transition starts, so a monster getting
		// out of the water can die from the next lethal hit.
		monster_pattern = 0;
		
		Debug.Log ("animation[ water_Get_Out_Animation.name ].length: " + GetComponent<Animation>()[water_Get_Out_Animation.name].length);

		if( check_time >= GetComponent<Animation>()[water_Get_Out_Animation.name].length ){
			Debug.Log ("Water_Get_Out============= end");

			monster_States = Monster_States.Chasing;	
			water_Get_Out_Animation_flag = false;
		}
		else if( water_Get_Out_Animation_flag == false ){			
			Debug.Log ("Water_Get_Out============= start");

			Set_Animation(water_Get_Out_Animation, 1);
			water_Get_Out_Animation_flag = true;
		}
		else{					
			if( GetComponent<Animation>().IsPlaying(water_Get_Out_Animation.name) == false ){			
				Attack_End(Monster_States.Chasing);
			}			
		}
	}
	
	//=========================================================================================//
	public virtual void Damage(int _damage)
	{	
		if( monster_States == Monster_States.Death )
			return;
		
		// The cap applies to every hit, so each hit removes at most 27 health.
		if( _damage > damage_max ){//Prevent increase of damage		
			_damage = (int)damage_max;			
		}
				
		// No damage is taken during either water transition.
		if( monster_States == Monster_States.Water_Get_Out || monster_States == Monster_States.Jump_to_Water ){//Invincible in water	
			return;
		}
		
		
		
		health -= _damage;
		Blood();
		
		//==============Pattern==============
		if(monster_pattern == 1 && health <= 0)
			health = 1;
		
		if( health <= 0 ){
			
			gameObject.SendMessage ("Death_Boss", SendMessageOptions.DontRequireReceiver);
			
			monster_States = Monster_States.Death;		
			check_time = 0;
			
			health = 0;
			StartCoroutine(Death());
		}
		else{
			
			//==============Pattern==============	
			if(monster_pattern == 0 ){
				// Each landed hit on land counts toward swim_attack_count (30 by default).
				// Reaching the count sets the swim timer to its threshold, so the next Idle or
				// Chasing frame jumps into the water.
				swim_attack_count_temp ++;
				
				if(swim_attack_count_temp >= swim_attack_count){
					swim_attack_count_temp = 0;
				
					swim_attack_check_time = swim_attack_delay;
				}
			}
				
			//==============Room Close==============
			if(!(health_Max * 0.1f < health))
				if(PhotonNetwork.room.IsVisible == true)
					PhotonNetwork.room.IsVisible = false;			
		}
	}
	//=========================================================================================//
	public virtual IEnumerator Death()
	{		
		Debug.Log( "Death======================");
		
		GameObject bgm = GameObject.Find("BGM"); 
		if(bgm)
			bgm.GetComponent<AudioSource>().Stop();
		
		GameObject bgm_win = GameObject.Find("BGM_Win"); 
		if(bgm_win)
			bgm_win.GetComponent<AudioSource>().Play();
		

	
		// Closes the room and hides it, so no players can join after the boss dies.
		PhotonNetwork.room.IsVisible = false;
		PhotonNetwork.room.IsOpen = false;
		
		// Moving it to the Ragdoll layer and tag changes how other code and physics treat the
		// body.
		gameObject.layer = LayerMask.NameToLayer("Ragdoll");
		gameObject.tag = "Ragdoll";
		
		effect_Sound.Effect_Sound_Play(3, false);		
		
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation, 1);
	
		// Drops and death records are left to other components on this object. DontRequireReceiver
		// keeps the message from raising an error when no component handles it.
		gameObject.SendMessage ("Set_Drop_ALL", SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage ("Set_Death_Data_ALL", SendMessageOptions.DontRequireReceiver);
		
			
		// Waits for the death clip plus three seconds before freezing the rigidbody.
		yield return new WaitForSeconds(GetComponent<Animation>()[deathAnimation.name].length + 3);
		
		
		GetComponent<Rigidbody>().isKinematic = true;
	}
	//=========================================================================================//
	public virtual void Blood()
	{
		if(BloodEffect){
			// Falls back to the monster's own transform when no blood point is set, and spawns the
			// effect one unit below that point.
			if(blood_position == null)
				blood_position = gameObject.transform;
			
			GameObject blood = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;	
			blood.SendMessage ("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	//=========================================================================================//
	public virtual void Chase_Target()
	{	
		if( target == null ){
			Attack_End(Monster_States.Idle);
			return;
		}		
		
		if(monster_pattern == 0)
			Set_Animation(runAnimation, runAnimationSpeed);
		else
			Set_Animation(runAnimation_swim, 1);
		
		
		//=====Move=====/
		float h = 0;
		Vector3 moveDirection = new Vector3();
		
		h = Mathf.Abs( RotateTowardsPosition(target.position, 360) );
		
		// Forward speed scales down as the turn angle grows: 0° gives full speed, 45° gives 0.5,
		// and 90° or more gives 0, so it turns in place before running at a target behind it.
		float move_speed = Mathf.Clamp01( (90-h)/90 );
		
		
		moveDirection = _transform.TransformDirection( (Vector3.forward * move_speed) );
		
		 GetComponent<Rigidbody>().MovePosition (_transform.position + (moveDirection * run_speed) * Time.deltaTime);
		
		Vector3 dif = _transform.position - target.position;
		
		
		// Switches to Attack once within attack_Distance (0.8 by default) of the target.
		if( dif.magnitude <= attack_Distance ){
			monster_States = Monster_States.Attack;	
			check_time = 0;
			
			_transform.Rotate(0, Angle(), 0);
			
			// On land the attack is picked from every clip except the last, since the upper bound
			// is excluded; in water it is always the last clip. With three clips, land picks type
			// 0 or 1 and water uses type 2.
			if(monster_pattern == 0)
				attack_type = Random.Range(0, attackAnimation.Length-1);
			else
				attack_type = attackAnimation.Length-1;
		}
	}
	
	//=========================================================================================//
	public virtual void Check_Players()
	{
		int users_count = 0;
		
			
		foreach (GameObject _target in Player_Info.users_info)
		{			
			if(_target == null)
				continue;
			
			
			if(_target.gameObject.name == gameObject.name) //제외
				continue;
			
			
			// A candidate after the first has an 8 in 11 chance (draws 0 through 7) of being
			// compared with the current target so the closer one is kept. Otherwise it simply
			// replaces the current target.
			if(users_count > 0 && Random.Range(0, 11) < 8){
				target = Swap_Target(target.gameObject, _target.gameObject);
			}
			else{
				target = _target.gameObject.transform;
			}
			
			users_count++;
			

			// After each candidate there is a 5 in 11 chance (draws 6 through 10) of stopping the
			// search, so later players in the list are reached less often.
			if(Random.Range(0, 11) > 5)			
				break;
		}
		
		if(users_count > 0 && target != null ){
			monster_States = Monster_States.Chasing;
			check_time = 0;
		}	
	}	
	//=========================================================================================//
	public virtual void Attack_End(Monster_States _status)
	{
		monster_States = _status;	
		
		// Every state change that goes through here also clears target, so the next chase needs a
		// new Check_Players pass.
		check_time = 0;
		
		target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
		
		
		GetComponent<Rigidbody>().isKinematic = false;
		
		effect_Sound.Effect_Sound_Stop();
	}
	
	//=========================================================================================//
	public virtual void Check_Multiple_Attack (int _attack_range){
		
		foreach (GameObject _target in Player_Info.users_info)
		{			
			if(_target == null)
				continue;

				
			if(_target.gameObject.name == gameObject.name) //제외
				continue;
			
			
			Vector3 dif = _transform.position - _target.gameObject.transform.position;
			
			Debug.Log ("distance============== " + dif.magnitude);
			Debug.Log (" Mathf.Abs( Angle() )============== " + Mathf.Abs( Angle() ) );
			
			// A player is hit if within attack_Distance + 3 (3.8 by default) and within
			// ±_attack_range degrees of the monster's facing; the attack uses ±45.
			if( dif.magnitude > attack_Distance + 3 )			
				continue;
			
			else if( Mathf.Abs( Angle(_target.transform) ) > _attack_range)			
				continue;			

			
			//======Send======
			
			float power = 0;
			
			Vector3 _direction = _target.transform.position - transform.position;
			
			Vector3 direction = Vector3.zero;
			
			
			float hit_force = 0;
			
			
			if( attack_type == 0 ){//Bite
				power = 60;
				
				// A type 0 bite knocks players toward the monster's left; the other types push
				// them straight away from the monster.
				direction = -transform.right; 
		        hit_force = 60.0f;
			}
			else if( attack_type == 1 ){//Punch
				power = 80;
				
				direction = _direction.normalized;
		        hit_force = 80.0f;
			}
			else if( attack_type == 2 ){//Bite
				power = 100;
				
				direction = _direction.normalized;
		        hit_force = 100.0f;
			}
			
			
			// The damage and hit reaction are sent as messages to components on this object, with
			// the target passed in. This relies on those receivers existing, because these calls
			// leave out DontRequireReceiver.
			gameObject.SendMessage ("Set_Damage", power);
			gameObject.SendMessage ("Send_Damage", _target);
			
			
			gameObject.SendMessage ("Set_Direction", direction);
			gameObject.SendMessage ("Set_Hit_Force", hit_force);
			gameObject.SendMessage ("Send_doHitReaction", _target);
		}
	}
	
	//=========================================================================================//
	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1){
		
		Vector3 dif_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 dif_1 = _transform.position - taget_1.gameObject.transform.position;
		
		// On a tie the current target (taget_0) is kept.
		GameObject swap_target = dif_0.magnitude <= dif_1.magnitude ? taget_0 : taget_1;
		
		return swap_target.transform;
	}	
	
	//=========================================================================================//
	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		Vector3 dist = transform.InverseTransformPoint(targetPos);
		// The signed horizontal angle to the point in local space, positive when the point is to
		// the right. The turn each frame is clamped to rotateSpeed × deltaTime; for example,
		// 180°/s at 0.02 s gives at most 3.6°. The full unclamped angle is returned.
		float horizAngle = Mathf.Atan2(dist.x, dist.z) * Mathf.Rad2Deg;
		float rotAmount = rotateSpeed * Time.deltaTime;
		float rotNeeded = Mathf.Clamp(horizAngle, -rotAmount, rotAmount);
		
		transform.Rotate (0, rotNeeded, 0);
		
		return horizAngle;
    }
	
	//=========================================================================================//
	public virtual float Angle(){
		
		// With no target this returns 0, so the snap turns in Attack and Chase_Target do nothing.
		if(!target){
			
			return 0;
		}		
		else
		{			
			Vector3 dist = transform.InverseTransformPoint(target.position);
			
			float horizAngle = Mathf.Atan2(dist.x, dist.z) * Mathf.Rad2Deg ;
			
			
			return horizAngle;
		}		
	}
	
	//=========================================================================================//
	public virtual float Angle(Transform _target){
		
		if(!_target){
			
			return 0;
		}		
		else
		{			
			Vector3 dist = transform.InverseTransformPoint(_target.position);
			
			float horizAngle = Mathf.Atan2(dist.x, dist.z) * Mathf.Rad2Deg ;
			
			
			return horizAngle;
		}
	}
	
	//=========================================================================================//
	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		Debug.Log ("animation_clip: " + animation_clip);

		// Speed is set on the clip's state before the crossfade, so the new clip starts at the
		// given rate.
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade (animation_clip.name);
	}
	
	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade (animation_clip);
	}
}
