using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

/// <summary>
/// Reads fishs.txt from StreamingAssets as a JSON object of string keys to integers and logs every
/// value.
/// </summary>
public class TestJson : MonoBehaviour
{
    void Start()
    {
        // File.ReadAllText throws if the file is absent.
        string content = File.ReadAllText(Application.streamingAssetsPath + "/fishs.txt");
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
