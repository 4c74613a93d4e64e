/// <summary>
/// 游戏模式：触摸屏或钓鱼竿
/// </summary>
public enum GameModle
{
    TouchScreen,
    Angler
}
