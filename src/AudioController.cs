/*
 * Plays the game's one-shot sound effects through a single persistent AudioSource. Awake keeps the
 * first instance in the static Instance field and destroys later copies, so other components reach
 * the sounds through AudioController.Instance. Start then finds the AudioSource on this object or
 * a parent, and each Play method fires one clip at a fixed volume.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

    public static AudioController Instance = null;

    public AudioClip RewardStarsSound;
    public AudioClip StarSound;
    public AudioClip Click;
    public AudioClip AlarmSound;
    public AudioClip UpSpeedSound;
    public AudioClip WinComboSound;
    private AudioSource _audio;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start () {
        _audio = GetComponentInParent<AudioSource>();
	}
	
    public void PlayClickSound()
    {
        _audio.PlayOneShot(Click, 0.5f);
    }

    public void PlayRewardSound()
    {
        _audio.PlayOneShot(RewardStarsSound, 0.8f);
    }

    public void PlayStarSound()
    {
        _audio.PlayOneShot(StarSound);
    }

    public void PlayAlarmSound()
    {
        _audio.PlayOneShot(AlarmSound,0.5f);
    }

    public void PlayUpSpeedSound()
    {
        _audio.PlayOneShot(UpSpeedSound);
    }

    public void PlayWinComboSound()
    {
        _audio.PlayOneShot(WinComboSound, 0.5f);
    }
}
