/*
 * On Awake, clears the canvas text, points the data loader at the config folder, loads the tables,
 * and logs each album's ID and Chinese name when loading finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    Text theText;
    void Awake()
    {
        theText = GameObject.Find("Canvas/Text").GetComponent<Text>();
        theText.text = "";
        // Must be set before InitDataTab, which passes prePath to the table load.
        DataSetMgr.prePath =ExcelConfig.configDataOutPutPath ;
        DataSetMgr.InitDataTab(() =>
        {
			foreach(var item in AlbumListMgr.instance.idDataDic.Values)
            {
                Debug.Log(item.ID + "--------" + item.Name_CH);
            }
        });
    }

	void Start () {
	}
}
