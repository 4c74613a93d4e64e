/*
 * Opens the AR star panel through the shared UI manager on start.
 */
using UnityEngine;

public class ARInit : MonoBehaviour
{
    private void Start()
    {
        UIManager.Instance.PushPanel(UIPanelType.ARStarPanel);
    }
}
