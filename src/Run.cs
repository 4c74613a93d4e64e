/*
 * Spawns the aquarium's fish when the scene starts, one per name read from the FishDIC album, and
 * keeps them in the static allFist list that other scripts search and shrink. Each name goes
 * through CreateFish, which loads the album prefab, names and tags the copy, and makes sure it
 * swims. CreateFish also paints the fish with its saved picture if there is one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 水族箱：开始时读取图鉴里的鱼（FishDIC，FishAblum/fish.txt），每条鱼从它的预制体生成一条，
/// 名字就是图鉴里的名字，放进 allFist。鲨鱼和饲料从 allFist 里找鱼，鲨鱼吃掉的鱼从 allFist 里移除。
/// </summary>
public class Run : MonoBehaviour
{
    /// <summary>
    /// 水族箱里活着的鱼
    /// </summary>
    public static List<Transform> allFist = new List<Transform>();

    void Start()
    {
        // allFist is static and outlives the scene, so it is emptied before being refilled.
        allFist.Clear();
        //读取图鉴，文件坏了时只用内存里的图鉴
        try
        {
            FishDIC.Instances.Fill();
        }
        catch (Exception e)
        {
            Debug.LogError("图鉴 fish.txt 读取失败：" + e.Message);
        }
        // Fish are spawned in the dictionary's enumeration order; names without a prefab are left
        // out of allFist.
        foreach (string fishName in FishDIC.Instances.fishdic.Keys)
        {
            Transform fish = CreateFish(fishName);
            if (fish != null)
            {
                allFist.Add(fish);
            }
        }
    }

    /// <summary>
    /// 用图鉴的鱼模型（AlbumPrefabs/名字，和图鉴界面同一个预制体）生成一条游动的鱼，
    /// 涂上画好的图片（FishAblum/名字.jpg）。没有预制体时记录错误，返回 null。
    /// </summary>
    Transform CreateFish(string fishName)
    {
        // Only the resource path uses the trimmed name; the object name and picture path keep the
        // name as stored.
        GameObject prefab = Resources.Load<GameObject>("AlbumPrefabs/" + fishName.Trim());
        if (prefab == null)
        {
            Debug.LogError("找不到鱼的预制体：AlbumPrefabs/" + fishName);
            return null;
        }
        GameObject obj = Instantiate(prefab);
        //名字和图鉴一致，鲨鱼吃鱼、鱼吃饲料都按名字查 FishDIC
        obj.name = fishName;
        // Unity throws when a tag not defined in the project's tag list is assigned, so "fish"
        // must exist there.
        obj.tag = "fish";
        //鱼在水族箱里游动
        if (obj.GetComponent<FloclContrl>() == null)
        {
            obj.AddComponent<FloclContrl>();
        }
        string picPath = Application.persistentDataPath + "/FishAblum/" + fishName + ".jpg";
        SkinnedMeshRenderer skin = obj.GetComponentInChildren<SkinnedMeshRenderer>();
        if (File.Exists(picPath) && skin != null)
        {
            // LoadImage replaces the texture size with the image's own, so 512 by 299 is only a
            // starting size.
            Texture2D picture = new Texture2D(512, 299);
            picture.LoadImage(File.ReadAllBytes(picPath));
            // Reading material gives this renderer its own material copy, so each fish gets its
            // own texture and the prefab's shared material is left unchanged.
            skin.material.mainTexture = picture;
        }
        return obj.transform;
    }

    private void OnDestroy()
    {
        //离开水族箱后不再保留已经销毁的鱼
        allFist.Clear();
    }
}
