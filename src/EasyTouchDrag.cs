/*
 * Lets a single finger drag a non-kinematic rigidbody whose tag matches _forTag. A spring joint on
 * a hidden kinematic body pulls the rigidbody toward the touch. OnTouchStart sets up the joint and
 * starts DragObject, OnTouchDown stores the newest gesture for that loop, and OnTouchUp detaches
 * the body, which ends the loop.
 */
using UnityEngine;
using System.Collections;

public class EasyTouchDrag : MonoBehaviour
{
	[SerializeField] private float _spring = 300.0f;
	[SerializeField] private float _damper = 5.0f;
	[SerializeField] private string _forTag = "Untagged";
	[SerializeField] private float _maxForce = 1.0f;
	[SerializeField] private bool _attachToCenterOfMass;
	// Limits how far the dragged point may move up or down from where the drag started
	[SerializeField] private float _fixUpDrag = Mathf.Infinity;
	
	ConfigurableJoint _configurableJoint;
	/// <summary>
	/// Static, so every instance shares it and other code can read the object being dragged;
	/// DragObject keeps running only while it is set.
	/// </summary>
	public static GameObject ConnectedBody;
	Gesture _gesture;
	float _oldDrag = 0;
	float _oldAngularDrag = 0;
	Vector3 _startDragPos;
		
	void OnEnable() {
		EasyTouch.On_TouchStart += OnTouchStart;
		EasyTouch.On_TouchDown += OnTouchDown;
		EasyTouch.On_TouchUp += OnTouchUp;
	}
	
	void OnDisable() {
		EasyTouch.On_TouchStart -= OnTouchStart;
		EasyTouch.On_TouchDown -= OnTouchDown;
		EasyTouch.On_TouchUp -= OnTouchUp;
	}
	
	void OnDestroy()
	{
		EasyTouch.On_TouchStart -= OnTouchStart;
		EasyTouch.On_TouchDown -= OnTouchDown;
		EasyTouch.On_TouchUp -= OnTouchUp;
	}
	
	void OnTouchStart( Gesture gesture)
	{
		_gesture = gesture;
		Camera finalCamera = FindCamera();
		
		Rigidbody rigidbody;
		// A missing pickObject or collider throws here; the catch logs it and abandons the drag.
		try
		{
			Collider collider = gesture.pickObject.GetComponent<Collider>();
			rigidbody = collider.attachedRigidbody;
		}
		catch (System.Exception)
		{
			UnityEngine.Debug.Log("drager error");
			return;
		}
	
	
		if(gesture.touchCount != 1 || !rigidbody || rigidbody.isKinematic ||
			!rigidbody.gameObject || !rigidbody.gameObject.CompareTag(_forTag)) 
		{return;}
		
		// The dragger object is built once and reused for later drags.
		if(!_configurableJoint)
		{
			GameObject go = new GameObject("Rigidbody dragger");
			Rigidbody body = go.AddComponent<Rigidbody>();
			_configurableJoint = go.AddComponent<ConfigurableJoint>();
			body.isKinematic = true;
		}
		JointDrive y = _configurableJoint.yDrive;
		JointDrive x = _configurableJoint.xDrive;
		
		Ray ray = finalCamera.ScreenPointToRay(_gesture.position);
		Vector3 pos = ray.GetPoint(0);
		// Only x and y follow the touch; z is taken from the body, so the drag stays in its plane.
		pos.z = rigidbody.gameObject.transform.position.z;
		_configurableJoint.transform.position = pos;
		
		if(_attachToCenterOfMass)
		{
			// The centre of mass is turned into world space and then into the dragger's local
			// space, because the joint anchor is local.
			Vector3 anchor = rigidbody.transform.TransformDirection(rigidbody.centerOfMass) + rigidbody.transform.position;
			anchor = _configurableJoint.transform.InverseTransformPoint(anchor);
			_configurableJoint.anchor = anchor;
		}
		else
		{
			_configurableJoint.anchor = Vector3.zero;
		}
	
		y.mode = x.mode = JointDriveMode.PositionAndVelocity;
	
		float driveValue = _spring;
		y.positionSpring = x.positionSpring = driveValue;
		
		// The force limit scales with mass, so mass 2 and _maxForce 1 give 2.
		driveValue = rigidbody.mass * _maxForce;
		y.maximumForce = x.maximumForce = driveValue;
		
		driveValue = _damper;
		y.positionDamper = x.positionDamper = driveValue;
		
		_startDragPos = pos;
		// JointDrive is a struct, so the edited copies take effect only once they are assigned
		// back.
		_configurableJoint.yDrive = y;
		_configurableJoint.xDrive = x;
		
		_configurableJoint.connectedBody = rigidbody;
		ConnectedBody = rigidbody.gameObject;

		StartCoroutine("DragObject");
	}
	
	void OnTouchDown(Gesture gesture)
	{
		_gesture = gesture;
	}
	

	void OnTouchUp(Gesture gesture)
	{
		if(_configurableJoint == null) return;
		
		if (_configurableJoint.connectedBody != null && ConnectedBody != null)
        {
            _configurableJoint.connectedBody = null;
            ConnectedBody = null;
        }
	}
	
	IEnumerator DragObject()
	{
		
		Camera mainCamera = FindCamera();
		while (_gesture.touchCount == 1 && ConnectedBody)
		{
			Ray ray = mainCamera.ScreenPointToRay(_gesture.position);
			Vector3 pos = ray.GetPoint(0);
			pos.z = ConnectedBody.transform.position.z;

			// Clamps y around the start point: a start of 2 with _fixUpDrag 0.5 keeps y within 1.5
			// to 2.5, and the default Infinity leaves it free.
			pos.y = Mathf.Min(Mathf.Max(pos.y, _startDragPos.y - _fixUpDrag), _startDragPos.y + _fixUpDrag);
			_configurableJoint.transform.position = pos;
			yield return null;
		}
	}
	
	
	Camera FindCamera()
	{
		return camera ? camera : Camera.main;
	}
}
