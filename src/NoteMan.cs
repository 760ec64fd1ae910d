/*
 * Shows a note that fades in, holds, fades out and then destroys itself; on Start it destroys
 * every earlier sibling so only the last child in the holder stays visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoteMan : MonoBehaviour {

	float time;
	Text noteText;
	float timeTrans = 0.3f;
	float timeHold = 1;
	
	void Start() {
		// Time is counted in units of timeTrans, so the one-second hold becomes 1 / 0.3 ≈ 3.33
		// units.
		timeHold = timeHold / timeTrans;
		noteText = GetComponent<Text> ();
		noteText.color = new Color (1, 1, 1, 0);

		DestroySiblings ();
	}

	/// <summary>
	/// Destroys the siblings leaving only one 
	/// </summary>
	public void DestroySiblings(){
		int count = transform.parent.childCount;
		for (int i = 0; i < count-1; i++) {
			Destroy (transform.parent.GetChild (i).gameObject);
		}
	}

	void Update() {
		time += Time.deltaTime / timeTrans;

		float op;
		if (time <= 1) {
			op = time;
		} else {
			if (time < timeHold - 1)
				return;

			// Alpha falls to zero at time timeHold + 1; the note is removed one unit later.
			op = timeHold + 1 - time;

			if(time>timeHold+2){
				DestroySelf ();
				return;
			}
		}
		noteText.color = new Color (1, 1, 1, op);
	}

	public void DestroySelf(){
		Destroy (gameObject);
	}
}
