/// <summary>
/// 面板类型，与 Resources/UIPanelType.json 中的 panelTypeString 同名
/// </summary>
public enum UIPanelType
{
    StatMainPanel,
    MainStartPanel,
    MainScanPanel,
    DisConnectPanel,
    ARStarPanel,
    ARTakeHeadPanel,
    ARKillSharkPanel,
    FishingMainPanel
}
