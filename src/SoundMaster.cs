/*
 * Plays sound effects and switches background music. Effects are gated by soundOn, copied from
 * globalMaster in Start, while music on the main camera's AudioSource ignores it.
 */
using UnityEngine;

public class SoundMaster : MonoBehaviour {

    GameMaster gm;
    public AudioClip[] sound;
    public AudioClip[] song;

    public bool soundOn = true;

    AudioSource audioSrc;

	void Awake () {
        gm = GameObject.Find("GameMaster").GetComponent<GameMaster>();
        audioSrc = Camera.main.GetComponent<AudioSource>();
	}

	void Start () {
        soundOn = gm.globalMaster.soundOn;
	}
	
	public void PlaySoundEffect(int soundType) {
		if(soundOn) {
			AudioSource.PlayClipAtPoint(sound[soundType], Vector3.forward * -10, 1f);
		}
	}

    public void ChangeMusic(int music) {
        // Assigns and plays a song only when it differs from the current clip, so asking for the
        // current song again does not restart it.
        if (audioSrc.clip != song[music]) {
            audioSrc.clip = song[music];
            audioSrc.Play();
        }
    }

}
