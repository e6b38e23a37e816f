// Stand-in for the vendor's ribbon tools used by 003's ConfigWindow: a MenuTool (a caption that opens and
// closes its content) holding a GalleryTool of GalleryItems that raises ItemClicked when one is picked.
using System;
using System.Windows.Controls;
using System.Windows.Markup;
using Infragistics.Windows.Ribbon.Events;

[assembly: XmlnsDefinition("http://infragistics.com/Ribbon", "Infragistics.Windows.Ribbon")]

namespace Infragistics.Windows.Ribbon
{
	public class MenuTool : Expander
	{
		public object Caption { get { return Header; } set { Header = value; } }
		public bool IsOpen { get { return IsExpanded; } set { IsExpanded = value; } }
	}

	public class GalleryTool : ListBox
	{
		public string Id { get; set; }
		public event EventHandler<GalleryItemEventArgs> ItemClicked;

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			GalleryItem item = SelectedItem as GalleryItem;
			if (item == null) return;
			SelectedItem = null;
			EventHandler<GalleryItemEventArgs> h = ItemClicked;
			if (h != null) h(this, new GalleryItemEventArgs(item, this));
		}
	}

	public class GalleryItem : ListBoxItem
	{
		public string Text { get { return Content as string; } set { Content = value; } }
	}
}

namespace Infragistics.Windows.Ribbon.Events
{
	public class GalleryItemEventArgs : EventArgs
	{
		public GalleryItemEventArgs(GalleryItem item, GalleryTool galleryTool) { Item = item; GalleryTool = galleryTool; }
		public GalleryItem Item { get; private set; }
		public GalleryTool GalleryTool { get; private set; }
	}
}
