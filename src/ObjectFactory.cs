/*
 * Creates notes from the noteObject prefab under Menu/NoteHolder, using the instance and root
 * transform that Awake stores.
 */
using UnityEngine;

public class ObjectFactory : MonoBehaviour {

	private static Transform top;

	public static ObjectFactory instance;

	public AudioClip achiUnlocked;

	public GameObject noteObject;

	void Awake() {
		instance = this;
		top = gameObject.transform;
	}

	public static void NewNote(string t) {
		GameObject nObject = Instantiate (instance.noteObject);
		// The text is upper-cased and bracketed, so "full" shows as "[FULL]".
		t = t.ToUpper ();
		t = "[" + t + "]";
		nObject.GetComponent<UnityEngine.UI.Text> ().text = t;
		nObject.transform.SetParent (top.FindChild ("Menu/NoteHolder"), false);
	}

	public static void NewNote(){
		NewNote ("Error - dev is a moron");
	}
}
