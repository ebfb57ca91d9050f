using UnityEngine;

// Receives a monster's hit on its own object: the Set_ messages keep the values, the Send_ ones pass
// them on to the player given.
public class Hit_Message : MonoBehaviour
{
	float damage;
	Vector3 direction;
	float hit_force;

	public virtual void Set_Damage(float _damage)
	{
		damage = _damage;
	}

	public virtual void Send_Damage(GameObject _target)
	{
		_target.SendMessage("Damage", (int)damage, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Set_Direction(Vector3 _direction)
	{
		direction = _direction;
	}

	public virtual void Set_Hit_Force(float _hit_force)
	{
		hit_force = _hit_force;
	}

	public virtual void Send_doHitReaction(GameObject _target)
	{
		_target.SendMessage("doHitReaction", direction * hit_force, SendMessageOptions.DontRequireReceiver);
	}
}
