/*
 * Sends the given parameters as a URL-encoded form body in one blocking POST and returns the
 * server's response. The body is built from the dictionary in its enumeration order and encoded
 * with the caller's encoding. Its length is set before the request stream is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

/// <summary>
/// HTTP 请求：以表单（application/x-www-form-urlencoded）POST 参数
/// </summary>
public class HttpWebRequest_Program
{
    /// <summary>
    /// 把参数按 key=value&amp;key=value（键和值按 UTF-8 做 URL 转义）用 encoding 编码后 POST 到 url，返回响应。
    /// 连接失败或服务器返回错误状态时抛出 WebException。
    /// </summary>
    public static HttpWebResponse CreatePostHttpResponse(string url, IDictionary<string, string> parameters, Encoding encoding)
    {
        if (string.IsNullOrEmpty(url))
        {
            throw new ArgumentNullException("url");
        }
        if (encoding == null)
        {
            throw new ArgumentNullException("encoding");
        }
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";

        //拼接参数
        StringBuilder buffer = new StringBuilder();
        if (parameters != null)
        {
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                if (buffer.Length > 0)
                {
                    buffer.Append("&");
                }
                // EscapeDataString percent-encodes the key and value as UTF-8, so "a b&c" becomes
                // "a%20b%26c". The body is therefore plain ASCII, and encoding only matters if it
                // isn't ASCII-compatible. A null value is sent as empty.
                buffer.Append(Uri.EscapeDataString(pair.Key));
                buffer.Append("=");
                buffer.Append(Uri.EscapeDataString(pair.Value ?? ""));
            }
        }
        byte[] data = encoding.GetBytes(buffer.ToString());
        // ContentLength must be set before GetRequestStream is called.
        request.ContentLength = data.Length;
        using (Stream stream = request.GetRequestStream())
        {
            stream.Write(data, 0, data.Length);
        }
        // Blocks until the response arrives; the caller owns the returned response and must close
        // or dispose it.
        return (HttpWebResponse)request.GetResponse();
    }
}
