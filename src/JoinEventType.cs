/// <summary>
/// 本地事件类型
/// </summary>
public enum JoinEventType
{
    /// <summary>
    /// These values are keys in EventCenter; every listener and broadcast for one value must use
    /// the same delegate type.
    /// </summary>
    ConnectSucess,
    ConnectSucessShowUI,
    ShowResult,
    StartScan,
    StopScan,
    HideScaningFrame,
    SharkExist,
    FishExist,
    ShowGoIn,
    ShowFishExistRemid,
    AddRubbish,
    ShowCountDown,
    UpdataFishSucess,
    ShowFishOperation,
    ShowSucessFishing,
    GetPhoto,
    GetScreenTexture,
    PlayClick,
    PlayOtherVoice,
    StopOther,
    CloseBGsound,
    CloseClicksound,
    PlayParticls
}
