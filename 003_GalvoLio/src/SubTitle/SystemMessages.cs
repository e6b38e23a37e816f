/*
 * Queues system messages in creation order. AddDataItem wraps a payload and its time in a DataItem
 * and appends it to a DMessageList; PopHead takes the oldest one back out.
 */
using System;
using System.Windows;

using GalvoLio.SubTitle;
using MoreFoundClass;
using MoreFoundClass.Data;
using MFProperty=MoreFoundClass.Data.MoreFoundProperty;

namespace GalvoLio.SubTitle
{
    public class SystemMessages
    {
        DMessageList allSystemMessages = new DMessageList(SystemMessages.AllSysPrevProperty, SystemMessages.AllSysNextProperty);

        /// <summary>
        /// Registered as attached DependencyObject properties and handed to DMessageList as its
        /// prev and next properties.
        /// </summary>
        static DependencyProperty AllSysNextProperty = DependencyProperty.RegisterAttached("AllSysNext", typeof(DependencyObject), typeof(SystemMessages));

        static DependencyProperty AllSysPrevProperty = DependencyProperty.RegisterAttached("AllSysPrev", typeof(DependencyObject), typeof(SystemMessages));

        public void AddDataItem(object meta, DateTime createTime)
        {
            DataItem item = new DataItem(meta, createTime);
            allSystemMessages.AddTail(item);
        }

        public DataItem PopHead()
        {
            // The as cast yields null if the head is not a DataItem.
            DataItem item = this.allSystemMessages.PopHead() as DataItem;
            return item;
        }
    }
}
