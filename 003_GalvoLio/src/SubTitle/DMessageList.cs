/*
 * Keeps a doubly linked list whose links are stored in two dependency properties on the items
 * themselves, so the list object holds only the head and tail. The caller passes in the previous
 * and next properties at construction, and every add, pop and remove rewrites those values on the
 * affected item and its neighbours.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalvoLio.SubTitle
{
    public class DMessageList
    {
        private DependencyProperty prevProperty;
        private DependencyProperty nextProperty;

        private DependencyObject HeadItem;
        private DependencyObject TailItem;
        public DMessageList(DependencyProperty prevProperty, DependencyProperty nextProperty)
        {
            this.prevProperty = prevProperty;
            this.nextProperty = nextProperty;
        }

        public bool IsEmpty()
        {
            return HeadItem == null;
        }

        public DependencyObject GetHead()
        {
            return HeadItem;
        }
        public DependencyObject PopHead()
        {
            if (HeadItem == null) return null;
            DependencyObject result = HeadItem;
            // The popped item's next link is read before it is cleared on the following line.
            HeadItem = (DependencyObject)result.GetValue(nextProperty);
            result.SetValue(nextProperty, null);

            // Popping the only item leaves both ends null; otherwise the new head still points
            // back at the popped item, so that link is cleared.
            if (HeadItem == null)
            {
                TailItem = null;
            }
            else
            {
                HeadItem.SetValue(prevProperty, null);
            }
            return result;
        }
        public void AddHead(DependencyObject ob)
        {
            if (ob == null) return;
            if (HeadItem == null)
            {
                TailItem = ob;
            }
            else
            {
                ob.SetValue(nextProperty, HeadItem);
                HeadItem.SetValue(prevProperty, ob);
            }
            HeadItem = ob;

        }
        public void AddTail(DependencyObject ob)
        {
            if (ob == null) return;
            if (HeadItem == null)
            {
                HeadItem = ob;
            }
            else
            {
                TailItem.SetValue(nextProperty, ob);
                ob.SetValue(prevProperty, TailItem);

            }
            TailItem = ob;
        }
        public void Remove(DependencyObject ob)
        {
            if (ob == null) return;
            // The neighbours are found through the item's own links and then joined to each other;
            // with A, B, C, removing B sets A's next to C and C's previous to A.
            DependencyObject prevItem = (DependencyObject)ob.GetValue(prevProperty);
            DependencyObject nextItem = (DependencyObject)ob.GetValue(nextProperty);
            if (prevItem != null)
                prevItem.SetValue(nextProperty, nextItem);
            if (nextItem != null)
                nextItem.SetValue(prevProperty, prevItem);
            // The removed item leaves with no links, so adding it again starts clean.
            ob.SetValue(prevProperty, null);
            ob.SetValue(nextProperty, null);

            // The ends are updated after relinking, so removing the only item sets both ends to
            // null.
            if (ob == HeadItem) { HeadItem = nextItem; }
            if (ob == TailItem) { TailItem = prevItem; }
        }

    }
}
