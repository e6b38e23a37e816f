using System;

namespace MoreFoundClass.Data
{
    /// <summary>A tip in the balloon list; Image is the address of its icon.</summary>
    public class HtmlTipNode : MoreFoundProperty
    {
        string image;
        TipType tipType;
        public string Image { get { return image; } set { Set(ref image, value); } }
        public TipType TipType { get { return tipType; } set { Set(ref tipType, value); } }
    }

    /// <summary>A piece of text of a page, with the link it sits in (null outside links).</summary>
    public class HtmlNodeText : HtmlTipNode
    {
        string text, href;
        object tag;
        bool hasKeyword;
        public string Text { get { return text; } set { Set(ref text, value); } }
        public string Href { get { return href; } set { Set(ref href, value); } }
        public object Tag { get { return tag; } set { Set(ref tag, value); } }
        public bool HasKeyword { get { return hasKeyword; } set { Set(ref hasKeyword, value); } }

        internal string Key { get { return Text + "\n" + Href; } }
    }

    /// <summary>A page or keyword the message server recommends; Flag marks it chosen.</summary>
    public class HtmlImageNode : HtmlNodeText
    {
        bool flag;
        public bool Flag { get { return flag; } set { Set(ref flag, value); } }
    }

    public class SystemMessage
    {
        public string Text { get; set; }
        public string Href { get; set; }
        public ReadState ReadState { get; set; }
    }

    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(object newValue) { NewValue = newValue; }
        public object NewValue { get; private set; }
    }
}
