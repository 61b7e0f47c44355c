// Replacement of the EasyTouch touch library: own code, written from its callers in src/.
// Each frame it reads the one finger of the engine's Input and raises its static events.
using UnityEngine;

public class Gesture
{
	public int touchCount = 1;
	public Vector2 position;
	public Vector2 startPosition;
	public Vector2 deltaPosition;
	// The object whose collider lies under the finger, else null.
	public GameObject pickObject;

	// The finger's point in the world, z in front of the main camera.
	public Vector3 GetTouchToWordlPoint(float z)
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
	}
}

public class EasyTouch : MonoBehaviour
{
	public delegate void TouchHandler(Gesture gesture);

	public static event TouchHandler On_TouchStart;
	public static event TouchHandler On_TouchDown;
	public static event TouchHandler On_Drag;
	public static event TouchHandler On_TouchUp;
	public static event TouchHandler On_SimpleTap;

	// A release this close to where the finger went down, in pixels, is a tap.
	[SerializeField] private float _tapDistance = 10;
	private bool _down;
	private Vector2 _startPosition;
	private Vector2 _lastPosition;

	void Update()
	{
		bool down = Input.GetMouseButton(0);
		Vector2 position = Input.mousePosition;
		if (down && !_down)
		{
			_startPosition = _lastPosition = position;
			Raise(On_TouchStart, position);
		}
		if (down)
		{
			Raise(On_TouchDown, position);
			if (position != _lastPosition) Raise(On_Drag, position);
		}
		else if (_down)
		{
			Raise(On_TouchUp, position);
			if ((position - _startPosition).magnitude <= _tapDistance) Raise(On_SimpleTap, position);
		}
		_down = down;
		_lastPosition = position;
	}

	void Raise(TouchHandler handler, Vector2 position)
	{
		if (handler == null) return;
		RaycastHit hit;
		Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit, Mathf.Infinity);
		handler(new Gesture
		{
			position = position,
			startPosition = _startPosition,
			deltaPosition = position - _lastPosition,
			pickObject = hit.collider ? hit.collider.gameObject : null
		});
	}
}
