using UnityEngine;

/// <summary>
/// Applies the saved music setting once, when the scene starts.
/// </summary>
public class setAudio : MonoBehaviour {
	private handleXML hXML;	
	private AudioSource ambienceAudio;
	private AudioSource collectableAudio;
	private AudioSource buttonAudio;
	private AudioSource purchaseAudio;
	private float ambienceVol;

	private void Start(){
		hXML = GameObject.FindGameObjectWithTag ("GameController").GetComponent<handleXML> ();

		ambienceVol = 1.0f;
		ambienceAudio = GameObject.Find ("ambientAudio_PFB").GetComponent<AudioSource> ();
		collectableAudio = GameObject.Find ("collectable").GetComponent<AudioSource> ();
		buttonAudio = GameObject.Find ("button").GetComponent<AudioSource> ();
		purchaseAudio = GameObject.Find ("purchaseAudio").GetComponent<AudioSource> ();

		// Any stored value other than "1" mutes all four sources, including the effect sounds as
		// well as the ambience.
		if (hXML.fetchData ("music").Equals ("1")) {
			ambienceAudio.volume = ambienceVol;
		} else {
			//mute all music
			ambienceAudio.volume = 0.0f;
			collectableAudio.volume = 0.0f;
			buttonAudio.volume = 0.0f;
			purchaseAudio.volume = 0.0f;
		}
	}
}
