using System;
using System.ComponentModel;

namespace MoreFoundClass.Communication
{
    /// <summary>
    /// 浏览器收藏夹或历史记录中的一条网址
    /// </summary>
    public class UrlRecord : INotifyPropertyChanged
    {
        private bool flag;

        public UrlRecord(string title, Uri url)
        {
            Title = title;
            Url = url;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 是否选中（列表的复选框绑定此值）
        /// </summary>
        public bool Flag
        {
            get { return flag; }
            set
            {
                flag = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Flag"));
            }
        }

        /// <summary>
        /// 附加标记
        /// </summary>
        public bool Tag { get; set; }

        public string Title { get; set; }

        public Uri Url { get; set; }

        /// <summary>
        /// 地址栏自动完成按此文本匹配和显示
        /// </summary>
        public override string ToString()
        {
            return Url.AbsoluteUri;
        }
    }
}
