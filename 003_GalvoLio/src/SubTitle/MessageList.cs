/*
 * Singly linked queue that keeps each item's successor in a caller-chosen attached dependency
 * property, so no wrapper nodes are needed. Head and tail references make AddTail and PopHead
 * constant time.
 */
using System.Windows;

namespace GalvoLio.SubTitle
{
    public class MessageList
    {
        DependencyProperty nextProperty;
        public MessageList(DependencyProperty nextProperty)
        {
            this.nextProperty = nextProperty;
        }

        public bool IsEmpty()
        {
            return HeadItem == null;
        }

        DependencyObject HeadItem = null, TailItem = null;

        public DependencyObject GetHead()
        {
            return HeadItem;
        }

        public DependencyObject PopHead()
        {
            if (HeadItem == null)
                return null;
            DependencyObject item = HeadItem;
            HeadItem = (DependencyObject)item.GetValue(nextProperty);
            // Clearing the link detaches the popped item, so appending it later does not bring its
            // old successors along.
            item.SetValue(nextProperty, null);
            if (HeadItem == null)
                TailItem = null;
            return item;
        }

        public void AddTail(DependencyObject ob)
        {
            if (ob == null)
                return;
            if (HeadItem == null)
                HeadItem = ob;
            else
                TailItem.SetValue(nextProperty, ob);
            TailItem = ob;
        }

    }
}
