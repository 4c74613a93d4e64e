/*
 * Reads a UTF-8 text file line by line and creates folders.
 */
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// 文件工具：按行读取文件，创建文件夹
/// </summary>
public class FileHelper
{
    /// <summary>
    /// 读取 path 目录下的文件 name，返回每一行（string）；文件不存在时返回 null
    /// </summary>
    public ArrayList LoadFile(string path, string name)
    {
        // If name is an absolute path, Path.Combine ignores path.
        string file = Path.Combine(path, name);
        if (!File.Exists(file))
        {
            return null;
        }
        ArrayList arrList = new ArrayList();
        using (StreamReader sr = new StreamReader(file, Encoding.UTF8))
        {
            string line;
            // ReadLine strips CRLF, LF or CR endings; a trailing newline does not produce a final
            // empty line.
            while ((line = sr.ReadLine()) != null)
            {
                arrList.Add(line);
            }
        }
        return arrList;
    }

    /// <summary>
    /// 文件夹不存在时创建（包括上级文件夹）
    /// </summary>
    public static void CreateFolder(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }
}
