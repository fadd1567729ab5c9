/*
 * Each frame snaps this object's second child to shipTransform's position and rotation, so the
 * cockpit follows the ship.
 */
using UnityEngine;

public class SimpleCockpitController : MonoBehaviour {
    public Transform shipTransform;
    private Transform cockpitTransform;
    
    void Start() {
        cockpitTransform = transform.GetChild(1);
    }
    
    void Update() {
        cockpitTransform.position = shipTransform.position;
        cockpitTransform.rotation = shipTransform.rotation;
    }
}
