/*
 * When the goal collider enters this trigger, the trunk is destroyed, the cube is stopped and made
 * very heavy, and a flag is set. After that, each EasyTouch touch-up starts a short coroutine. If
 * the flag is set, the coroutine strips the cube's joint, collider and rigidbody when its z
 * rotation is near a right angle. The handler is added in OnEnable and removed in OnDisable and
 * OnDestroy, so a disabled component gets no touch events.
 */
using System.Collections;
using UnityEngine;

public class ElephantFreezer : MonoBehaviour
{
    [SerializeField]
    private GameObject _cube;
    [SerializeField]
    private Collider _bucketWall;
    [SerializeField]
    private Collider _bucketFloor;
    [SerializeField]
    private Collider _goalObject;
    [SerializeField]
    private GameObject _trunk;
    /// <summary>
    /// Set only in OnTriggerEnter and never cleared, so once the goal is reached every later
    /// touch-up runs the angle check.
    /// </summary>
    private bool _freeze;

    private void OnEnable()
    {
        EasyTouch.On_TouchUp += FreezeCube;
    }

    private void OnDisable()
    {
        EasyTouch.On_TouchUp -= FreezeCube;
    }

    private void OnDestroy(){
        EasyTouch.On_TouchUp -= FreezeCube;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if(collider == _goalObject)
        {
            Destroy(_trunk);
            _freeze = true;
            _cube.GetComponent<Rigidbody>().velocity = Vector3.zero;
            // A huge added mass means later collisions barely move the cube.
            _cube.GetComponent<Rigidbody>().mass += 9999999;
        }
    }

    private IEnumerator Wait(){
        // Defers the check by at least one frame after the touch-up.
        yield return new WaitForSeconds(0.0001f);
        if (_freeze){
            // The cube is only stripped of joint, collider and rigidbody when z sits within a
            // narrow band of 0, 90, 180 or 270 degrees; just under 360 counts as 0.
            if ((_cube.transform.rotation.eulerAngles.z > 89.005f && _cube.transform.rotation.eulerAngles.z < 90.095f) ||
                (_cube.transform.rotation.eulerAngles.z < 0.05) || (_cube.transform.rotation.eulerAngles.z > 359.005f) ||
                (_cube.transform.rotation.eulerAngles.z > 179.005f && _cube.transform.rotation.eulerAngles.z < 180.095f) ||
                (_cube.transform.rotation.eulerAngles.z > 269.005f && _cube.transform.rotation.eulerAngles.z < 270.095f))
            {
                Destroy(_cube.GetComponent<FixedJoint>());
                Destroy(_cube.GetComponent<Collider>());
                Destroy(_cube.GetComponent<Rigidbody>());
            }
        }
    }

    private void FreezeCube(Gesture gesture){
        // Each touch-up starts a new coroutine by name, so rapid touches can run several checks.
        StartCoroutine("Wait");
    }
}
