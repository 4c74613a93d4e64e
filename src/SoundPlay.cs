/*
 * Plays click, one-shot and background audio in response to EventCenter broadcasts. The on/off
 * choices for background and click sound are stored in PlayerPrefs as the strings True or False.
 * Start finds the child AudioSources and registers the listeners before InitSound applies the
 * saved settings.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour
{
    private AudioSource audioClick;//点击音效
    private AudioSource otherVoice;//其他音效
    private AudioSource bgSound;//背景音效
    void Start()
    {
        // The object survives scene loads, so its listeners and background audio carry across
        // scenes.
        DontDestroyOnLoad(this.gameObject);
        bgSound = transform.Find("bgSound").GetComponent<AudioSource>();
        audioClick = transform.Find("clickSound").GetComponent<AudioSource>();
        EventCenter.AddListener(JoinEventType.PlayClick, PlayClick);

        otherVoice = transform.Find("otherVoice").GetComponent<AudioSource>();
        EventCenter.AddListener<string>(JoinEventType.PlayOtherVoice, PlayOther);

        EventCenter.AddListener<bool>(JoinEventType.CloseBGsound, CloseBGsound);
        EventCenter.AddListener<bool>(JoinEventType.CloseClicksound, CloseClicksound);  

        EventCenter.AddListener(JoinEventType.StopOther, StopOther);

        InitSound();
      
    }

    private void InitSound()
    {
        // Only a stored False disables the source; a missing key returns an empty string and
        // leaves it enabled.
        if (PlayerPrefs.GetString("bgsound") == "False") {
            bgSound.enabled = false;
        }
        if (PlayerPrefs.GetString("clicksound") == "False") {
            audioClick.enabled = false;
        }
    }

    private void PlayClick()
    {
        audioClick.Play();
    }

    private void PlayOther(string names)
    {
        // Loads the clip named by the event from Resources/Sound, for example fishDown or
        // fishclick.
        otherVoice.clip = Resources.Load<AudioClip>("Sound/" + names);
        otherVoice.Play();
    }

    private void StopOther()
    {
        otherVoice.Stop();
    }


    private void CloseBGsound(bool isClose)
    {
        // A true argument enables the background source and false disables it; bool.ToString
        // stores True or False, which InitSound reads.
        PlayerPrefs.SetString("bgsound", isClose.ToString());
        if (isClose) {
            bgSound.enabled = true;
        }
        else {
            bgSound.enabled = false;
        }
    }

    private void CloseClicksound(bool isClose)
    {
        PlayerPrefs.SetString("clicksound", isClose.ToString());
        // Works the same way as CloseBGsound: true enables the click source and is saved under
        // clicksound.
        if (isClose) {
            audioClick.enabled = true;
        }
        else {
            audioClick.enabled = false;
        }
    }
    void OnDestroy()
    {
        EventCenter.RemoveListener(JoinEventType.PlayClick, PlayClick);
        EventCenter.RemoveListener(JoinEventType.StopOther, StopOther);
        EventCenter.RemoveListener<string>(JoinEventType.PlayOtherVoice, PlayOther);
        EventCenter.RemoveListener<bool>(JoinEventType.CloseBGsound, CloseBGsound);
        EventCenter.RemoveListener<bool>(JoinEventType.CloseClicksound, CloseClicksound);
    }
}
