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
        return ServiceAddress("https://quarodor.com/");
    }
    /// <summary>
    /// 服务地址设置（环境变量 SERVICE_ADDRESS）；未设置时用代码自己的地址
    /// </summary>
    public static string ServiceAddress(string own)
    {
        string address = System.Environment.GetEnvironmentVariable("SERVICE_ADDRESS");
        return string.IsNullOrEmpty(address) ? own : address;
    }
}
