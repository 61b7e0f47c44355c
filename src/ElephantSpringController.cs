/*
 * Whenever any collider enters this trigger, the trunk is shifted toward the hook. The shift
 * ignores z.
 */
using UnityEngine;

public class ElephantSpringController : MonoBehaviour
{
    [SerializeField]
    private GameObject _trunk;
    [SerializeField]
    private GameObject _hook;


    private void OnTriggerEnter(Collider collider)
    {
                // Example: hook at y=2 and trunk at y=1 gives a y shift of 0.8.
                _trunk.transform.Translate(new Vector3(_hook.transform.position.x-_trunk.transform.position.x, (_hook.transform.position.y-_trunk.transform.position.y)-0.2f, 0));
    }

    private void Update()
    {
        
    }
}
