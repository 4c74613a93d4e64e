/*
 * On wake, creates a JoinFish for every name in the fish list held by GameFacade.
 */
using UnityEngine;

/// <summary>
/// 实例化绘制好的鱼儿
/// </summary>
public class InstantiateDrawingFish : MonoBehaviour
{
    void Awake()
    {
        if (GameFacade.Instances.fishDicToJson.fishDic.Count > 0) {
            foreach (var item in GameFacade.Instances.fishDicToJson.fishDic) {
                new JoinFish(item.ToString());
            }
        }
    }
}
