/// <summary>
/// 系统码：服务器上处理请求的系统
/// </summary>
public enum RequestCode
{
    Drawing,
    Fishing,
    Test
}
