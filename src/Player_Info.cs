using System.Collections.Generic;
using UnityEngine;

// On each player: the monsters scan users_info for their targets.
public class Player_Info : MonoBehaviour
{
	public static List<GameObject> users_info = new List<GameObject>();

	public virtual void Start()
	{
		users_info.Add(gameObject);
	}
}
