/*
 * Tracks which data tables are still loading and calls one completion callback when all of them
 * report finished. InitDataTab records the callback, registers AlbumList once, and starts its load
 * with prePath. Each load callback marks its table by file name and then checks every registered
 * entry.
 */
using System;
using System.Collections.Generic;

public class DataSetMgr {
    public static string prePath = null;
	public static string password = null;

	static Dictionary<string, bool> m_loadingFileList = new Dictionary<string, bool>();
	static Action m_finishCallback = null;
	public static void InitDataTab(Action callback)
	{
		// A later call replaces the callback but does not reload a table already registered, so it
		// runs only if another load callback arrives.
		m_finishCallback = callback;
		if (!m_loadingFileList.ContainsKey("AlbumList"))
		{
			m_loadingFileList.Add("AlbumList", false);
			ExcelParser.DataMgrBase<AlbumListMgr>.instance.LoadDataFile(prePath, __LoadFileCallback);
		}
	}

	static void __LoadFileCallback(string fileName, bool isFinish)
	{
		// 去掉 .json；.xlsx 两种后缀
		fileName = fileName.Substring(0, fileName.LastIndexOf("."));

		// Names that were never registered are ignored for marking, but the completion check still
		// runs.
		if (m_loadingFileList.ContainsKey(fileName))
		{
			m_loadingFileList[fileName] = isFinish;
		}

		// 判断是否所有文件都加载完了
		bool allFinish = true;
		foreach (var item in m_loadingFileList)
		{
			if (!item.Value)
			{
				allFinish = false;
			}
		}

		if (allFinish)
		{
			if (m_finishCallback != null)
			{
				m_finishCallback();
			}
		}
	}
}
