using UnityEngine;
using UnityCar;

public class FinalPositionScript : MonoBehaviour
{
	public static bool complt;

	/// <summary>
	/// Stops the opponent bikes once the race is over.
	/// </summary>
	public void STOPBIKES ()
	{
		foreach (FollowAI bike in FindObjectsOfType<FollowAI> ()) {
			bike.enabled = false;
		}
	}
}
