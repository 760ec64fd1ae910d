using UnityEngine;
using System.Collections.Generic;

public class PlaySound : MonoBehaviour {

	/// <summary>
	/// Gets a value indicating whether this instance is playing.
	/// </summary>
	/// <value><c>true</c> if this instance is playing; otherwise, <c>false</c>.</value>
	public bool IsPlaying{
		get{
			AudioSource[] allSounds = gameObject.GetComponentsInChildren<AudioSource> ();

			foreach (AudioSource s in allSounds){
				if(s.isPlaying)
					return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Creates a new instance of sound, new audioSources allow for multiple track playing on a single object.
	/// </summary>
	/// <param name="audC">Audio clip.</param>
	public void NewSound( AudioClip audC ) {
		// Finished sources are removed before a new one is added, so the component list does not
		// keep growing while sounds can still overlap.
		ClearSounds ();

		AudioSource audS = gameObject.AddComponent<AudioSource> ();
		audS.clip = audC;
		audS.Play ();
	}

	/// <summary>
	/// Plays a new sound randomly choosing from a List of AudioClips.
	/// </summary>
	/// <param name="audC">AudioClip list.</param>
	public void NewRandom( List<AudioClip> audC ) {
		ClearSounds ();

		AudioSource audS = gameObject.AddComponent<AudioSource> ();
		// Random.Range with int arguments excludes the maximum, so any index is valid. An empty
		// list fails.
		audS.clip = audC [Random.Range(0, audC.Count)];
		audS.Play ();
	}

	/// <summary>
	/// Plays a new sound randomly choosing from an Array of AudioClips.
	/// </summary>
	/// <param name="audC">AudioClip Array.</param>
	public void NewRandom( AudioClip[] audC ) {
		ClearSounds ();

		AudioSource audS = gameObject.AddComponent<AudioSource> ();
		audS.clip = audC [Random.Range(0, audC.Length)];
		audS.Play ();
	}

	void ClearSounds(){
		AudioSource[] auds = gameObject.GetComponents<AudioSource> ();
		foreach (AudioSource a in auds) {
			if (!a.isPlaying)
				Destroy (a);
		}
	}

	public void ClearAllSounds(){
		AudioSource[] auds = gameObject.GetComponents<AudioSource> ();
		foreach (AudioSource a in auds) {
			// This also removes any other AudioSource on the object, such as the one PlMan uses
			// for thruster audio.
			Destroy (a);
		}
	}
}
