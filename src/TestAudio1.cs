/*
 * Push-to-talk recorder. Pressing the play button starts a looping microphone capture of
 * RECORD_TIME seconds at RECORD_RATE, and leaving it stops capture and trims the clip. The start
 * button plays the result through the assigned AudioSource, and send writes clips longer than one
 * second to record.wav in persistent data.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class TestAudio1 : MonoBehaviour
{
    private static string[] micArray;
    public AudioClip clips;
    public AudioSource audio;
    DateTime beginTime;//开始录制的时间
    GameObject play; //播放
    GameObject send; //发送
    GameObject start; //播放本地录音
    #region audio format

    //音频格式分析
    private const int HEADER_SIZE = 44;     //音频文件头大小
    private const int RECORD_TIME = 10;     //录制声音时长
    private const int RECORD_RATE = 8000;  //录音取样频率
    #endregion
    // Use this for initialization
    void Start()
    {
        play = GameObject.Find("Canvas/play");
        send = GameObject.Find("Canvas/send");
        start = GameObject.Find("Canvas/start");
        EventTriggerListener.Get(play).onDown = StartVoice;
        EventTriggerListener.Get(play).onExit = EndVoice;
        EventTriggerListener.Get(start).onClick = PlayVoice;
        EventTriggerListener.Get(send).onClick = SendVoice;
        // StartVoice and EndVoice return early when this cached list is empty.
        micArray = Microphone.devices;
        if (micArray.Length == 0)
        {
            Debug.LogError("no mic device");
        }
       
        foreach (string device in Microphone.devices)
        {
            Debug.Log("device name = " + device);
        }

    }

    //开始录制
    void StartVoice(GameObject go)
    {
        if (micArray.Length == 0)
        {
            Debug.Log("No Record Device!");
            return;
        }
       
        // Stops any capture still running, so a new press restarts the buffer from its beginning.
        Microphone.End(null);
        beginTime = DateTime.Now;
        clips = Microphone.Start(null, true , RECORD_TIME, RECORD_RATE);
        Debug.Log("StartRecord");
    }
    //结束录制
    public void EndVoice(GameObject go)
    {
        if (micArray.Length == 0)
        {
            Debug.Log("No Record Device!");
            return;
        }
        if (!Microphone.IsRecording(null))
        {
            return;
        }
        // Keeps only what was recorded; past RECORD_TIME the ring buffer is read oldest first
        // (GetData wraps round the clip's end).
        bool wrapped = (DateTime.Now - beginTime).TotalSeconds >= RECORD_TIME;
        // Taken before End, while the recording is still live.
        int position = Microphone.GetPosition(null);
        Microphone.End(null);
        // Example: mono, stopped after 4 seconds at 8000 Hz, gives 32000 samples read from 0.
        // After wrapping, all 80000 buffer samples are read starting at the write position.
        float[] samples = new float[(wrapped ? clips.samples : position) * clips.channels];
        clips.GetData(samples, wrapped ? position : 0);
        // Replaces the looping buffer with a clip holding only the copied samples, so its length
        // matches the recording.
        clips = AudioClip.Create(clips.name, samples.Length / clips.channels, clips.channels, clips.frequency, false);
        clips.SetData(samples, 0);
        Debug.Log("StopRecord");
       
      

    }
    //播放录制内容
    public void PlayVoice(GameObject go)
    {
        // With no recording, the AudioSource replays whatever clip it already had.
        if (clips != null )
        {
            audio.clip = clips;
        }
        audio.Play();

    }

    //发送录制数据
    public void SendVoice(GameObject go)
    {
        // Length is in seconds, so only clips longer than one second are saved.
        if (clips != null && clips.length > 1)
        {
            SaveRecord(clips);
            
        }
        else
        {
            return;
        }
    }
    //保存录音
    private byte[] SaveRecord(AudioClip clip)
    {
        byte[] wav = WavUtility.FromAudioClip(clip);
        File.WriteAllBytes(Application.persistentDataPath + "/record.wav", wav);
        return wav;
    }

   
}
