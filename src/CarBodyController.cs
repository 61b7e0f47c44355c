/*
 * Moves the rigidbody's center of mass to a marker object's local position, then each frame checks
 * the roll around z and, if it exceeds _deltaAngle either way, puts back the angles stored on the
 * previous frame.
 */
using UnityEngine;

public class CarBodyController : MonoBehaviour
{
    public GameObject CenterOfMass;

    private Vector3 _prevAngl;
    [SerializeField] private float _deltaAngle=5;


    private void Start ()
    {
        gameObject.rigidbody.centerOfMass = CenterOfMass.transform.localPosition;
        _prevAngl = transform.eulerAngles;
    }

    void Update ()
    {
        CheckAngles();
    }


    private void CheckAngles()
    {
        // eulerAngles.z is reported in 0..360, so up to 180 is a tilt one way and above 180 the
        // other; with _deltaAngle 5, both z=7 and z=350 are reverted.
        if (transform.eulerAngles.z <= 180)
        {
            if (transform.eulerAngles.z > _deltaAngle)
            {
                transform.eulerAngles = _prevAngl;
            }
        }
        else
        {
            if (transform.eulerAngles.z < 360-_deltaAngle)
            {
                transform.eulerAngles = _prevAngl;
            }
        }
        // Stored after any revert, so the next frame restores the last accepted pose.
        _prevAngl = transform.eulerAngles;
    }
}
