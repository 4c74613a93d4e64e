using UnityEngine;

/// <summary>
/// 常用方法类
/// </summary>
public class CommonConfig
{
    /// <summary>
    /// 远程资源请求地址
    /// </summary>
    /// <returns></returns>
    public static string RemoteLoadURL()
    {
        // The trailing slash lets bundle file names be appended directly.
        return "https://quarodor.com/AssetBundles/ARFamilyClass/Android/";
    }
    /// <summary>
    /// 获取服务器地址
    /// </summary>
    /// <returns></returns>
    public static string GetServiceIP()
    {
        // The trailing slash lets API paths be appended directly.
        return "https://quarodor.com/";
    }
}
