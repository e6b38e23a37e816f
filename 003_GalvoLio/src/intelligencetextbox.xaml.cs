/*
 * Offers autocomplete for a WPF text box. Each text change filters the objects held in Tag, which
 * must be an IEnumerable, by substring match into a popup list of at most MaxRecordCount distinct
 * entries. The user picks one with the arrow keys and Return, or with the mouse. While the popup
 * is open the control captures the mouse for its subtree, so clicks anywhere arrive here; losing
 * capture closes the popup. Picking an entry sets prevent before writing the entry's ToString into
 * the box, so the resulting TextChanged does not reopen the list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GalvoLio
{
    /// <summary>
    /// IntelligenceTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class IntelligenceTextBox
    {
        /// <summary>
        /// 最大候选记录数量
        /// </summary>
        public int MaxRecordCount { get; set; }
        /// <summary>
        /// 是否抑制重现候选列表
        /// </summary>
        private bool prevent;
        /// <summary>
        /// Backs the public Text property; it is registered without metadata, so its default value
        /// is null.
        /// </summary>
        private static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
                                                                                               typeof(string),
                                                                                               typeof(IntelligenceTextBox));

        /// <summary>
        /// Holds the list item containers that already carry the hover and click handlers, so
        /// repeated generator status changes never subscribe the same container twice.
        /// </summary>
        private HashSet<ListBoxItem> addAlready = new HashSet<ListBoxItem>();

        /// <summary>
        /// 模拟鼠标事件
        /// </summary>
        /// <param name="dwFlags"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="dwData"></param>
        /// <param name="dwExtraInfo"></param>
        [DllImport("user32.dll")]
        private static extern void mouse_event(uint dwFlags,
                                               uint dx,
                                               uint dy,
                                               uint dwData,
                                               UIntPtr dwExtraInfo);

        /// <summary>
        /// 构造
        /// </summary>
        public IntelligenceTextBox()
        {
            // Allows six suggestions unless a caller sets another limit.
            this.MaxRecordCount = 6;
            InitializeComponent();
            this.TextBoxInput.PreviewKeyDown += this.TextBoxPreviewKeyDown;
            this.TextBoxInput.TextChanged += this.TextBoxTextChanged;
            this.TextBoxInput.KeyDown += this.TextBoxKeyDown;
            // Any loss of capture closes the popup, and PreviewMouseDown on the whole control sees
            // clicks routed here by the subtree capture.
            this.LostMouseCapture += this.DropdownLostMouseCapture;
            this.PreviewMouseDown += this.DropdownPreviewMouseDown;
            this.DataList.ItemContainerGenerator.StatusChanged += this.ItemContainerGenerator_StatusChanged;
        }

        /// <summary>
        /// ItemContainerGenerator_StatusChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Collects every current container so the set below can be trimmed to exactly these.
            List<ListBoxItem> lbitemList = new List<ListBoxItem>();
            for(int i = 0; i < this.DataList.Items.Count; i ++)
            {
                DependencyObject node = this.DataList.ItemContainerGenerator.ContainerFromIndex(i);
                ListBoxItem lbItem = node as ListBoxItem;
                if (lbItem == null)
                {
                    // A container that is not generated yet yields null; the method then stops
                    // without pruning and waits for a later status change in which every index has
                    // a container.
                    return;
                }
                lbitemList.Add(lbItem);
                if (!this.addAlready.Contains(lbItem))
                {
                    lbItem.MouseEnter += this.ListItemMouseEnter;
                    lbItem.PreviewMouseDown += this.ListItemMouseDown;
                    this.addAlready.Add(lbItem);
                }
            }
            // Containers that are no longer in use are let go.
            this.addAlready.IntersectWith(lbitemList);
        }

        /// <summary>
        /// 鼠标按下预处理事件
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">事件属性</param>
        private void DropdownPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Mouse.Captured == this)
            {
                // Releasing capture raises LostMouseCapture, which closes the popup.
                Mouse.Capture(null);
                // Injects a left-button press through user32 so the click that capture swallowed
                // reaches whatever lies under the pointer now that capture is gone.
                mouse_event(0x0002, 0, 0, 0, UIntPtr.Zero); // left down
            }
        }

        /// <summary>
        /// 按键预处理事件
        /// </summary>
        /// <param name="sender">事件源对象</param>
        /// <param name="e">按键参数</param>
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (DataList.Items.Count == 0)
            {
                return;
            }
            // Down wraps around: with three items, index 2 goes to 0, and with no selection (-1)
            // it starts at 0.
            if (e.Key == Key.Down)
            {
                if (DataList.SelectedIndex == -1)
                {
                    DataList.SelectedIndex = 0;
                }
                else if (DataList.SelectedIndex == DataList.Items.Count - 1)
                {
                    DataList.SelectedIndex = 0;
                }
                else
                {
                    DataList.SelectedIndex += 1;
                }
            }
            else if (e.Key == Key.Up)
            {
                // Up wraps the other way: with three items, no selection or index 0 both go to 2.
                if (DataList.SelectedIndex == -1)
                {
                    DataList.SelectedIndex = DataList.Items.Count - 1;
                }
                else if (DataList.SelectedIndex == 0)
                {
                    DataList.SelectedIndex = DataList.Items.Count - 1;
                }
                else
                {
                    DataList.SelectedIndex -= 1;
                }
            }
        }

        /// <summary>
        /// 按键按下事件
        /// </summary>
        /// <param name="sender">发送源对象</param>
        /// <param name="e">事件参数</param>
        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (DataList.Items.Count == 0)
            {
                return;
            }
            if (e.Key == Key.Return)
            {
                // Return is left alone unless the popup is open and an entry is highlighted.
                if (!PopList.IsOpen || DataList.SelectedItem == null)
                {
                    return;
                }
                // Must be set before Text changes so TextChangedEventHandler skips exactly this
                // one change instead of filtering again.
                this.prevent = true;
                this.TextBoxInput.Text = DataList.SelectedItem.ToString();
                // Moves the caret after the inserted text so typing continues at the end.
                this.TextBoxInput.CaretIndex = this.TextBoxInput.Text.Length;
                PopList.IsOpen = false;
                Mouse.Capture(null);
                // Marks Return as consumed once it has committed a choice.
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // Escape hides the popup but keeps its entries; the next text change rebuilds
                // them.
                PopList.IsOpen = false;
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// ListItemMouseEnter
        /// </summary>
        /// <param name="sender">发送源对象</param>
        /// <param name="e">事件参数</param>
        private void ListItemMouseEnter(object sender, MouseEventArgs e)
        {
            // Maps the hovered container back to its data item, so the highlight shown is what
            // Return would commit.
            var item = DataList.ItemContainerGenerator.ItemFromContainer(sender as ListBoxItem);
            DataList.SelectedItem = item;
        }

        /// <summary>
        /// ListItemMouseDown
        /// </summary>
        /// <param name="sender">发送源对象</param>
        /// <param name="e">事件参数</param>
        private void ListItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            var item = DataList.ItemContainerGenerator.ItemFromContainer(sender as ListBoxItem);
            this.prevent = true;
            // Commits the clicked entry the same way Return does, with prevent set first.
            this.TextBoxInput.Text = item.ToString();
            this.TextBoxInput.CaretIndex = this.TextBoxInput.Text.Length;
            PopList.IsOpen = false;
            Mouse.Capture(null);
            // Handling the press keeps the list box from acting on this click after the popup has
            // closed.
            e.Handled = true;
        }

        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// 丢失捕获
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">事件参数</param>
        private void DropdownLostMouseCapture(object sender, MouseEventArgs e)
        {
            // Fires whenever capture is lost, including when this control releases capture itself.
            PopList.IsOpen = false;
        }

        /// <summary>
        /// 内容变化
        /// </summary>
        /// <param name="sender">发送源对象</param>
        /// <param name="e">事件参数</param>
        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (prevent)
            {
                // The flag is one-shot: it is cleared on the first change after a programmatic
                // assignment.
                prevent = false;
                return;
            }
            // An empty box shows no suggestions rather than listing every candidate.
            if (this.TextBoxInput.Text == "")
            {
                PopList.IsOpen = false;
                Mouse.Capture(null);
                return;
            }
            var names = new List<object>();
            if (this.Tag != null && this.Tag is IEnumerable)
            {
                IEnumerable collection = this.Tag as IEnumerable;
                foreach (var candidate in collection)
                {
                    // String.IndexOf(string) is case-sensitive, so typing "ab" matches "cabin" but
                    // not "AB"; Contains uses Equals, so repeated candidates appear once.
                    if (candidate.ToString().IndexOf(this.TextBoxInput.Text) >= 0 && !names.Contains(candidate))
                    {
                        names.Add(candidate);
                    }
                    // The check runs after every candidate, matched or not, so with a limit of
                    // zero or below the loop ends after the first candidate, which may still have
                    // been added.
                    if (names.Count >= this.MaxRecordCount)
                    {
                         break;
                    }
                }
            }
            // A new source regenerates the containers, which raises the StatusChanged handler that
            // wires their mouse events.
            this.DataList.ItemsSource = names;
            if (names.Count == 0)
            {
                Mouse.Capture(null);
                PopList.IsOpen = false;
            }
            else
            {
                // Clears the highlight so Return commits nothing until the user moves through the
                // list or hovers an entry.
                this.DataList.SelectedIndex = -1;
                PopList.IsOpen = true;
                // Subtree capture keeps mouse input flowing to the popup list while clicks outside
                // the control are routed here and close the popup.
                Mouse.Capture(this, CaptureMode.SubTree);
            }
        }

    }
}
