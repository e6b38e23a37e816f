using System.Collections.Generic;

namespace MoreFoundClass.Data
{
    public class HttpGroup : MoreFoundProperty
    {
        string title;
        object tag;

        public HttpGroup(string title, GroupType type)
        {
            this.title = title;
            GroupType = type;
        }

        public string Title { get { return title; } set { Set(ref title, value); } }
        public GroupType GroupType { get; private set; }
        /// <summary>Whether the group's row is expanded (a bool once the grid has shown it).</summary>
        public object Tag { get { return tag; } set { Set(ref tag, value); } }
        public TSObservableCollection<HttpPage> Items { get; } = new TSObservableCollection<HttpPage>();

        public override string ToString()
        {
            return Title;
        }

        /// <summary>The group's pages by Url.</summary>
        public Dictionary<string, HttpPage> ItemsHash
        {
            get
            {
                var hash = new Dictionary<string, HttpPage>();
                foreach (HttpPage page in Items.ToArray())
                    if (page.Url != null)
                        hash[page.Url] = page;
                return hash;
            }
        }
    }
}
