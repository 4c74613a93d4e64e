/*
 * Loads one tab-separated config table per subclass into a per-type singleton. LoadDataFile builds
 * a URL from the prefix and the subclass's file name, then starts the LoadFile coroutine on the
 * shared Loom object. LoadFile hands the downloaded text to ParseTable. ParseTable maps each
 * header name by reflection to a public settable property, or else a public field, of the bean
 * type, and fills one bean per non-blank row through SetValue. It replaces idDataDic only when the
 * whole table passes, and subclasses read rows back by ID through _GetDataById.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace ExcelParser
{
    /// <summary>
    /// 配置表管理基类：用 WWW 读 prePath 下的 GetXlsxPath()（安卓包里是 jar:file:// 地址），
    /// 每行生成一个 GetBeanType() 的对象，按 ID 存进 idDataDic。
    /// 表是 UTF-8 文本：第一行是列名（Bean 的公有属性或字段名），之后每行一条数据，列之间用 Tab 分隔。
    /// </summary>
    public abstract class DataMgrBase<T> where T : DataMgrBase<T>, new()
    {
        /// <summary>
        /// Each closed type DataMgrBase&lt;T&gt; has its own static slot, so every subclass gets a
        /// separate instance, created with new T() on first access.
        /// </summary>
        private static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }

        /// <summary>
        /// ID → 一行数据，按表里的顺序
        /// </summary>
        public Dictionary<string, IDataBean> idDataDic = new Dictionary<string, IDataBean>();

        /// <summary>
        /// 表的文件名（带后缀），例如 AlbumList.txt
        /// </summary>
        protected abstract string GetXlsxPath();

        /// <summary>
        /// 每行数据的类型，需要实现 IDataBean
        /// </summary>
        protected abstract Type GetBeanType();

        /// <summary>
        /// 读表（协程，在主线程调用）。读完后 callback(文件名, true)；
        /// 表不存在或格式不对时记录错误，callback(文件名, false)，idDataDic 不变。
        /// prePath 没有 "://" 时当作本地文件夹。
        /// </summary>
        public void LoadDataFile(string prePath, Action<string, bool> callback)
        {
            string fileName = GetXlsxPath();
            string url = (prePath ?? "") + fileName;
            if (!url.Contains("://"))
            {
                url = "file://" + Path.GetFullPath(url);
            }
            // Coroutines need a MonoBehaviour; Loom.Current returns the shared main-thread one and
            // creates it on first use, so this call belongs on the main thread.
            MonoBehaviour runner = Loom.Current;
            if (runner == null)
            {
                Debug.LogError("配置表 " + fileName + " 需要在主线程读取");
                if (callback != null)
                {
                    callback(fileName, false);
                }
                return;
            }
            runner.StartCoroutine(LoadFile(url, fileName, callback));
        }

        private IEnumerator LoadFile(string url, string fileName, Action<string, bool> callback)
        {
            WWW www = new WWW(url);
            // Resumes once the request has finished or failed; error and text are read only after
            // that.
            yield return www;
            bool isFinish = false;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("配置表读取失败：" + url + "：" + www.error);
            }
            else
            {
                isFinish = ParseTable(fileName, www.text);
            }
            // Disposed before the callback runs, so a callback that throws still leaves the
            // request released.
            www.Dispose();
            if (callback != null)
            {
                callback(fileName, isFinish);
            }
        }

        /// <summary>
        /// 解析整张表；有错误时记录错误并返回 false，idDataDic 不变
        /// </summary>
        private bool ParseTable(string fileName, string text)
        {
            Type beanType = GetBeanType();
            // GetBeanType may return any Type, so it is checked here; a null or non-IDataBean type
            // fails the load before any line is read.
            if (beanType == null || !typeof(IDataBean).IsAssignableFrom(beanType))
            {
                Debug.LogError("配置表 " + fileName + " 的数据类型 " + beanType + " 没有实现 IDataBean");
                return false;
            }
            // Drops a leading UTF-8 byte order mark and turns CRLF and lone CR into LF before
            // splitting, so "ID\tName\r\n1\tA\r2\tB" gives the lines "ID\tName", "1\tA" and
            // "2\tB".
            string[] lines = (text ?? "").TrimStart('\uFEFF').Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            int headerLine = 0;
            // Leading blank lines are skipped; the first non-blank line is the header.
            while (headerLine < lines.Length && lines[headerLine].Trim() == "")
            {
                headerLine++;
            }
            if (headerLine >= lines.Length)
            {
                Debug.LogError("配置表 " + fileName + " 是空的");
                return false;
            }

            //表头：每列对应 Bean 的一个公有属性或字段
            string[] names = lines[headerLine].Split('\t');
            MemberInfo[] members = new MemberInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i].Trim();
                // A public settable property wins. When the property is missing or read-only, the
                // lookup falls back to a public field of the same name, and the PropertyInfo cast
                // is reached only when GetProperty found something.
                MemberInfo member = beanType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (member == null || !((PropertyInfo)member).CanWrite)
                {
                    member = beanType.GetField(name, BindingFlags.Public | BindingFlags.Instance);
                }
                // Any header name with no matching member rejects the whole table, including the
                // empty name that a trailing tab in the header produces.
                if (member == null)
                {
                    Debug.LogError("配置表 " + fileName + " 第 " + (i + 1) + " 列 \"" + name + "\" 不是 " + beanType.Name + " 的属性");
                    return false;
                }
                members[i] = member;
            }

            Dictionary<string, IDataBean> dic = new Dictionary<string, IDataBean>();
            for (int row = headerLine + 1; row < lines.Length; row++)
            {
                // Blank rows are skipped wherever they are and need no ID.
                if (lines[row].Trim() == "")
                {
                    continue;
                }
                string[] cells = lines[row].Split('\t');
                // Rows may be shorter than the header, and missing cells are treated as empty;
                // only extra cells are an error. With a three-column header, "5\tA" leaves the
                // third member at its empty-cell value.
                if (cells.Length > names.Length)
                {
                    Debug.LogError("配置表 " + fileName + " 第 " + (row + 1) + " 行有 " + cells.Length + " 列，表头只有 " + names.Length + " 列");
                    return false;
                }
                // Each row gets a fresh bean from the type's public parameterless constructor.
                IDataBean bean = (IDataBean)Activator.CreateInstance(beanType);
                for (int i = 0; i < members.Length; i++)
                {
                    string cell = i < cells.Length ? cells[i] : "";
                    try
                    {
                        SetValue(bean, members[i], cell);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("配置表 " + fileName + " 第 " + (row + 1) + " 行 \"" + names[i].Trim() + "\" 的值 \"" + cell + "\" 不能转换：" + e.Message);
                        return false;
                    }
                }
                // ID is read only after every column is set, so it comes from whatever column
                // fills the member behind the ID getter.
                if (string.IsNullOrEmpty(bean.ID))
                {
                    Debug.LogError("配置表 " + fileName + " 第 " + (row + 1) + " 行没有 ID");
                    return false;
                }
                // A repeated ID rejects the whole table. IDs are compared as exact strings, and
                // string cells are not trimmed, so "1" and " 1" count as different IDs.
                if (dic.ContainsKey(bean.ID))
                {
                    Debug.LogError("配置表 " + fileName + " 第 " + (row + 1) + " 行的 ID \"" + bean.ID + "\" 重复");
                    return false;
                }
                dic.Add(bean.ID, bean);
            }

            // The new dictionary replaces the old one only here; code still holding the previous
            // dictionary keeps seeing the old rows.
            idDataDic = dic;
            return true;
        }

        //把单元格的文字转换成成员的类型后赋值
        private static void SetValue(object bean, MemberInfo member, string cell)
        {
            PropertyInfo property = member as PropertyInfo;
            Type type = property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
            object value;
            // String members take the cell exactly, spaces included; every other type sees the
            // trimmed text.
            if (type == typeof(string))
            {
                value = cell;
            }
            else if (cell.Trim() == "")
            {
                // An empty cell gives the type's default: 0 for int, false for bool, and null for
                // reference types other than string.
                value = type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            else if (type.IsEnum)
            {
                // Enum names are matched case-sensitively, and Enum.Parse also accepts numeric
                // text such as "2".
                value = Enum.Parse(type, cell.Trim());
            }
            else
            {
                // InvariantCulture makes "1.5" read as one and a half on any device locale. Text
                // that doesn't convert throws, and ParseTable reports it with the row and column
                // name.
                value = Convert.ChangeType(cell.Trim(), type, CultureInfo.InvariantCulture);
            }
            if (property != null)
            {
                property.SetValue(bean, value, null);
            }
            else
            {
                ((FieldInfo)member).SetValue(bean, value);
            }
        }

        /// <summary>
        /// 按 ID 取一行，没有时返回 null
        /// </summary>
        protected IDataBean _GetDataById(object id)
        {
            if (id == null)
            {
                return null;
            }
            // The key is id.ToString(), so an int 7 finds the row whose ID text is "7".
            return idDataDic.TryGet(id.ToString());
        }
    }
}
