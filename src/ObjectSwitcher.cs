using UnityEngine;

public class ObjectSwitcher : MonoBehaviour {

	public GameObject objParent;

	// Use this for initialization
	void Start () {
		// The first child is shown and all the others are hidden at start.
		SwitchObj (objParent.transform.GetChild (0).gameObject);
	}

	public void HideChilderen(){
		int count = objParent.transform.childCount;

		for (int i = 0; i < count; i++) {
			objParent.transform.GetChild (i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// switches the on and off states of child objects
	/// </summary>
	/// <param name="obj">Object.</param>
	public void SwitchObj(GameObject obj){
		// Every child is hidden before the chosen one is turned on, so exactly one stays active,
		// provided obj is a child of objParent.
		HideChilderen ();
		obj.SetActive (true);
	}
}
