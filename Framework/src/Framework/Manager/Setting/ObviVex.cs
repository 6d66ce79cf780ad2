/*
 * Groups the Main and Niconico settings into one object that SettingManager stores as ObviVex.xml;
 * the constructor creates both, so neither is null in a fresh setting.
 */
using System.Runtime.Serialization;
using ObviVex.Framework.Manager.Setting.Object;

namespace ObviVex.Framework.Manager.Setting
{
    /// <summary>
    /// NicoObviVexの設定項目
    /// </summary>
    [DataContract]
    public class ObviVex
    {
        /// <summary>
        /// Mainスコープ
        /// </summary>
        [DataMember]
        public Main Main { get; set; }

        /// <summary>
        /// Niconicoスコープ
        /// </summary>
        [DataMember]
        public Niconico Niconico { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ObviVex()
        {
            Main = new Main();
            Niconico = new Niconico();
        }
    }
}
