/*
 * Runs a phone-number sign-up screen. It checks the typed number, asks the server to text a
 * verification code, then posts the number and code so the server can decide between signing in
 * and creating an account. The get-code click disables its button and starts a 60-second countdown
 * coroutine that re-enables it; a failed send stops that coroutine early. On register, an unknown
 * number triggers a second post that creates the account. Either success path stores the number in
 * PlayerPrefs and loads the Menu scene after a short tween.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using UnityEngine.SceneManagement;

public class RegistPanel : MonoBehaviour {
    /// <summary>
    /// 账号文本框
    /// </summary>
    public InputField m_PhoneNUm;
    /// <summary>
    /// 验证码文本框
    /// </summary>
    public InputField m_Code;
    /// <summary>
    /// 获取验证码
    /// </summary>
    public Button m_BtnGetCode;
    /// <summary>
    /// 注册按钮
    /// </summary>
    public Button m_BtnRegist;
    /// <summary>
    /// 注册加载面板
    /// </summary>
    public Transform m_RegisterPanel;
    /// <summary>
    /// 获取验证码提示
    /// </summary>
    public Text m_CodeTip;
    /// <summary>
    /// 注册结果
    /// </summary>
    public Text m_Result;
    /// <summary>
    /// 账号提示
    /// </summary>
    public Text m_UsernameTip;
    /// <summary>
    /// 缩放
    /// </summary>
    public CanvasScaler m_CanvasScaler;
    /// <summary>
    /// 发送验证码的应答
    /// </summary>
    private String receVCode = "";
    /// <summary>
    /// 性别
    /// </summary>
    private String gender="girl";
    //定义倒计时时间
    private int countDownTime=60;
    public GameObject loading;
    /// <summary>
    /// Picks the CanvasScaler match axis from the screen shape, clears the result text and hooks
    /// both buttons to their handlers.
    /// </summary>
    void Start()
    {
        // The float cast avoids integer division, which would turn 1920/1080 into 1. A 1080x1920
        // screen gives 1.78, so it matches width (0). A 1536x2048 screen gives 1.33, so it matches
        // height (1).
        if ((float)Screen.height / Screen.width < 1.6)
        {
            m_CanvasScaler.matchWidthOrHeight = 1;
        }
        else
        {
            m_CanvasScaler.matchWidthOrHeight = 0;
        }
        m_Result.text = "";
        m_BtnGetCode.onClick.AddListener(__BtnGetCode);
        m_BtnRegist.onClick.AddListener(__BtnRegist);
    }
    /// <summary>
    /// 选择女孩
    /// </summary>
    /// <param name="isOn"></param>
    private void SelectGirl(bool isOn)
    {
        if(isOn)
        {
            gender = "girl";
        }
    }
    /// <summary>
    /// 选择男孩
    /// </summary>
    /// <param name="isOn"></param>
    private void SelectBoy(bool isOn)
    {
        if (isOn)
        {
            gender = "boy";
        }
    }
    /// <summary>
    /// 获取验证码按钮点击事件
    /// </summary>
    private void __BtnGetCode()
    {
        //判断手机号是否正确
        if (m_PhoneNUm.text == "" || m_PhoneNUm.text == null)
        {
            m_UsernameTip.text = "手机号不能为空!";
            return;
        }
        // The empty check above does not trim, so an input of only spaces gets past it. It then
        // fails here, because the trimmed string cannot match the pattern.
        if (!IsHandset(m_PhoneNUm.text.Trim()))
        {
            m_UsernameTip.text = "手机号不正确";
            return;
        }
        m_BtnGetCode.interactable = false;
        // Resets the counter before the coroutine starts, so a new countdown always begins from
        // 60.
        countDownTime = 60;
        // The coroutine is started by its string name because StopCoroutine("CutDownTime") in
        // HttpWebRequest_GetCode can only stop coroutines that were started by name.
        StartCoroutine("CutDownTime");
        HttpWebRequest_GetCode(m_PhoneNUm.text.Trim());
    }
    /// <summary>
    /// 注册按钮点击事件，发起登录请求
    /// </summary>
    private void __BtnRegist()
    {
        //判断手机号和验证码是否正确
        if (m_PhoneNUm.text == "" || m_PhoneNUm.text==null)
        {
            m_UsernameTip.text = "手机号不能为空!";
            return;
        }
        if (!IsHandset(m_PhoneNUm.text.Trim()))
        {
            m_UsernameTip.text="手机号不正确";
            return;
        }
        if(m_Code.text == "" || m_Code.text== null)
        {
            m_UsernameTip.text = "验证码不能为空!";
            return;
        }
        // Only the phone number is trimmed; the code is sent exactly as typed.
        HttpWebRequest_findByPhone(m_PhoneNUm.text.Trim(), m_Code.text);
    }
    /// <summary>
    /// 验证手机号是否正确
    /// </summary>
    /// <param name="str_handset"></param>
    /// <returns></returns>
    private bool IsHandset(string str_handset)
    {
        // Accepts exactly 11 digits: a 1, then one of 3, 4, 5, 7 or 8, then nine more digits. For
        // example, 13812345678 passes, while 12812345678 and the 10-digit 1381234567 fail.
        return Regex.IsMatch(str_handset, @"^1[34578]\d{9}$");
    }
    /// <summary>
    /// 进入开始场景
    /// </summary>
    private void __BtnSure()
    {
        SceneManager.LoadSceneAsync("StartMain");
    }
    /// <summary>
    /// 定时器
    /// </summary>
    /// <returns></returns>
    IEnumerator CutDownTime()
    {
        // Each pass takes one second off the counter and shows the value, then waits a second.
        // Starting from 60, the 60th pass shows "0s". After its wait the counter is below 1, so
        // the button comes back after about 60 seconds.
        for (int i = 0; i < 60; i++)
        {
            countDownTime--; //时间
            m_CodeTip.text = countDownTime+ "s"; //UI显示            
            yield return new WaitForSeconds(1f);
            if (countDownTime < 1)//小于1的时候恢复发送按钮
            {
                m_CodeTip.text = "重新发送";
                m_BtnGetCode.interactable=true;
            }
 
        }
    }
    /// <summary>
    /// Posts the phone number and code to the lookup endpoint and branches on the plain-text reply.
    /// Any reply other than the four strings checked below leaves the screen unchanged.
    /// </summary>
    private void HttpWebRequest_findByPhone(string phone_num,string verificationCode)
    {
        string url = CommonConfig.GetServiceIP()+"DorviNexRegistered/arPaintingUser/findByPhone";
        Debug.Log(url);
        Encoding encoding = Encoding.GetEncoding("utf-8");
        IDictionary<string, string> parameters = new Dictionary<string, string>();

        parameters.Add("phoneNum", phone_num);
        parameters.Add("verificationCode", verificationCode);
        StreamReader postStreamReader = new StreamReader(HttpWebRequest_Program.CreatePostHttpResponse(url, parameters, encoding).GetResponseStream());
        string response= postStreamReader.ReadToEnd();
        postStreamReader.Close();
        Debug.Log(response);
        // The service checks the code it texted; the app never holds it.
        if (response == "wrongCode")
        {
           m_UsernameTip.text = "验证码错误";
            return;
        }
        // A reply of "norecord" means the number has no account yet, so the registration request
        // below runs with fixed profile values.
        if(response== "norecord")
        {
            // Each account gets its own random password; nothing in the app signs in with it.
            HttpWebRequest(phone_num, "join", Guid.NewGuid().ToString("N"), "男", "1", "tiantang");
        }else if(response == "hadnorecord")
        {
            m_Result.text = "";
            // With DOTween, this waits 1 second, scales the panel to full size over 0.1 seconds,
            // and only then saves the number and loads Menu. The loading object is shown while the
            // scene loads.
            m_RegisterPanel.DOScale(Vector3.one, 0.1F).SetDelay(1).OnComplete(()=> {
                // SelectType checks this same "phoneNum" key and goes straight to Menu when it is
                // present, so a later visit skips this screen.
                PlayerPrefs.SetString("phoneNum", phone_num);
                loading.SetActive(true);
                SceneManager.LoadSceneAsync("Menu");
            });
         }else if (response == "errorCode")
        {
            m_Result.text = "网络无法连接";
            return;
        }
    }

    /// <summary>
    /// 服务器请求注册用户
    /// </summary>
    /// <param name="phone_num"></param>
    /// <param name="user_name"></param>
    /// <param name="user_password"></param>
    /// <param name="child_gender"></param>
    /// <param name="child_age"></param>
    /// <param name="user_address"></param>
    private void HttpWebRequest(string phone_num, string user_name, string user_password, string child_gender,string child_age,string user_address)
    {
        // Creates the account with the given profile fields. Only "errorCode" and "registSuccess"
        // change the screen; any other reply leaves it as it is.
        string url = CommonConfig.GetServiceIP()+"DorviNexRegistered/arPaintingUser/userInsert";
        Debug.Log(url);
        Encoding encoding = Encoding.GetEncoding("utf-8");
        IDictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("phoneNum", phone_num);
        parameters.Add("userName", user_name);
        parameters.Add("userPassword", user_password);
        parameters.Add("childGender", child_gender);
        parameters.Add("childAge", child_age);
        parameters.Add("userAddress", user_address);
        StreamReader postStreamReader = new StreamReader(HttpWebRequest_Program.CreatePostHttpResponse(url, parameters, encoding).GetResponseStream());
        string response=postStreamReader.ReadToEnd();
        postStreamReader.Close();
        if (response=="errorCode"){
            m_Result.text = "网络无法连接";
        }else if (response == "registSuccess")
        {
            m_Result.text = "注册成功";
            // Uses the same delayed tween, PlayerPrefs key and scene load as the existing-account
            // branch in HttpWebRequest_findByPhone.
            m_RegisterPanel.DOScale(Vector3.one, 0.1F).SetDelay(1).OnComplete(()=> {
                PlayerPrefs.SetString("phoneNum", phone_num);
                loading.SetActive(true);
                SceneManager.LoadSceneAsync("Menu");
            });
        }
                  
    }

    /// <summary>
    /// This runs after the countdown has already started, so its failure branch has to undo the
    /// countdown.
    /// </summary>
    private void HttpWebRequest_GetCode(string phone_num)
    {
        string url = CommonConfig.GetServiceIP() + "DorviNexRegistered/sms/send";
        Encoding encoding = Encoding.GetEncoding("utf-8");
        IDictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("phone", phone_num);
        StreamReader postStreamReader = new StreamReader(HttpWebRequest_Program.CreatePostHttpResponse(url, parameters, encoding).GetResponseStream());
        string response = postStreamReader.ReadToEnd();
        postStreamReader.Close();
        if (response == "fail"||response==""||response==null)
        {
            // Stops the countdown, shows the failure text and re-enables the button so the user
            // can retry at once.
            StopCoroutine("CutDownTime");
            m_CodeTip.text = "发送失败";
            m_BtnGetCode.interactable = true;
            Debug.LogError("发送失败");
            return;
         }
        receVCode = response;
        Debug.LogError("发送成功");
        // Keeps the button disabled after a successful send; only the countdown re-enables it.
        m_BtnGetCode.interactable = false;
        

    }
    private string age = "";
    private string mCode = "";
    private string UserName = "";
    /// <summary>
    /// 注册用户
    /// </summary>
    /// <param name="userName">昵称</param>
    /// <param name="userPhone">电话号码</param>
    /// <param name="userAddress">收件人地址</param>
    /// <returns></returns>
    IEnumerator OnClickBtn(string userID, string userName, string userPhone, string userAddress)
    {
        // The four values are placed straight into the query string of a GET request.
        string url = string.Format(CommonConfig.GetServiceIP() + "TradingRecord/api/user/userInsert?userID={0}&userName={1}&userPhone={2}&userAddress={3}", userID, userName, userPhone, userAddress);
        Debug.Log(url);
        WWW www = new WWW(url);
        // Yielding the WWW object suspends the coroutine until the request finishes; errors are
        // only logged.
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }

    }
}
