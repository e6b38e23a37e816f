using System;
using MoreFoundClass.Analyst;

namespace MoreFoundClass.Data
{
    /// <summary>A watched web page, or a keyword watched through its search page (IsKeyword).</summary>
    public class HttpPage : MoreFoundProperty
    {
        string title = "", url;
        bool isKeyword, addToSubTitle, markKeyword, alertKeyword;
        int priorityLevel;
        object tag;
        HttpLogin httpLogin;
        ReadState readState;
        WatchState watchState;

        public HttpPage() { }
        public HttpPage(Uri uri) { url = uri.AbsoluteUri; }

        public event EventHandler OnDelete;
        public event EventHandler<ValueChangedEventArgs> OnReadStateChange;

        public string Title { get { return title; } set { Set(ref title, value); } }
        public string Url { get { return url; } set { Set(ref url, value); } }
        public bool IsKeyword { get { return isKeyword; } set { Set(ref isKeyword, value); } }
        public bool AddToSubTitle { get { return addToSubTitle; } set { Set(ref addToSubTitle, value); } }
        /// <summary>0 normal; -1 (or any other value) puts the page first in the subtitle.</summary>
        public int PriorityLevel { get { return priorityLevel; } set { Set(ref priorityLevel, value); } }
        /// <summary>Only new text that holds a keyword marks the page unread.</summary>
        public bool MarkKeyword { get { return markKeyword; } set { Set(ref markKeyword, value); } }
        /// <summary>Only new text that holds a keyword is shown as a message.</summary>
        public bool AlertKeyword { get { return alertKeyword; } set { Set(ref alertKeyword, value); } }
        public WatchState WatchState { get { return watchState; } set { Set(ref watchState, value); } }
        public object Tag { get { return tag; } set { Set(ref tag, value); } }
        public HttpLogin HttpLogin { get { return httpLogin; } set { Set(ref httpLogin, value); } }

        public ReadState ReadState
        {
            get { return readState; }
            set
            {
                if (Set(ref readState, value))
                    OnReadStateChange?.Invoke(this, new ValueChangedEventArgs(value));
            }
        }

        public TSObservableCollection<HtmlImageNode> SimilarContent { get; } = new TSObservableCollection<HtmlImageNode>();

        public AnalystComparer AnalystComparer { get; } = new AnalystComparer();

        public void ClonePropertiesTo(HttpPage target)
        {
            CommonMethod.ClonePropertiesTo(this, target);
        }

        internal void RaiseDelete()
        {
            OnDelete?.Invoke(this, EventArgs.Empty);
        }
    }
}
