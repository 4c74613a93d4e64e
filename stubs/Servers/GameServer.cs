// Stand-in for the big-screen game server that phones join by scanning its address; not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// TCP server on 127.0.0.1 that reads the frames the game sends (int32 length, int32 RequestCode,
/// int32 ActionCode, payload), prints each one, answers heartbeats, and pushes frames on command.
/// </summary>
public class GameServer
{
    // A frame longer than this is taken for a broken stream.
    private const int MaxFrame = 64 * 1024 * 1024;
    private static readonly Encoding StrictUtf8 = new UTF8Encoding(false, true);

    private readonly int port;
    private readonly TextWriter output;
    private readonly List<TcpClient> phones = new List<TcpClient>();
    private readonly DataManager packer = new DataManager();
    private TcpListener listener;

    public GameServer(int port = 6688, TextWriter output = null)
    {
        this.port = port;
        this.output = output ?? Console.Out;
    }

    public int Port { get { return port; } }

    public int PhoneCount
    {
        get { lock (phones) return phones.Count; }
    }

    public void Start()
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Thread thread = new Thread(AcceptLoop);
        thread.IsBackground = true;
        thread.Start();
    }

    public void Stop()
    {
        if (listener != null)
        {
            listener.Stop();
        }
        Drop();
    }

    /// <summary>Closes every phone connection.</summary>
    public void Drop()
    {
        TcpClient[] all;
        lock (phones)
        {
            all = phones.ToArray();
            phones.Clear();
        }
        foreach (TcpClient phone in all)
        {
            phone.Close();
        }
        Print("[game] dropped " + all.Length + " phone(s)");
    }

    /// <summary>Pushes a frame to every phone; the payload is the action's name in lower case.</summary>
    public void Send(ActionCode action, RequestCode request = RequestCode.Drawing)
    {
        byte[] frame;
        using (MemoryStream ms = new MemoryStream())
        {
            Util.WriteUtf8String(ms, action.ToString().ToLowerInvariant());
            frame = packer.PackageData(ms.ToArray(), action, request);
        }
        TcpClient[] all;
        lock (phones)
        {
            all = phones.ToArray();
        }
        foreach (TcpClient phone in all)
        {
            SendTo(phone, frame);
        }
        Print("[game] sent " + request + " " + action + " to " + all.Length + " phone(s)");
    }

    /// <summary>Does what a line on standard input does: `send ACTION [REQUEST]` or `drop`.</summary>
    public void Command(string line)
    {
        string[] words = (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string verb = words[0].ToLowerInvariant();
        if (verb == "drop" && words.Length == 1)
        {
            Drop();
            return;
        }
        if (verb == "send" && (words.Length == 2 || words.Length == 3))
        {
            ActionCode action;
            RequestCode request = RequestCode.Drawing;
            if (TryParseName(words[1], out action) && (words.Length == 2 || TryParseName(words[2], out request)))
            {
                Send(action, request);
                return;
            }
        }
        Print("[game] unknown command: " + line.Trim() + " (use: send ACTION [REQUEST], drop)");
    }

    private static bool TryParseName<T>(string text, out T value) where T : struct
    {
        // Names only: Enum.TryParse would also take numbers.
        foreach (T each in (T[])Enum.GetValues(typeof(T)))
        {
            if (string.Equals(each.ToString(), text, StringComparison.OrdinalIgnoreCase))
            {
                value = each;
                return true;
            }
        }
        value = default(T);
        return false;
    }

    private void AcceptLoop()
    {
        while (true)
        {
            TcpClient phone;
            try
            {
                phone = listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return; // listener stopped
            }
            lock (phones)
            {
                phones.Add(phone);
            }
            Print("[game] phone connected from " + phone.Client.RemoteEndPoint);
            Thread thread = new Thread(() => ReadLoop(phone));
            thread.IsBackground = true;
            thread.Start();
        }
    }

    private void ReadLoop(TcpClient phone)
    {
        EndPoint from = phone.Client.RemoteEndPoint;
        try
        {
            NetworkStream stream = phone.GetStream();
            while (true)
            {
                byte[] head = ReadExactly(stream, sizeof(int));
                if (head == null)
                {
                    break;
                }
                int length = BitConverter.ToInt32(head, 0);
                if (length < sizeof(int) * 2 || length > MaxFrame)
                {
                    Print("[game] bad frame length " + length + " from " + from);
                    break;
                }
                byte[] body = ReadExactly(stream, length);
                if (body == null)
                {
                    break;
                }
                RequestCode request = (RequestCode)BitConverter.ToInt32(body, 0);
                ActionCode action = (ActionCode)BitConverter.ToInt32(body, sizeof(int));
                byte[] payload = new byte[length - sizeof(int) * 2];
                Array.Copy(body, sizeof(int) * 2, payload, 0, payload.Length);
                Print("[game] " + request + " " + action + Describe(payload));
                if (action == ActionCode.Heartbeat)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        Util.WriteUtf8String(ms, "s");
                        SendTo(phone, packer.PackageData(ms.ToArray(), ActionCode.Heartbeat, request));
                    }
                }
            }
        }
        catch (Exception)
        {
            // closed by Drop/Stop or by the phone
        }
        lock (phones)
        {
            phones.Remove(phone);
        }
        phone.Close();
        Print("[game] phone disconnected " + from);
    }

    private static byte[] ReadExactly(Stream stream, int count)
    {
        byte[] buffer = new byte[count];
        int done = 0;
        while (done < count)
        {
            int n = stream.Read(buffer, done, count - done);
            if (n <= 0)
            {
                return null;
            }
            done += n;
        }
        return buffer;
    }

    private void SendTo(TcpClient phone, byte[] frame)
    {
        try
        {
            lock (phone)
            {
                phone.GetStream().Write(frame, 0, frame.Length);
            }
        }
        catch (Exception e)
        {
            Print("[game] send failed: " + e.Message);
            phone.Close();
        }
    }

    /// <summary>
    /// The payload as the senders write it: length-prefixed strings and pictures. Bytes that do
    /// not parse that way are shown raw.
    /// </summary>
    private static string Describe(byte[] payload)
    {
        StringBuilder text = new StringBuilder();
        using (MemoryStream ms = new MemoryStream(payload))
        {
            while (ms.Position < ms.Length)
            {
                long start = ms.Position;
                byte[] item;
                try
                {
                    item = Util.ReadPIC(ms);
                }
                catch (InvalidDataException)
                {
                    ms.Position = start;
                    byte[] rest = new byte[ms.Length - start];
                    ms.Read(rest, 0, rest.Length);
                    text.Append(" <" + rest.Length + " bytes " + BitConverter.ToString(rest, 0, Math.Min(rest.Length, 16)).Replace('-', ' ') + ">");
                    break;
                }
                string str = AsText(item);
                text.Append(str == null ? " <picture " + item.Length + " bytes>" : " \"" + str + "\"");
            }
        }
        return text.ToString();
    }

    private static string AsText(byte[] item)
    {
        if (item.Length > 200 || (item.Length >= 2 && item[0] == 0xFF && item[1] == 0xD8))
        {
            return null;
        }
        try
        {
            return StrictUtf8.GetString(item);
        }
        catch (DecoderFallbackException)
        {
            return null;
        }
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
