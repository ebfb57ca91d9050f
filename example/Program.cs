using System;
using UnityEngine;

// The start: plays the engine's part for one boss. Arguments: Cyclops or Fishman, then the seconds
// to run (30) and the damage of each player's strike (5).
string boss = args.Length > 0 ? args[0] : "Cyclops";
float seconds = args.Length > 1 ? float.Parse(args[1]) : 30;
int damage = args.Length > 2 ? int.Parse(args[2]) : 5;
if (boss != "Cyclops" && boss != "Fishman")
{
	Console.Error.WriteLine("usage: dotnet run --project example -- Cyclops|Fishman [seconds] [damage]");
	return 1;
}

MonoBehaviour ai = Scene.Build(boss, damage);
Cyclops cyclops = ai as Cyclops;
Fishman fishman = ai as Fishman;
string last = null;
while (Time.time < seconds)
{
	Engine.Frame(Scene.Step);
	if (!ai)
	{
		Console.WriteLine($"[{Time.time:F2}s] {boss} removed");
		break;
	}
	string state = (cyclops ? $"status {cyclops.status}" : $"{fishman.monster_States} pattern {fishman.monster_pattern}")
		+ $", room visible {PhotonNetwork.room.IsVisible}";
	if (state != last)
		Console.WriteLine($"[{Time.time:F2}s] {boss} {state}, health {(cyclops ? cyclops.health : fishman.health)}");
	last = state;
}
return 0;
