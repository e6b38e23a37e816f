/*
 * Subtitle display settings: a normal and a small layout, a hotkey and which layout is active.
 * They are held as a singleton read from subtitleconfig.xml in the user path the first time the
 * type is used. Load deserializes with XmlSerializer and then fills any section the file lacked
 * with defaults. If any step fails, Load logs the exception and returns a default instance
 * instead. Save writes the whole object back to the same file, showing a message box and logging
 * on failure. AclData describes one key plus Alt, Ctrl and Shift modifiers and compares by value.
 */
using System;
using System.Xml.Serialization;
using MoreFoundClass.Data;
using System.Xml;
using System.Windows;
using System.Windows.Media;

namespace GalvoLio.SubTitle
{
    public class AclData
    {
        [XmlAttribute]
        public bool IsAlt
        { get; set; }

        [XmlAttribute]
        public bool IsCtrl
        { get; set; }


        [XmlAttribute]
        public bool IsShift
        { get; set; }

        [XmlAttribute]
        public System.Windows.Input.Key Key
        { get; set; }

        public override bool Equals(object obj)
        {
            AclData data = obj as AclData;
            // Returns false for null or any object that is not AclData; two instances with the
            // same key and modifiers compare equal.
            return (data != null && data.IsAlt == IsAlt && data.IsCtrl == IsCtrl && data.IsShift == IsShift
                && data.Key == Key);
        }

        public void ClonePropertiesTo(AclData target)
        {
            CommonMethod.ClonePropertiesTo(this, target);
        }
    }
    public class SubTitleConfig
    {
        /// <summary>
        /// 正常模式下的字幕显示配置
        /// </summary>
        [XmlElement]
        public TextProperty NormalMode
        { get; set; }

        /// <summary>
        /// 微模式下字幕显示
        /// </summary>
        [XmlElement]
        public TextProperty SmallMode
        { get; set; }

        [XmlElement]
        public AclData Accelerater
        { get; set; }

        [XmlElement]
        public bool IsSmall
        { get; set; }

        private static SubTitleConfig instance;
        public static SubTitleConfig Instance
        {
            get { return SubTitleConfig.instance; }
        }

        /// <summary>
        /// Runs once, before the type is first used; Instance then holds whatever Load returned,
        /// either the file's contents or defaults.
        /// </summary>
        static SubTitleConfig()
        {
            instance = Load();
        }

        private SubTitleConfig()
        {
            // A new instance made in Load's catch path therefore starts with the small layout
            // selected.
            IsSmall = true;
        }

        private static SubTitleConfig Load()
        {
            try
            {
                String sFile = PathAndFileName.GetUserPathFile("subtitleconfig.xml");

                XmlSerializer xs = new XmlSerializer(typeof(SubTitleConfig));
                
                using (XmlReader reader = XmlReader.Create(sFile))
                {
                    var value = (SubTitleConfig)xs.Deserialize(reader);

                    reader.Close();

                    // Sections missing from the file come back null, and each Init call fills only
                    // a null section, so values the file did contain are kept; a file holding only
                    // NormalMode gets default SmallMode and Accelerater.
                    value.InitNormalMode();
                    value.InitSmallMode();
                    value.InitAccelerater();

                    return value;
                }
            }
            catch (Exception e)
            {
                // Missing file, bad XML or an exception from an Init call all land here; defaults
                // are used in memory and the file is left as it was.
                var value = new SubTitleConfig();
                value.SetDefaultValue();

                LoggerMgr.Instance.WriteLine("读取配置文件失败,原因:" + e.ToString() + ".使用默认设置");

                return value;
            }
        }

        public void Save()
        {
            try
            {
                String sFile = PathAndFileName.GetUserPathFile("subtitleconfig.xml");

                XmlSerializer xs = new XmlSerializer(typeof(SubTitleConfig));
                // XmlWriter.Create replaces any existing file at that path.
                XmlWriter writer = XmlWriter.Create(sFile);

                xs.Serialize(writer, this);
                writer.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show("保存设置出错");
                LoggerMgr.Instance.WriteLine("保存设置出错,原因:" + e.ToString());
            }
        }

        public void SetDefaultValue()
        {
            InitNormalMode();
            InitSmallMode();
            InitAccelerater();
        }

        private void InitNormalMode()
        {
            if (NormalMode != null)
                return;

            NormalMode = new TextProperty();
            NormalMode.Alpha = 1.0;
            NormalMode.Background = Colors.Transparent;
            NormalMode.Font = "宋体";
            NormalMode.FontSize = 30;
            NormalMode.ForeColor = Colors.Transparent;
            NormalMode.Speed = 100;
            NormalMode.Theme = "橘色";
            // Places the normal strip 90 units above the bottom of the work area: a work area 1040
            // high gives Top 950.
            NormalMode.Top = SystemParameters.WorkArea.Height - 90;
        }

        private void InitSmallMode()
        {
            if (SmallMode != null)
                return;

            SmallMode = new TextProperty();
            SmallMode.Alpha = 1.0;
            SmallMode.Background = Colors.Black;
            SmallMode.Font = "宋体";
            SmallMode.FontSize = 14;
            SmallMode.ForeColor = Color.FromRgb(255, 192, 0);
            SmallMode.Speed = 65;
            // A 300 by 35 strip in the bottom-right corner of the work area: with 1920 by 1040
            // this gives Left 1620 and Top 1005.
            SmallMode.Top = SystemParameters.WorkArea.Height -35;
            SmallMode.Left = SystemParameters.WorkArea.Width - 300;
            SmallMode.Width = 300;
            SmallMode.Height = 35;
        }

        private void InitAccelerater()
        {
            if (this.Accelerater != null)
                return;

            this.Accelerater = new AclData();
            // The default hotkey is Ctrl+Alt+Q; IsShift stays false.
            this.Accelerater.IsAlt = true;
            this.Accelerater.IsCtrl = true;
            this.Accelerater.Key = System.Windows.Input.Key.Q;

            
        }
    }
}
