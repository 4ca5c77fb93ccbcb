/*
 * Plays the intro track once, then starts the main track when the intro stops. Update polls the
 * intro every frame, and the flag keeps the switch from happening more than once.
 */
using UnityEngine;

public class Audio_MusicPlayer : MonoBehaviour {

    public AudioSource introTrack;
    public AudioSource mainTrack;

    private bool m_introPlayed;

    // METHODS
	
    void Awake()
    {

    }

	// Use this for initialization
	void Start () {
        m_introPlayed = false;
        introTrack.loop = false;
        introTrack.Play();
        mainTrack.Stop();
	}
	
	// Update is called once per frame
	void Update () {
        // Muting does not stop playback, so a muted intro still ends on time and hands over to the
        // main track.
        if(m_introPlayed == false && introTrack.isPlaying == false)
        {
            mainTrack.Play();
            m_introPlayed = true;
        }
	}

    public void MuteMusic(bool mute)
    {
        if(mute)
        {
            introTrack.mute = true;
            mainTrack.mute = true;
        }
        else
        {
            if(m_introPlayed)
            {
                mainTrack.mute = false;
            }
            else
            {
                introTrack.mute = false;
                mainTrack.mute = false;
            }
        }
    }
}
