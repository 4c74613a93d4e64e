// Paint mode's web service scenes: registration (LoginIn), code activation (QRCoreActive), the
// activation state check in Menu (Judgment) and the card state (CardState).
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void RegisterPaint()
    {
        Scene("LoginIn", b =>
        {
            UiScene(b, "Main Camera");
            const string p = "Canvas/RegistPanel/";
            RegistPanel r = b.C<RegistPanel>("Canvas/RegistPanel");
            r.m_CanvasScaler = b.C<CanvasScaler>("Canvas");
            r.m_PhoneNUm = b.C<InputField>(p + "m_PhoneNUm");
            r.m_Code = b.C<InputField>(p + "m_Code");
            r.m_BtnGetCode = b.Button(p + "m_BtnGetCode");
            r.m_CodeTip = b.Text(p + "m_BtnGetCode/m_CodeTip", "获取验证码");
            r.m_BtnRegist = b.Button(p + "m_BtnRegist");
            b.Text(p + "m_BtnRegist/Text", "注册");
            r.m_UsernameTip = b.C<Text>(p + "m_UsernameTip");
            r.m_Result = b.C<Text>(p + "m_Result");
            r.m_RegisterPanel = r.transform;
            r.loading = b.Off("Canvas/loading", typeof(Image));
        });

        Scene("QRCoreActive", b =>
        {
            UiScene(b, "Main Camera");
            const string p = "Canvas/ActiveQCodeView/";
            ActiveQCodeView v = b.C<ActiveQCodeView>("Canvas/ActiveQCodeView");
            v.e_qrController = b.C<QRCodeDecodeController>("Main Camera");
            v.btn_Back = b.O(p + "btn_Back", typeof(Image));
            v.scanLineObj = b.O(p + "scanLineObj", typeof(Image));
            v.tipText = b.C<Text>(p + "tipText");
            v.tipText.transform.localScale = Vector3.zero;
        });

        Scene("Menu", b => b.O("Judgment", typeof(Judgment)));

        Scene("CardState", b => b.C<ChangeActiveState>("ChangeActiveState").on_off = "on");
    }
}
