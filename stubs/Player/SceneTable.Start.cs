// The first scene (StartVideo) and the mode select (StartSelectType).
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void RegisterStart()
    {
        Scene("StartVideo", b =>
        {
            b.O("Main Camera", typeof(Camera)).tag = "MainCamera";
            b.O("Canvas", typeof(Canvas), typeof(CanvasScaler));
            b.C<RawImage>("Canvas/Video");
            b.O("StartVideo", typeof(StartVideo));
        });

        Scene("StartSelectType", b =>
        {
            b.O("Main Camera", typeof(Camera)).tag = "MainCamera";
            b.O("Canvas", typeof(Canvas), typeof(CanvasScaler));
            SelectType s = b.C<SelectType>("Canvas/SelectType");
            s.m_BtnPaint = b.Button("Canvas/SelectType/m_BtnPaint");
            s.m_BtnActive = b.Button("Canvas/SelectType/m_BtnActive");
            b.Text("Canvas/SelectType/m_BtnPaint/Text", "绘画模式");
            b.Text("Canvas/SelectType/m_BtnActive/Text", "活动参与");
        });
    }
}
