using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A data grid: the DataPresenterBase that applications place in XAML.
	/// </summary>
	public class XamDataGrid : DataPresenterBase
	{
	}
}
