/*
 * On wake, locks the screen to portrait and opens the fishing main panel.
 */
using DG.Tweening;
using UnityEngine;

public class FishInit : MonoBehaviour
{
    void Awake()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        UIManager.Instance.PushPanel(UIPanelType.FishingMainPanel);


    }
}
