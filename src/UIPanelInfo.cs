/*
 * Serialized panel entry whose type name is parsed into UIPanelType after deserialization.
 */
using UnityEngine;
using System;
 [Serializable] 
public class UIPanelInfo : ISerializationCallbackReceiver {
    [NonSerialized]//不需要序列化
    public UIPanelType panelType;
    public string panelTypeString;
    public string path;

   public void OnAfterDeserialize()//前序列化之后
    {
        //string 转enum
        panelType = (UIPanelType)Enum.Parse(typeof(UIPanelType), panelTypeString);

    }

    public void OnBeforeSerialize()//前序列化之前
    {

    }

}
