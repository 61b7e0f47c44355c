using UnityEngine;

/// <summary>
/// A trigger that tells which object entered or left it.
/// </summary>
public class GameTriger : MonoBehaviour
{
	public delegate void CollisionHandler(GameObject entredObject, GameObject triger, bool isEnter);

	public static event CollisionHandler OnCollision;

	private void OnTriggerEnter(Collider collider)
	{
		if (OnCollision != null)
		{
			OnCollision(collider.gameObject, gameObject, true);
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if (OnCollision != null)
		{
			OnCollision(collider.gameObject, gameObject, false);
		}
	}
}
