/*
 * Schedules subtitle items. Each title keeps its own list of unread items, and a separate history
 * list records items already taken so the display can step back and forward. AddDataItem ignores
 * any unique key seen before and files the item under its title. GetNextItem replays history when
 * the current item has a successor there. Otherwise it takes the newest head item across shown
 * titles, preferring priority titles. ShowKeys and PriKeys decide which titles count, and
 * CheckUptodateKeys trims aged entries off the history head.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows;
using MoreFoundClass.Data;

namespace GalvoLio.SubTitle
{
    public class UpdateMessages
    {
        #region 属性
        public int AvailableDuration
        { get; set; }

        #endregion

        /// <summary>
        /// Maps each title to its own DMessageList of unread items, linked through the Update
        /// attached properties; for an unknown title the Hashtable indexer gives null.
        /// </summary>
        Hashtable ProcessKey2Message = new Hashtable();

        /// <summary>
        /// Uses the separate Read properties, so an item can be linked in its title's list and in
        /// this history at once without the links clashing.
        /// </summary>
        DMessageList ReadMessages = new DMessageList(ReadPrevProperty, ReadNextProperty);

        /// <summary>
        /// Every unique key ever accepted; nothing here removes from it, so an item sent again
        /// after RemoveTitle or RemoveLink is still ignored.
        /// </summary>
        HashSet<String> allDataKeys = new HashSet<string>();

        static DependencyProperty UpdatePrevProperty = DependencyProperty.RegisterAttached("UpdatePrev",
            typeof(DependencyObject),typeof(UpdateMessages));
        static DependencyProperty UpdateNextProperty = DependencyProperty.RegisterAttached("UpdateNext",
            typeof(DependencyObject),typeof(UpdateMessages));
        static DependencyProperty ReadNextProperty = DependencyProperty.RegisterAttached("ReadNext",
            typeof(DependencyObject),typeof(UpdateMessages));
        static DependencyProperty ReadPrevProperty = DependencyProperty.RegisterAttached("ReadPrev",
            typeof(DependencyObject),typeof(UpdateMessages));

        List<String> ShowKeys = new List<string>();
        List<string> PriKeys = new List<string>();

        public void AddDataItem(String title,Object meta, String uniquekey,DateTime createTime,string link)
        {
            if (allDataKeys.Contains(uniquekey))
                return;
            if(!ProcessKey2Message.Contains(title))
                ProcessKey2Message.Add(title, new DMessageList(UpdatePrevProperty,UpdateNextProperty));

            DataItem item = new DataItem(title,meta, createTime, uniquekey,link);
            allDataKeys.Add(uniquekey);

            DMessageList ml = ProcessKey2Message[title] as DMessageList;
            ml.AddHead(item);
        }

        public DataItem GetNextItem(FrameworkElement ui)
        {
            if (ui!=null)
            {
                var itemData = DataItem.GetDataItem(ui);
                if (itemData != null)
                {
                    // If the displayed item already has a successor in the history, moving forward
                    // replays that item and leaves the unread lists untouched.
                    var nextdata = (DataItem)itemData.GetValue(ReadNextProperty);
                    if (nextdata != null)
                    {
                        return nextdata;
                    }
                }
            }
            return GetUnReadNextItem();
        }

        public DataItem GetNextItem(DataItem item)
        {
            if (item != null)
            {
                var nextdata = (DataItem)item.GetValue(ReadNextProperty);
                if (nextdata != null)
                {
                    return nextdata;
                }
            }
            return GetUnReadNextItem();
        }

        DataItem GetUnReadNextItem()
        {
            String nexkey = null;
            DataItem nextdata;
            DateTime latest = DateTime.MinValue;
            
            // First pass: among priority titles that are also shown, take the one whose head has
            // the newest CreateTime; heads at 10:00 and 10:05 pick the 10:05 title, and equal
            // times keep the earlier title in PriKeys.
            for(int i=0;i<PriKeys.Count;i++)
            {
                if (!ShowKeys.Contains(PriKeys[i]))
                    continue;
                DMessageList ml = ProcessKey2Message[PriKeys[i]] as DMessageList;
                if(ml!=null)
                {
                    nextdata = ml.GetHead() as DataItem;
                    if (nextdata != null && nextdata.CreateTime > latest)
                    {
                        nexkey = PriKeys[i];
                        latest = nextdata.CreateTime;
                    }
                }
            }

            // Second pass runs only when no shown priority title has an item. The comparison is
            // strictly greater than DateTime.MinValue, so an item whose CreateTime is MinValue is
            // never picked.
            latest = DateTime.MinValue;
            if(nexkey == null)
            {
                for (int i = 0; i < ShowKeys.Count; i++)
                {
                    DMessageList ml = ProcessKey2Message[ShowKeys[i]] as DMessageList;
                    if (ml != null)
                    {
                        nextdata = ml.GetHead() as DataItem;
                        if (nextdata != null && nextdata.CreateTime > latest)
                        {
                            nexkey = ShowKeys[i];
                            latest = nextdata.CreateTime;
                        }
                    }
                }
            }

            if (nexkey != null)
            {
                // The item leaves its title's list here; it joins the history only through
                // AddToRead.
                nextdata = (ProcessKey2Message[nexkey] as DMessageList).PopHead() as DataItem;
                
                if (PriKeys.Contains(nexkey))
                {
                    nextdata.NeedPrefix = true;
                }

                return nextdata;
            }

            return null;
        }

        public DataItem GetPrevItem(FrameworkElement ui)
        {
            if (ui == null)
                return null;

            DataItem itemData = DataItem.GetDataItem(ui);

            if (itemData != null)
                return (DataItem)itemData.GetValue(ReadPrevProperty);
            return null;
        }

        public DataItem GetPrevItem(DataItem item)
        {
            if (item==null)
                return null;
            if(item!=null)
                return (DataItem)item.GetValue(ReadPrevProperty);
            return null;
        }

        public void AddToRead(DataItem item)
        {
            if (item == null)
                return;

            //判断item是否存在于队列
            DataItem updatePrev = (DataItem)item.GetValue(ReadPrevProperty);
            DataItem updatenext = (DataItem)item.GetValue(ReadNextProperty);

            // An item with neither read link is treated as not yet in the history and is appended
            // at its tail; an item with a link keeps its place.
            if(updatePrev == null && updatenext == null)
                ReadMessages.AddTail(item);
        }

        public void AddTitle(String title,int priority)
        {
            // Only priority 1 marks a title here, and other values never unmark it, whereas
            // SetTitlePriority treats 0 as none and any other value as priority.
            if (priority == 1 && !PriKeys.Contains(title))
            {
                PriKeys.Add(title);
            }
            
            if (ProcessKey2Message.Contains(title))
                return;
            
            ProcessKey2Message.Add(title, new DMessageList(UpdatePrevProperty,UpdateNextProperty));
        }

        public void RemoveTitle(String title)
        {
            // Dropping the list discards the title's unread items, but their keys stay in
            // allDataKeys.
            ProcessKey2Message.Remove(title);
            ShowKeys.Remove(title);
            PriKeys.Remove(title);
        }

        public void SetTitlePriority(String title,int priority)
        {
            if (priority == 0)
                PriKeys.Remove(title);
            else if (!PriKeys.Contains(title))
                PriKeys.Add(title);
            LoggerMgr.Instance.WriteLine("修改" + title.ToString() + "的优先级：" + priority.ToString());
        }

        public void ShowTitle(String title)
        {
            if(!ShowKeys.Contains(title))
                ShowKeys.Add(title);
            LoggerMgr.Instance.WriteLine("显示" + title.ToString());
        }

        public void HideTitle(String title)
        {
            ShowKeys.Remove(title);
            LoggerMgr.Instance.WriteLine("隐藏" + title.ToString());
        }

        public void RemoveLink(String title,String link)
        {
            List<DataItem> todeleteItems = new List<DataItem>();
            

            // The title must already have a list, since ml is used without a null check. Matches
            // are collected during the walk and removed afterwards, so Remove never changes links
            // the loop still follows.
            DMessageList ml = ProcessKey2Message[title] as DMessageList;
            var item = ml.GetHead() as DataItem;
            while(item!=null)
            {
                var nextItem = (DataItem)item.GetValue(UpdateNextProperty);

                if (item.Link == link)
                {
                    todeleteItems.Add(item);
                }

                item = nextItem;
            }

            foreach (var toDelete in todeleteItems)
            { 
                ml.Remove(toDelete);
            }
        }

        public void CheckUptodateKeys()
        {
            DataItem head;

            while (true)
            {
                head = ReadMessages.GetHead() as DataItem;
                if (head == null)
                    return;

                DateTime now = DateTime.Now;
                // History items are dropped from the head until one is younger than
                // AvailableDuration seconds; with 60, a head created 90 s ago is popped, one
                // created 30 s ago stops the loop, and anything after it stays even if older.
                if (TimeSpan.FromTicks(now.Ticks - head.CreateTime.Ticks).TotalSeconds < AvailableDuration)
                {
                    return;
                }

                ReadMessages.PopHead();
            }
        }
    }
}
