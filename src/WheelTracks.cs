/*
 * Spawns two copies of the track prefab for each listed wheel at fixed heights above the floor.
 * Every Update then slides them along x to follow their wheel and turns their particle emission on
 * or off from the car's horizontal speed. Start builds _wheelAndTracks, which Update reads, so the
 * pairs exist only after Start has run. Update reads a ParticleSystem from each track and the
 * rigidbody of this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelTracks : MonoBehaviour {

    [SerializeField] private GameObject _track;
    [SerializeField] private GameObject _floor;
    private GameObject _car;
    private bool _isPlaced = false;
    [SerializeField] private List<GameObject> _wheels = new List<GameObject>();
    [SerializeField] private float _offsetFromFloor = 0.27f;
    [SerializeField] private float _backWheelOffset = 0.04f;
    [SerializeField] private float _tracksInitiationVelocity = 0.000001f;

    /// <summary>
    /// Maps each wheel to its two tracks: index 0 at the floor offset, index 1 raised further by
    /// _backWheelOffset.
    /// </summary>
    private Dictionary<GameObject, List<GameObject>> _wheelAndTracks = new Dictionary<GameObject, List<GameObject>>();

    // Use this for initialization
    void Start() {
        _car = this.gameObject;

        foreach (GameObject wheel in _wheels) {
            GameObject track = Instantiate(_track) as GameObject;
            List<GameObject> list = new List<GameObject>();

            track.tag = "Track";
            // With floor y at 0 and the default offsets, the two tracks sit at heights 0.27 and
            // 0.31; z is set 0.5 further along than the wheel.
            track.transform.position = new Vector3(wheel.transform.position.x,
                                                   _floor.transform.position.y + _offsetFromFloor,
                                                   wheel.transform.position.z + 0.5f);
            list.Add(track);

            track = Instantiate(_track) as GameObject;
            track.tag = "Track";
            track.transform.position = new Vector3(wheel.transform.position.x, 
                                                   _floor.transform.position.y + _offsetFromFloor + _backWheelOffset, 
                                                   wheel.transform.position.z + 0.5f);
            list.Add(track);
            
            // Listing the same wheel twice makes Dictionary.Add throw, which stops Start before
            // the remaining wheels.
            _wheelAndTracks.Add(wheel, list);
        }
    }
    
    // Update is called once per frame
    void Update() {
        foreach (var pair in _wheelAndTracks) {
            List<GameObject> tracks = pair.Value;
            GameObject wheel = pair.Key;
            // Only x follows the wheel; y and z keep their Start values, so the tracks stay on the
            // floor line when the wheel moves up or down.
            tracks[0].transform.position = new Vector3(wheel.transform.position.x,
                                                       tracks[0].transform.position.y,
                                                       tracks[0].transform.position.z);

            tracks[1].transform.position = new Vector3(wheel.transform.position.x,
                                                       tracks[1].transform.position.y,
                                                       tracks[1].transform.position.z);
        }
        

        // Emission stops when horizontal speed falls below the threshold; the tiny default means
        // nearly any motion along x turns it on.
        if (Mathf.Abs(_car.rigidbody.velocity.x) < _tracksInitiationVelocity) {
            foreach (var pair in _wheelAndTracks) {
                List<GameObject> tracks = pair.Value;
                tracks[0].GetComponent<ParticleSystem>().enableEmission = false;
                tracks[1].GetComponent<ParticleSystem>().enableEmission = false;
            }
        } else {
            foreach (var pair in _wheelAndTracks) {
                List<GameObject> tracks = pair.Value;
                tracks[0].GetComponent<ParticleSystem>().enableEmission = true;
                tracks[1].GetComponent<ParticleSystem>().enableEmission = true;
            }
        }
    }
}
