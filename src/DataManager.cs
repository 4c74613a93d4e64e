/*
 * Frames messages for the socket link. A frame is a 4-byte length L, then a 4-byte request code, a
 * 4-byte action code and L − 8 payload bytes, all ints in BitConverter's native byte order.
 * PackageData builds one, and ReadMessage parses the bytes that ClientManager receives straight
 * into Data.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

public class DataManager
{
    private int startIndex;
    /// <summary>
    /// Holds received bytes from index 0 up to startIndex; a frame must fit in it whole.
    /// </summary>
    private byte[] data = new byte[1024];

    /// <summary>
    /// Free space after startIndex, which is passed as the size of the next receive.
    /// </summary>
    public int RemainIndex
    {
        get
        {
            return data.Length - startIndex;
        }
    }
    /// <summary>
    /// Returns the buffer itself, so the socket writes directly into it.
    /// </summary>
    public byte[] Data
    {
        get
        {
            return data;
        }
    }
    public int StartIndex
    {
        get
        {
            return startIndex;
        }
    }
    /// <summary>
    /// 读取消息 
    /// </summary>
    /// <param name="count">接收字节数</param>
    /// <param name="processCallBack"></param>
    public void ReadMessage(int count,Action<RequestCode,ActionCode,byte[]> processCallBack)
    {
        startIndex += count;
        while (true)
        {
            if (startIndex < sizeof(int))
            {
                return;
            }
            int length = BitConverter.ToInt32(data, 0);
            // L must cover both codes and fit the 1024-byte buffer together with its prefix, so it
            // must be 8 to 1020; any other value drops the buffer contents and throws.
            if (length < sizeof(int) * 2 || length > data.Length - sizeof(int))
            {
                startIndex = 0;
                throw new InvalidDataException("消息长度无效：" + length);
            }
            // Waits for more bytes until the whole frame is in the buffer.
            if (startIndex - sizeof(int) < length)
            {
                break;
            }
            RequestCode requestCode = (RequestCode)BitConverter.ToInt32(data, sizeof(int));
            ActionCode actionCode = (ActionCode)BitConverter.ToInt32(data, sizeof(int) * 2);//功能码
            // A heartbeat reply refreshes the liveness time that the heartbeat thread checks.
            if (actionCode == ActionCode.Heartbeat)
            {
                ClientManager.lastConnect = DateTime.Now;
            }
            byte[] nbytes = new byte[length - sizeof(int) * 2];
            Array.Copy(data, sizeof(int) * 3, nbytes, 0, length - sizeof(int) * 2);
            processCallBack(requestCode, actionCode, nbytes);
            //重置数组
            Array.Copy(data, length + sizeof(int), data, 0, startIndex - sizeof(int) - length);
            // Example: with a 5-byte payload, L = 13 and the frame is 17 bytes; if 20 bytes were
            // buffered, the last 3 move to the front and startIndex becomes 3.
            startIndex -= (length + sizeof(int));
        }
    }
    /// <summary>
    /// 打包数据
    /// </summary>
    /// <param name="bytes">数据</param>
    /// <param name="actionCode">功能码</param>
    /// <param name="requestCode">系统</param>
    /// <returns></returns>
    public byte[] PackageData(byte[] bytes, ActionCode actionCode, RequestCode requestCode)
    {
        byte[] requestCodes = BitConverter.GetBytes((int)requestCode);//键
        byte[] actionCodes = BitConverter.GetBytes((int)actionCode);//键
        // Example: a 4-byte payload gives L = 12 and a 16-byte frame.
        byte[] newBytes = BitConverter.GetBytes(bytes.Length + actionCodes.Length+requestCodes.Length);             //数据总长度
        return newBytes.Concat(requestCodes).Concat(actionCodes).Concat(bytes).ToArray(); //总长度+总数据
    }
   
}
