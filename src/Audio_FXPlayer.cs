/*
 * Plays the sound effects for hitting a pipe, scoring and farting through a static instance that
 * other scripts call, such as the score trigger. The instance is set in Awake, so callers must not
 * use it before that runs. Start turns off looping and play-on-awake on all three sources.
 */
using UnityEngine;

public class Audio_FXPlayer : MonoBehaviour {

    private static Audio_FXPlayer m_instance;

    public AudioSource hitPipeSource;
    public AudioSource fartSource;
    public AudioClip[] fartClips;
    public AudioSource getPointSource;

    // METHODS

    public static Audio_FXPlayer Instance
    {
        get { return m_instance; }
    }

    void Awake ()
    {
        m_instance = this;
    }

	// Use this for initialization
	void Start () {
        hitPipeSource.loop = false;
        hitPipeSource.playOnAwake = false;
        fartSource.loop = false;
        fartSource.playOnAwake = false;
        getPointSource.loop = false;
        getPointSource.playOnAwake = false;
	}
    
    public void PlayHitPipe()
    {
        hitPipeSource.Play();
    }

    public void PlayFart()
    {
        // Random.Range with int arguments excludes the upper bound, so with 4 clips the index is 0
        // to 3.
        fartSource.clip = fartClips[Random.Range(0, fartClips.Length)];
        fartSource.Play();
    }

    public void PlayScorePoint()
    {
        getPointSource.Play();
    }

    public void MuteSoundFX(bool mute)
    {
        if(mute)
        {
            hitPipeSource.mute = true;
            fartSource.mute = true;
            getPointSource.mute = true;
        }
        else
        {
            hitPipeSource.mute = false;
            fartSource.mute = false;
            getPointSource.mute = false;
        }
    }
}
