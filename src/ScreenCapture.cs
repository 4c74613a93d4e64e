/*
 * Captures a 500×500 area near the screen center when the GetScreenTexture event fires. It saves
 * the area as headportrait.jpg in persistent data and broadcasts the texture as GetPhoto. The
 * listener is added in Start and removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ScreenCapture : MonoBehaviour
{
    public void Start()
    {
        EventCenter.AddListener(JoinEventType.GetScreenTexture, GetScreenTexture);
    }

    

    public void GetScreenTexture()
    {
        StartCoroutine(GetScreenTextureIEnumerator());
    }

    IEnumerator GetScreenTextureIEnumerator()
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(500, 500,TextureFormat.RGB24, true);
        // The area is centered horizontally and spans height/2−223 to height/2+277, so it sits 27
        // pixels above center. On 1080×1920 the rect is (290,737,500,500).
        tex.ReadPixels(new Rect(Screen.width / 2 - 250,Screen.height / 2 - 223,500, 500), 0, 0,false);
        tex.Apply();
        tex.Apply();
        var headportrait = tex.EncodeToJPG();
        File.WriteAllBytes(Application.persistentDataPath + "/headportrait" + ".jpg", headportrait);
        EventCenter.Broadcast<Texture2D>(JoinEventType.GetPhoto, tex);
    }
    public void OnDestroy()
    {
        EventCenter.RemoveListener(JoinEventType.GetScreenTexture, GetScreenTexture);
    }
}
