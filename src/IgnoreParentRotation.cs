using UnityEngine;

public class IgnoreParentRotation : MonoBehaviour {
	
	GameObject	Parent;
	Vector3		RelPos;
	
	// Use this for initialization
	void Start () {
        if (!gameObject || !gameObject.transform || !gameObject.transform.parent)
            return;

            Parent=gameObject.transform.parent.gameObject;
		if (Parent)
			RelPos=Parent.transform.position-gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// Reapplies the world offset taken at Start, so parent movement carries over but parent
		// rotation never does.
		if (Parent)
			gameObject.transform.position=Parent.transform.position-RelPos;
	}
	
	
}
