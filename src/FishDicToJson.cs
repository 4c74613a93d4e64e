/*
 * Loads the saved list of fish names from fish.txt in the persistent FishPic folder into fishDic,
 * using LitJson.
 */
using System.Collections;
using LitJson;
using UnityEngine;


public class FishDicToJson
{
    public ArrayList fishDic = new ArrayList();  //鱼缸内鱼的名字

    public void Fill()
    {
        FileHelper file = new FileHelper();
        ArrayList files = file.LoadFile(GetRelativePath(), "fish.txt");
        if (files != null && files.Count > 0) {
            foreach (string p in files) {
                // Each entry read replaces the whole list, so the last entry is the one kept.
                fishDic = JsonMapper.ToObject<ArrayList>(p);
            }
        }
    }

    public string GetRelativePath()
    {
        return Application.persistentDataPath + "/FishPic/";
    }
}
