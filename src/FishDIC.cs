/*
 * Holds the album's fish records by name in one lazily created shared instance. Fill reloads them
 * from fish.txt in the FishAblum folder, where ColorFruit_applepig writes them as JSON.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FishDIC {

    public Dictionary<string, Fish> fishdic = new Dictionary<string, Fish>();
    private static FishDIC instances;
    public static FishDIC Instances
    {
        get
        {
            if (instances == null)
            {
                instances = new FishDIC();
            }
            return instances;
        }
    }
    public Dictionary<string, Fish> Fill()
    {
        FileHelper fileHelper = new FileHelper();
        ArrayList fileTexts = fileHelper.LoadFile(GetRelativePath(), "fish.txt");
       if (fileTexts!=null&& fileTexts.Count>0)
        {

            // Each parsed text replaces the whole dictionary, so with several texts the last one
            // wins; with no file content the current entries stay.
            foreach (string text in fileTexts)
            {
                fishdic = JsonMapper.ToObject<Dictionary<string, Fish>>(text);

            }
        }
        return fishdic;
    }
    public string GetRelativePath()
    {
        return Application.persistentDataPath + "/FishAblum/";
    }
  
}
