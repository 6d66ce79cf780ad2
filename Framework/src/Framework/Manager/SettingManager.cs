/*
 * Loads and saves the application settings and the URL history as XML files in the current
 * directory. Start reads ObviVex.xml and History.xml into the static properties and falls back to
 * new objects when a file is missing or unreadable. Quit writes both back. Other code, such as
 * LiveManager, uses History between these calls, and it is null before Start.
 */
using ObviVex.Framework.Manager.Setting;
using ObviVex.Framework.Manager.Setting.Object;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;

namespace ObviVex.Framework.Manager
{
    /// <summary>
    /// 設定ファイルマネージャー
    /// 
    /// 参照オブジェクト群。設定はStartをコールすると読み込まれ、Quitを呼ぶと保存される。
    /// </summary>
    public static class SettingManager
    {
        #region Manager参照

        /// <summary>
        /// 歴史
        /// </summary>
        public static History History { get; set; }

        /// <summary>
        /// ObviVexデータ
        /// </summary>
        public static Setting.ObviVex ObviVex { get; set; }

        #endregion


        #region シリアライズ

        /// <summary>
        /// 開始
        /// </summary>
        public static void Start()
        {
            ObviVex = Deserialize<Setting.ObviVex>("ObviVex.xml");
            History = Deserialize<History>("History.xml");
        }

        /// <summary>
        /// 終了
        /// </summary>
        public static void Quit()
        {
            // Each file is written separately, so an exception while writing the first leaves the
            // second unwritten.
            Serialize<History>("History.xml", History);
            Serialize<Setting.ObviVex>("ObviVex.xml", ObviVex);
        }

        /// <summary>
        /// シリアライズ(XML)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="obj"></param>
        static void Serialize<T>(string path, object obj)
        {
            // The old file is removed before writing; File.Delete does not throw when the file is
            // absent.
            File.Delete(path);
            using (StreamWriter sw = new StreamWriter(path))
            using (XmlWriter xw = XmlWriter.Create(sw))
            {
                // The serializer is built for T rather than for the runtime type of obj, so T must
                // match the type being stored.
                DataContractSerializer ser = new DataContractSerializer(typeof(T));
                ser.WriteObject(xw, obj);
            }
        }

        /// <summary>
        /// デシリアライズ(XML
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        static T Deserialize<T>(string path) where T : new()
        {
            if (File.Exists(path))
            {
                try
                {
                    using (StreamReader sw = new StreamReader(path))
                    using (XmlReader xr = XmlReader.Create(sw))
                    {
                        DataContractSerializer ser = new DataContractSerializer(typeof(T));
                        return (T)ser.ReadObject(xr);
                    }
                }
                catch
                {
                    // default(T) is non-null only for value types, and the settings classes here
                    // are reference types, so a corrupt file yields new T() with its constructor
                    // defaults.
                    if (default(T) != null)
                    {
                        return default(T);
                    }
                    else
                    {
                        return new T();
                    }
                }
            }
            else
            {
                if (default(T) != null)
                {
                    return default(T);
                }
                else
                {
                    return new T();
                }
            }
        }
        #endregion
    }
}
