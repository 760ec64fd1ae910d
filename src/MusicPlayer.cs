using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MusicPlayer : MonoBehaviour {

	/// <summary>
	/// An empty list of music clips. Put music in here to add it to the music player.
	/// </summary>
	public List<AudioClip> tracks;

	/// <summary>
	/// Opst displays on the menu and in game. Put a grouped text objest in here to run it an display info.
	/// </summary>
	public List<GameObject> displays;

	/// <summary>
	/// Current track index.
	/// </summary>
	int currentTrack;

	/// <summary>
	/// The main audio source for music.
	/// </summary>
	[HideInInspector]public AudioSource audS;

	[HideInInspector]public SaveMan saveMan;

	/// <summary>
	/// Sets the music as quiet or loud.
	/// </summary>
	/// <value><c>true</c> if quiet; otherwise, <c>false</c>.</value>
	public bool Quiet{
		set{
			if (value) {
				// Quiet lowers the source to half the saved volume without changing the saved
				// value, so setting Quiet false restores the saved level.
				audS.volume = Volume * 0.5f;
			} else {
				audS.volume = Volume;
			}
		}
	}

	/// <summary>
	/// Gets the volume. Sets the volume based on save file and refreshes sliders on the displays.
	/// </summary>
	/// <value>The volume.</value>
	public float Volume{
		get{
			return saveMan.gameSettings.musicVolume;
		}
		set{
			// The value goes into the save settings first, and the source and every display's
			// slider and text are then read back from there, so all of them show the same number.
			saveMan.gameSettings.musicVolume = value;
			audS.volume = saveMan.gameSettings.musicVolume;
			foreach (GameObject d in displays){
				d.transform.FindChild("Slider").GetComponent<Slider>().value = saveMan.gameSettings.musicVolume;
				// Format "0.00" shows two decimals, for example 0.5 becomes "0.50".
				d.transform.FindChild("Value").GetComponent<Text>().text = saveMan.gameSettings.musicVolume.ToString("0.00");
			}
		}
	}

	/// <summary>
	/// Initial call. creates a new audio source and drags in pre-written info.
	/// </summary>
	void Awake () {		
		// Each MusicPlayer adds its own AudioSource here, so a second copy of the component would
		// also add a second music source.
		audS = gameObject.AddComponent<AudioSource>();
		saveMan = FindObjectOfType<SaveMan> ();

		audS.loop = true;
		// Setting the track starts playback, so Stop follows it; the first track is loaded but
		// stays silent until StopStartTrack runs.
		CurrentTrack = 0;
		audS.Stop ();
	}

	/// <summary>
	/// Gets or sets the current track, handles the index and playing, refreshes the displays.
	/// </summary>
	/// <value>The index of the current track.</value>
	public int CurrentTrack {
		get {
			return currentTrack;
		}
		set {
			// -1 wraps to the last track, so stepping back from track 0 lands on the end of the
			// list. A lower value leaves a negative remainder and would fail at the index.
			if (value == -1) {
				currentTrack = tracks.Count - 1;
			} else {
				// The modulo wraps forward, for example with 3 tracks the value 3 becomes 0. An
				// empty tracks list makes this divide by zero.
				currentTrack = value % tracks.Count;
			}

			foreach (GameObject d in displays)
				d.transform.FindChild ("Track").GetComponent<Text> ().text = tracks [currentTrack].name;

			audS.clip = tracks [currentTrack];
			audS.Play ();
		}
	}

	/// <summary>
	/// Changes the track.
	/// </summary>
	public void ChangeTrack ( bool nextTrack ){
		if (nextTrack) {
			CurrentTrack++;
		} else {
			CurrentTrack--;
		}
	}

	/// <summary>
	/// Toggles the audio source.
	/// </summary>
	public void StopStartTrack(){
		if (audS.isPlaying) {
			audS.Stop ();
		} else {
			audS.Play ();
		}
	}
}
