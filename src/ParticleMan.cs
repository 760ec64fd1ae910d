/*
 * Plays and stops the first ParticleSystem found on this object or its children.
 */
using UnityEngine;

public class ParticleMan : MonoBehaviour {

	// Use this for initialization
	void Start () {
		part = gameObject.GetComponentInChildren<ParticleSystem> ();
	}

	ParticleSystem part;
	void Update () {
	}

	public void ParticlePlay(){
		part.Play ();
	}

	public void ParticleStop(){
		part.Stop ();
	}
}
