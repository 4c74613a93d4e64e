namespace ExcelParser
{
    /// <summary>
    /// 配置表的一行。表按 ID 存进 DataMgrBase.idDataDic；
    /// 图鉴（AlbumManager、Test）直接从 idDataDic 的值读名字、语音和介绍，所以这些列也在这里声明。
    /// </summary>
    public interface IDataBean
    {
        string ID { get; }
        string Name_CH { get; }
        string Name_En { get; }
        string Voice_CH { get; }
        string Voice_En { get; }
        string Desc_En { get; }
        string Desc_Ch { get; }
    }
}
