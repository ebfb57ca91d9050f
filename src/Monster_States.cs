/// <summary>
/// The Fishman's states, held in monster_States and named by its tests.
/// </summary>
public enum Monster_States
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Jump_to_Water,
	Water_Get_Out,
	Death
}
