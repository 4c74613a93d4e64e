/// <summary>
/// 动作码：客户端与服务器之间的动作
/// </summary>
public enum ActionCode
{
    /// <summary>
    /// Members are numbered from 0 in this order, so inserting one shifts the value of every later
    /// member.
    /// </summary>
    Heartbeat,
    SendChartlet,
    SendHeadPortrait,
    KillShark,
    ClickRubbish,
    FishAni,
    SendGroy,
    SharkShow,
    SharkDie,
    FishDie,
    Test
}
