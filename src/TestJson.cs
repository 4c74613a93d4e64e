/*
 * Reads fishs.txt from StreamingAssets through WWW, parses it with LitJson as a JSON object
 * mapping string keys to integers, and prints every value.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

public class TestJson : MonoBehaviour
{
    System.Collections.IEnumerator Start()
    {
        WWW www = new WWW(Application.streamingAssetsPath + "/fishs.txt");
        yield return www;
        string content = www.text;
        Dictionary<string, int> dic = JsonMapper.ToObject<Dictionary<string, int>>(content);
        foreach (var item in dic.Values)
        {
            print(item);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
