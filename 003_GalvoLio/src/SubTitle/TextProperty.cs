/*
 * XML-serializable subtitle text settings: font, size, colours, speed, opacity, theme name and
 * window bounds. Equals and GetHashCode give value equality over the appearance fields, and
 * ClonePropertiesTo copies values onto another instance.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Media;
using MoreFoundClass.Data;

namespace GalvoLio.SubTitle
{
    /// <summary>
    /// 文本属性
    /// </summary>
    public class TextProperty
    {
        /// <summary>
        /// Each property is written as a child element rather than an attribute.
        /// </summary>
        [XmlElement]
        public string Font
        {
            get;
            set;
        }

        [XmlElement]
        public int FontSize
        {
            get;
            set;
        }

        [XmlElement]
        public Color Background
        {
            get;
            set;
        }

        [XmlElement]
        public Color ForeColor
        {
            get;
            set;
        }

        [XmlElement]
        public int Speed
        {
            get;
            set;
        }

        [XmlElement]
        public double Alpha
        {
            get;
            set;
        }

        /// <summary>
        /// Holds a theme name that ThemeProvider uses as a key into its theme table.
        /// </summary>
        [XmlElement]
        public string Theme
        {
            get;
            set;
        }
        
        /// <summary>
        /// Left, Top, Width and Height are serialized but are not part of Equals.
        /// </summary>
        [XmlElement]
        public double Left
        {
            get;
            set;
        }

        [XmlElement]
        public double Top
        {
            get;
            set;
        }

        [XmlElement]
        public double Width
        {
            get;
            set;
        }

        [XmlElement]
        public double Height
        {
            get;
            set;
        }

        /// <summary>
        /// Compares seven appearance fields only. Two settings that differ only in position or size
        /// count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            TextProperty r=obj as TextProperty;
            if (r == null)
            {
                return false;
            }
            return r.Alpha == this.Alpha
                && r.Background == this.Background
                && r.Font == this.Font
                && r.FontSize == this.FontSize
                && r.ForeColor == this.ForeColor
                && r.Speed == this.Speed
                && r.Theme==this.Theme;
        }

        /// <summary>
        /// Built from fields that Equals compares, so equal settings give equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            // A null Font or Theme hashes as an empty string, so hashing does not throw, and two
            // nulls hash alike just as Equals treats them alike.
            return (Font ?? string.Empty).GetHashCode() ^ FontSize ^ Speed ^ (Theme ?? string.Empty).GetHashCode();
        }

        /// <summary>
        /// Copying goes from this instance into target, and the work is delegated to
        /// CommonMethod.ClonePropertiesTo.
        /// </summary>
        public void ClonePropertiesTo(TextProperty target)
        {
            CommonMethod.ClonePropertiesTo(this, target);
        }
    }
}
