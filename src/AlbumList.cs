/*
 * Defines the row type and loader for the album table. AlbumListBean holds one row as serialized
 * strings: an ID plus Chinese and English name, voice and description. AlbumListMgr hands its base
 * class the file name AlbumList.txt and this row type, and exposes a typed lookup by id over the
 * untyped base lookup.
 */
using System;
using UnityEngine;
using ExcelParser;

public class AlbumListBean : IDataBean
{
	[SerializeField]
	string iD;
	[SerializeField]
	string name_CH;
	[SerializeField]
	string name_En;
	[SerializeField]
	string voice_CH;
	[SerializeField]
	string voice_En;
	[SerializeField]
	string desc_En;
	[SerializeField]
	string desc_Ch;

	public string ID { get { return iD; } set { iD = value; } }
	public string Name_CH{ get { return name_CH; } set { name_CH = value; } }
	public string Name_En{ get { return name_En; } set { name_En = value; } }
	public string Voice_CH{ get { return voice_CH; } set { voice_CH = value; } }
	public string Voice_En{ get { return voice_En; } set { voice_En = value; } }
	public string Desc_En{ get { return desc_En; } set { desc_En = value; } }
	public string Desc_Ch{ get { return desc_Ch; } set { desc_Ch = value; } }
}

public class AlbumListMgr : DataMgrBase<AlbumListMgr>
{
	protected override string GetXlsxPath()
	{
		return "AlbumList.txt";
	}

	protected override Type GetBeanType()
	{
		return typeof(AlbumListBean);
	}

	/// <summary>
	/// Returns null when the base lookup finds nothing; a stored bean of another type would make
	/// the cast throw InvalidCastException.
	/// </summary>
	public AlbumListBean GetDataById(object id)
	{
		IDataBean data = this._GetDataById(id);
		if (data != null)
		{
			return (AlbumListBean)data;
		}

		return null;
	}
}
