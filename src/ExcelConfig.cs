/*
 * Holds the config engine name and a password constant, and builds the config data folder as a
 * jar:file URL into the Android package's assets.
 */
using UnityEngine;
public class ExcelConfig
{
    public const string engineName = "ConfigEngine";
    public const string password = "PLACEHOLDER_PASSWORD";
    public static string GetRelativePath()
    {
        return "jar:file://" + UnityEngine.Application.dataPath + "!/assets";

    }
    public static string configDataOutPutPath = GetRelativePath() + "/Config/";
}
