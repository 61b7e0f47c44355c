/*
 * Pushes the rigidbody sideways along x from the device's tilt, using _maxForce times the y
 * acceleration with the sign set by landscape orientation, and adds no force once x speed reaches
 * _maxSpeed.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class AccelerometerDrive : MonoBehaviour {
    [SerializeField] private float _maxForce;
    [SerializeField] private float _maxSpeed;

	// Update is called once per frame
	void Update () {
        if (Mathf.Abs(rigidbody.velocity.x) < _maxSpeed)
        {
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
            {
                rigidbody.AddForce(new Vector3(_maxForce * -Input.acceleration.y, 0, 0));
            }

        // This orientation check also sits inside the speed check, so neither orientation adds
        // force at or above _maxSpeed.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            rigidbody.AddForce(new Vector3(_maxForce *  Input.acceleration.y, 0, 0));
        }
        }
    }
}
