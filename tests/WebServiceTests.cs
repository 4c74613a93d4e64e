/*
 * Runs the login, registration, activation and card-state scenes against a local WebService
 * started for each test. SERVICE_ADDRESS points the game at that service and is restored on
 * Dispose. xUnit builds a new instance for every test, so each test gets its own service on a
 * freshly picked port. Helpers count POST lines in the service's request log, pull sign-up
 * passwords out of that log, and advance game time until a condition holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class WebServiceTests : IDisposable
{
    const string Phone = "13800138000";
    /// <summary>
    /// Saved so Dispose can put back the earlier value, including null when the variable was unset.
    /// </summary>
    readonly string before = Environment.GetEnvironmentVariable("SERVICE_ADDRESS");
    /// <summary>
    /// Request log that the service writes into; Requests and Passwords read it while holding a
    /// lock on this same writer.
    /// </summary>
    readonly StringWriter serviceLog = new StringWriter();
    readonly WebService service;

    /// <summary>
    /// Runs Game's static constructor before the first instance here starts a service and sets
    /// SERVICE_ADDRESS.
    /// </summary>
    static WebServiceTests() { RuntimeHelpers.RunClassConstructor(typeof(Game).TypeHandle); }

    public WebServiceTests()
    {
        // Address is read only after Start and is then exported, so game code that reads
        // SERVICE_ADDRESS reaches this service.
        service = new WebService(FreePort(), serviceLog);
        service.Start();
        Environment.SetEnvironmentVariable("SERVICE_ADDRESS", service.Address);
    }

    public void Dispose()
    {
        service.Stop();
        // Setting null removes the variable, so an unset value stays unset.
        Environment.SetEnvironmentVariable("SERVICE_ADDRESS", before);
    }

    static int FreePort()
    {
        // Binding to port 0 makes the OS choose an unused loopback port; the listener is closed at
        // once so WebService can bind that number.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>
    /// Counts log lines that contain "POST /" plus the path, so an empty path counts every POST the
    /// service received.
    /// </summary>
    int Requests(string path) { lock (serviceLog) return serviceLog.ToString().Split('\n').Count(l => l.Contains("POST /" + path)); }

    /// <summary>
    /// For each logged userInsert line, takes the single space-separated field that starts with
    /// userPassword=; Single throws if a line has none or several.
    /// </summary>
    string[] Passwords() { lock (serviceLog) return serviceLog.ToString().Split('\n').Where(l => l.Contains("arPaintingUser/userInsert")).Select(l => l.Split(' ').Single(f => f.StartsWith("userPassword="))).ToArray(); }

    static void Until(Game g, Func<bool> done)
    {
        // Checks done before each one-second wait and gives up after 200 waits without failing,
        // leaving the asserts that follow to report it.
        for (int i = 0; i < 200 && !done(); i++) g.Run("wait 1");
    }

    static int Failures(Game g) { return g.Log.Split('\n').Count(l => l.Contains("ConnectFailure")); }

    /// <summary>
    /// The second line of Show's output, trimmed, is the scene line, for example "scene Menu".
    /// </summary>
    static string Scene(Game g) { return g.Show().Split('\n')[1].Trim(); }

    void Register(Game g)
    {
        // Requests a code for Phone, types the code the service last issued for it, then waits 1.5
        // seconds for the switch to Menu.
        g.Run("scene LoginIn", "type m_PhoneNUm " + Phone, "click m_BtnGetCode");
        g.Run("type m_Code " + service.LastCode(Phone), "click m_BtnRegist", "wait 1.5");
    }

    [Fact]
    public void ModeSelectOpensLoginInThenMenuOnceAPhoneIsStoredAndActivityOpensJoinStart()
    {
        using (Game g = new Game("StartSelectType"))
        {
            g.Run("click m_BtnPaint", "wait 0.2");
            Assert.Equal("scene LoginIn", Scene(g));
            g.Run("scene StartSelectType", "click m_BtnActive", "wait 0.2");
            Assert.Equal("scene JoinStart", Scene(g));
            // Once phoneNum is stored, the paint button opens Menu instead of LoginIn.
            PlayerPrefs.SetString("phoneNum", Phone);
            g.Run("scene StartSelectType", "click m_BtnPaint", "wait 0.2");
            Assert.Equal("scene Menu", Scene(g));
        }
    }

    [Fact]
    public void RegistrationRecordsANewPhoneStoresItAndOpensMenu()
    {
        using (Game g = new Game("LoginIn"))
        {
            g.Run("type m_PhoneNUm " + Phone, "click m_BtnGetCode");
            Assert.Contains("m_BtnGetCode [disabled]", g.Show("m_BtnGetCode"));
            // Right after sending, the button is disabled and the countdown shows 59s.
            Assert.Contains("m_CodeTip [text \"59s\"]", g.Show("m_BtnGetCode"));
            g.Run("type m_Code " + service.LastCode(Phone), "click m_BtnRegist");
            Assert.Contains("m_Result [text \"注册成功\"]", g.Show("m_Result"));
            Assert.Equal(new[] { Phone }, service.Phones);
            g.Run("wait 1.5");
            Assert.Equal("scene Menu", Scene(g));
            Assert.Equal(Phone, PlayerPrefs.GetString("phoneNum"));
            g.Run("scene LoginIn", "type m_PhoneNUm 13900139000", "click m_BtnGetCode");
            g.Run("type m_Code " + service.LastCode("13900139000"), "click m_BtnRegist");
            // Registering a second phone logs a second userInsert whose password differs from the
            // first.
            Assert.Equal(2, Passwords().Distinct().Count());
        }
    }

    [Fact]
    public void KnownPhoneOpensMenuWithoutRecordingAgain()
    {
        using (Game g = new Game("LoginIn"))
        {
            Register(g);
            Register(g);
            Assert.Equal("scene Menu", Scene(g));
            // Both registrations look the phone up, but only the first one inserts it.
            Assert.Equal(2, Requests("DorviNexRegistered/arPaintingUser/findByPhone"));
            Assert.Equal(1, Requests("DorviNexRegistered/arPaintingUser/userInsert"));
            Assert.Single(service.Phones);
        }
    }

    [Fact]
    public void BadPhonesStopBeforeTheServiceWhichRefusesWrongCodes()
    {
        using (Game g = new Game("LoginIn"))
        {
            g.Run("click m_BtnGetCode");
            Assert.Contains("手机号不能为空!", g.Show("m_UsernameTip"));
            g.Run("type m_PhoneNUm 12345", "click m_BtnGetCode");
            Assert.Contains("手机号不正确", g.Show("m_UsernameTip"));
            g.Run("click m_BtnRegist");
            Assert.Contains("手机号不正确", g.Show("m_UsernameTip"));
            // Requests("") counts every POST, so zero means the invalid phones never reached any
            // endpoint.
            Assert.Equal(0, Requests(""));
            g.Run("type m_PhoneNUm " + Phone, "click m_BtnGetCode", "type m_Code 1", "click m_BtnRegist");
            Assert.Contains("验证码错误", g.Show("m_UsernameTip"));
            // A wrong code still triggers the phone lookup but stops before the insert.
            Assert.Equal(1, Requests("DorviNexRegistered/arPaintingUser/findByPhone"));
            Assert.Equal(0, Requests("DorviNexRegistered/arPaintingUser/userInsert"));
            Assert.Equal("scene LoginIn", Scene(g));
        }
    }

    [Fact]
    public void CodeCountdownEndsWithResendAndTheButtonBack()
    {
        using (Game g = new Game("LoginIn"))
        {
            g.Run("type m_PhoneNUm " + Phone, "click m_BtnGetCode", "speed 200", "wait 30");
            // After a 30-second wait the countdown may read 29s or 30s; the following 33 seconds
            // run past its end.
            Assert.Matches("m_BtnGetCode \\[disabled\\]\\s+m_CodeTip \\[text \"(29|30)s\"\\]", g.Show("m_BtnGetCode"));
            g.Run("wait 33");
            Assert.Contains("m_CodeTip [text \"重新发送\"]", g.Show("m_BtnGetCode"));
            Assert.DoesNotContain("disabled", g.Show("m_BtnGetCode"));
            g.Run("click m_BtnGetCode");
            // The first click and the resend after the countdown give two sms/send posts.
            Assert.Equal(2, Requests("DorviNexRegistered/sms/send"));
        }
    }

    [Fact]
    public void MenusARBookWithoutActivationOpensQRCoreActiveWhichTheServiceRefuses()
    {
        using (Game g = new Game("Menu"))
        {
            // Waits for the expected log message before pressing AR, which should cause exactly
            // one activated-state query.
            Until(g, () => g.Log.Contains("没有激活数据"));
            g.Run("click Canvas1/btn/AR", "wait 0.2");
            Assert.Equal(1, Requests("QRcodeActive/api/qrcode/queryActivatedState"));
            Assert.Equal("scene QRCoreActive", Scene(g));
            g.Run("scan CODE1");
            // Waits until the tip shows text, then checks it for the service's refusal message.
            Until(g, () => g.Show("tipText").Contains("text"));
            Assert.Contains("激活码使用次数超过使用次数", g.Show("tipText"));
            g.Run("scan CODE2");
            Until(g, () => Requests("QRcodeActive/api/qrcode/queryQRCode") > 1);
            Assert.Equal(2, Requests("QRcodeActive/api/qrcode/queryQRCode"));
            Assert.Equal("scene QRCoreActive", Scene(g));
            // No activation key is stored after either refusal.
            Assert.False(PlayerPrefs.HasKey("__ActiveARPhoto"));
        }
    }

    [Fact]
    public void ActivationWithTheServiceDownTipsAndRescansAndBackOpensMenu()
    {
        using (Game g = new Game("QRCoreActive"))
        {
            // With the service stopped, each scan fails to connect, so two scans give two
            // ConnectFailure log lines.
            service.Stop();
            g.Run("scan CODE1");
            Until(g, () => g.Show("tipText").Contains("text"));
            Assert.Contains("网络连接失败", g.Show("tipText"));
            g.Run("scan CODE2");
            Until(g, () => Failures(g) > 1);
            Assert.Equal(2, Failures(g));
            QRCodeDecodeController qr = g.Get<QRCodeDecodeController>("Main Camera");
            g.Run("click btn_Back");
            // Back stops the QR decoder at once, before the 0.2-second wait that lets the scene
            // switch to Menu.
            Assert.False(qr.IsWorking);
            g.Run("wait 0.2");
            Assert.Equal("scene Menu", Scene(g));
            Assert.False(PlayerPrefs.HasKey("__ActiveARPhoto"));
        }
    }

    [Fact]
    public void CardStatePostsItsValueOnceWhenItStarts()
    {
        using (Game g = new Game("CardState"))
        {
            // Waits for the first posted state, then five more seconds so that any second post
            // would show up.
            Until(g, () => service.CardStates.Count > 0);
            g.Run("wait 5");
            Assert.Equal(new[] { "on" }, service.CardStates);
        }
    }

    [Fact]
    public void UnsetSettingLeavesTheCodesOwnAddress()
    {
        // With the variable cleared, GetServiceIP returns its built-in address.
        Environment.SetEnvironmentVariable("SERVICE_ADDRESS", null);
        Assert.Equal("https://quarodor.com/", CommonConfig.GetServiceIP());
    }
}
