using UnityEngine;

public class SortPush : MonoBehaviour {

	public bool affectAll;
	public int renderOrderSortPush;
	// Use this for initialization
	void Start () {
		// sharedMaterial changes every renderer using that material; material changes only this
		// renderer.
		if(!affectAll)
			renderer.material.renderQueue = renderOrderSortPush;
		else
			renderer.sharedMaterial.renderQueue = renderOrderSortPush;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
