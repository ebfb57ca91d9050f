// Stand-in for Photon's client (PhotonNetwork): no network, only the connection flag, the joined
// room's flags and the networked destroy, which here removes the object from the scene.
using UnityEngine;

public static class PhotonNetwork
{
	public static bool connected;
	public static Room room = new Room();

	public static void Destroy(GameObject targetGo) => Object.Destroy(targetGo);
}

public class Room
{
	public bool IsVisible = true;
	public bool IsOpen = true;
}
