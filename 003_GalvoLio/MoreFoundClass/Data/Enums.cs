namespace MoreFoundClass.Data
{
    public enum ReadState { Normal, Unread, Read, Completed }

    /// <summary>
    /// A keyword page's tip is a ResTip, a system message's tip an UpdateTip: the tray icon code
    /// names them Keyword and System.
    /// </summary>
    public enum TipType { HrefTip, ResTip, UpdateTip, Keyword = ResTip, System = UpdateTip }

    public enum GroupType { System, Custom, Multi }

    public enum BrowseHabit { Normal, Color, Web }

    public enum WatchState { Watch, Unwatch }
}
