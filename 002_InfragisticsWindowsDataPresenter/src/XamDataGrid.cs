using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A data grid: the DataPresenterBase that applications place in XAML.
	/// </summary>
	public class XamDataGrid : DataPresenterBase
	{
		static XamDataGrid()
		{
			// With no theme resources the grid's template is the plain record list.
			Control.TemplateProperty.OverrideMetadata(typeof(XamDataGrid), new FrameworkPropertyMetadata(RecordListControl.DataPresenterTemplate));
		}

		protected override void OnInitialized(System.EventArgs e)
		{
			base.OnInitialized(e);
			this.VerifyRecordManagerDataSource();
		}
	}
}
