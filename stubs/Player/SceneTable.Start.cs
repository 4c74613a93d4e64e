// The first scene (StartVideo, which also holds the rest reminder kept for the whole game) and the
// mode select (StartSelectType).
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void RegisterStart()
    {
        Scene("StartVideo", b =>
        {
            UiScene(b, "Main Camera");
            b.C<RawImage>("Canvas/Video");
            b.O("StartVideo", typeof(StartVideo));
            TimeRemindPanel tr = b.C<TimeRemindPanel>("TimeRemind");
            tr.timeCout = b.C<Text>("TimeRemind/Panel/timeCout");
            b.Button("TimeRemind/Panel/Close", tr, "ClosePanel");
        });

        Scene("StartSelectType", b =>
        {
            UiScene(b, "Main Camera");
            SelectType s = b.C<SelectType>("Canvas/SelectType");
            s.m_BtnPaint = b.Button("Canvas/SelectType/m_BtnPaint");
            s.m_BtnActive = b.Button("Canvas/SelectType/m_BtnActive");
            b.Text("Canvas/SelectType/m_BtnPaint/Text", "绘画模式");
            b.Text("Canvas/SelectType/m_BtnActive/Text", "活动参与");
        });
    }
}
