// Stand-in for the game's web service (registration, code activation, activation state, card state); not the real service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

/// <summary>
/// HTTP server on 127.0.0.1 answering the paths the game appends to its service address. Records
/// are kept in memory only. The code activation is always refused.
/// </summary>
public class WebService
{
    private readonly string address;
    private readonly TextWriter output;
    private readonly object gate = new object();
    private readonly Random random = new Random();
    private readonly Dictionary<string, string> codes = new Dictionary<string, string>();
    private readonly List<string> phones = new List<string>();
    private readonly List<string> cardStates = new List<string>();
    private HttpListener listener;

    public WebService(int port = 8765, TextWriter output = null)
    {
        address = "http://127.0.0.1:" + port + "/";
        this.output = output ?? Console.Out;
    }

    public string Address { get { return address; } }

    /// <summary>Phones recorded by userInsert, in order.</summary>
    public IReadOnlyList<string> Phones
    {
        get { lock (gate) return phones.ToArray(); }
    }

    /// <summary>Statuses posted to AR/card/changestate, in order.</summary>
    public IReadOnlyList<string> CardStates
    {
        get { lock (gate) return cardStates.ToArray(); }
    }

    /// <summary>The last code texted to a phone, or null.</summary>
    public string LastCode(string phone)
    {
        lock (gate)
        {
            string code;
            return codes.TryGetValue(phone, out code) ? code : null;
        }
    }

    public void Start()
    {
        listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        Thread thread = new Thread(AcceptLoop);
        thread.IsBackground = true;
        thread.Start();
    }

    public void Stop()
    {
        if (listener != null)
        {
            listener.Close();
        }
    }

    private void AcceptLoop()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return; // listener stopped
            }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    private void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath.TrimStart('/');
        Dictionary<string, string> fields = new Dictionary<string, string>();
        ParseForm(request.Url.Query.TrimStart('?'), fields);
        if (request.HasEntityBody)
        {
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                ParseForm(reader.ReadToEnd(), fields);
            }
        }
        StringBuilder line = new StringBuilder("[web] " + request.HttpMethod + " /" + path);
        foreach (KeyValuePair<string, string> field in fields)
        {
            line.Append(" " + field.Key + "=" + field.Value);
        }
        Print(line.ToString());

        int status = 200;
        string answer;
        switch (path)
        {
            case "DorviNexRegistered/sms/send":
                answer = SendCode(Field(fields, "phone"));
                break;
            case "DorviNexRegistered/arPaintingUser/findByPhone":
                lock (gate)
                {
                    // "wrongCode" unless the code is the one last texted to the phone; then
                    // "norecord" leads the game to userInsert, "hadnorecord" straight to Menu.
                    string phone = Field(fields, "phoneNum");
                    string sent;
                    if (!codes.TryGetValue(phone, out sent) || sent != Field(fields, "verificationCode"))
                        answer = "wrongCode";
                    else
                        answer = phones.Contains(phone) ? "hadnorecord" : "norecord";
                }
                break;
            case "DorviNexRegistered/arPaintingUser/userInsert":
                lock (gate)
                {
                    string phone = Field(fields, "phoneNum");
                    if (phone != "" && !phones.Contains(phone))
                    {
                        phones.Add(phone);
                    }
                }
                answer = "registSuccess";
                break;
            case "TradingRecord/api/user/userInsert":
                answer = "ok";
                break;
            case "QRcodeActive/api/qrcode/queryQRCode":
                // A licence check: always refused.
                answer = "0";
                break;
            case "QRcodeActive/api/qrcode/queryActivatedState":
                answer = "on";
                break;
            case "AR/card/changestate":
                string state = Field(fields, "status");
                lock (gate)
                {
                    cardStates.Add(state);
                }
                Print("[card] state " + state);
                answer = "ok";
                break;
            default:
                status = 404;
                answer = "not found";
                break;
        }
        byte[] body = Encoding.UTF8.GetBytes(answer);
        try
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
        catch (Exception e)
        {
            Print("[web] answer failed: " + e.Message);
        }
    }

    private string SendCode(string phone)
    {
        if (phone == "")
        {
            return "fail";
        }
        string code;
        lock (gate)
        {
            int digits = random.Next(4, 7);
            int low = (int)Math.Pow(10, digits - 1);
            code = random.Next(low, low * 10).ToString();
            codes[phone] = code;
        }
        Print("[sms] to " + phone + ": your code is " + code);
        // The code goes only to the phone; the app is told that it was sent.
        return "success";
    }

    private static string Field(Dictionary<string, string> fields, string name)
    {
        string value;
        return fields.TryGetValue(name, out value) ? value : "";
    }

    private static void ParseForm(string text, Dictionary<string, string> fields)
    {
        foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = eq < 0 ? pair : pair.Substring(0, eq);
            string value = eq < 0 ? "" : pair.Substring(eq + 1);
            fields[Decode(key)] = Decode(value);
        }
    }

    private static string Decode(string text)
    {
        return Uri.UnescapeDataString(text.Replace('+', ' '));
    }

    private void Print(string line)
    {
        lock (output)
        {
            output.WriteLine(line);
            output.Flush();
        }
    }
}
