/*
 * Opens and closes UI panels as a stack: PushPanel pauses the current top panel and enters the new
 * one, and PopPanel exits the top panel and resumes the one below. GetPanel looks up the prefab
 * path that the private constructor loaded once from UIPanelType.json. On first use it
 * instantiates the panel under the scene's Canvas and caches it by type. Destroyed panels left by
 * a scene change are dropped from the top of the stack before each push and pop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 面板管理器：用栈管理 BasePanel，面板从 Resources 里的预制体创建一次后复用。
/// 面板路径来自 Resources/UIPanelType.json。
/// </summary>
public class UIManager
{
    /// <summary>
    /// Created on first access; construction reads the path table, so the JSON is parsed once per
    /// process.
    /// </summary>
    private static UIManager _instance;

    public static UIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UIManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// UIPanelType.json 的外层：{"infoList":[...]}
    /// </summary>
    [Serializable]
    public class UIPanelTypeJson
    {
        /// <summary>
        /// JsonUtility fills fields by name, so this field must be called infoList, as in the JSON.
        /// </summary>
        public List<UIPanelInfo> infoList;
    }

    private Dictionary<UIPanelType, string> panelPathDict;//面板类型 → 预制体路径
    private Dictionary<UIPanelType, BasePanel> panelDict = new Dictionary<UIPanelType, BasePanel>();//已经创建的面板
    private Stack<BasePanel> panelStack = new Stack<BasePanel>();//显示中的面板

    private UIManager()
    {
        ParseUIPanelTypeJson();
    }

    /// <summary>
    /// 入栈：暂停栈顶的面板，显示新面板。
    /// 新面板已经在栈顶时不做任何事。
    /// </summary>
    public void PushPanel(UIPanelType panelType)
    {
        DropDestroyedPanels();
        BasePanel panel = GetPanel(panelType);
        if (panel == null)
        {
            return;
        }
        if (panelStack.Count > 0)
        {
            BasePanel topPanel = panelStack.Peek();
            // Pushing the panel that is already on top calls neither OnPause nor OnEnter.
            if (topPanel == panel)
            {
                Debug.Log("面板已经在栈顶：" + panelType);
                return;
            }
            // The old top panel is paused before the new panel enters.
            topPanel.OnPause();
        }
        panel.OnEnter();
        panelStack.Push(panel);
    }

    /// <summary>
    /// 出栈：关闭栈顶的面板，恢复下面的面板。栈空时不做任何事。
    /// </summary>
    public void PopPanel()
    {
        DropDestroyedPanels();
        if (panelStack.Count <= 0)
        {
            return;
        }
        BasePanel topPanel = panelStack.Pop();
        topPanel.OnExit();

        // Checked again because the panel now on top may also have been destroyed, and OnResume
        // must not be called on it.
        DropDestroyedPanels();
        if (panelStack.Count > 0)
        {
            panelStack.Peek().OnResume();
        }
    }

    /// <summary>
    /// 清除面板字典和栈（切换场景之前调用，旧场景的面板会随场景销毁）
    /// </summary>
    public void ClearPlaneDic()
    {
        // Neither OnExit nor Destroy is called; the panels are only forgotten.
        panelDict.Clear();
        panelStack.Clear();
    }

    /// <summary>
    /// 取得面板：第一次从预制体实例化到 Canvas 下，之后从字典里取。
    /// 找不到路径或预制体时记录错误并返回 null。
    /// </summary>
    private BasePanel GetPanel(UIPanelType panelType)
    {
        BasePanel panel = panelDict.TryGet(panelType);
        // 场景切换后没有清除字典时，旧面板已经被销毁，重新创建
        if (panel != null)
        {
            return panel;
        }

        string path = panelPathDict.TryGet(panelType);
        if (string.IsNullOrEmpty(path))
        {
            Debug.LogError("UIPanelType.json 中没有面板 " + panelType + " 的路径");
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogError("找不到面板预制体：" + path);
            return null;
        }
        GameObject instPanel = GameObject.Instantiate(prefab);
        // GameObject.Find sees only active objects; without an active object named Canvas, this
        // throws a NullReferenceException.
        Transform canvas = GameObject.Find("Canvas").transform;
        // Passing false keeps the prefab's local RectTransform values instead of preserving its
        // world position.
        instPanel.transform.SetParent(canvas, false);
        panel = instPanel.GetComponent<BasePanel>();
        if (panel == null)
        {
            Debug.LogError("面板预制体 " + path + " 上没有 BasePanel 脚本");
            return null;
        }
        // Cached only after the BasePanel check passes, so later calls reuse this instance.
        panelDict[panelType] = panel;
        return panel;
    }

    /// <summary>
    /// 去掉栈顶已经被销毁的面板（换场景前没有调用 ClearPlaneDic 时）
    /// </summary>
    private void DropDestroyedPanels()
    {
        while (panelStack.Count > 0 && panelStack.Peek() == null)
        {
            panelStack.Pop();
        }
    }

    /// <summary>
    /// 读取 Resources/UIPanelType.json，得到每个面板的预制体路径
    /// </summary>
    private void ParseUIPanelTypeJson()
    {
        // Created before any check, so after a failure the table is empty and every GetPanel call
        // logs a missing path.
        panelPathDict = new Dictionary<UIPanelType, string>();
        // Resources.Load takes the path without an extension, relative to a Resources folder.
        TextAsset ta = Resources.Load<TextAsset>("UIPanelType");
        if (ta == null)
        {
            Debug.LogError("找不到 Resources/UIPanelType.json");
            return;
        }
        UIPanelTypeJson jsonObject;
        try
        {
            jsonObject = JsonUtility.FromJson<UIPanelTypeJson>(ta.text);
        }
        catch (Exception e)
        {
            // 例如 panelTypeString 不是 UIPanelType 里的名字
            Debug.LogError("UIPanelType.json 读取失败：" + e.Message);
            return;
        }
        if (jsonObject == null || jsonObject.infoList == null)
        {
            Debug.LogError("UIPanelType.json 中没有 infoList");
            return;
        }
        foreach (UIPanelInfo info in jsonObject.infoList)
        {
            // If a panel type appears twice, the later entry's path wins.
            panelPathDict[info.panelType] = info.path;
        }
    }
}
