/*
 * Declares a summary cell panel that adds only a parameterless constructor to
 * VirtualizingDataRecordCellPanel. It also declares an internal holder that pairs a field and its
 * fixed location with a cell rectangle, a clip rectangle, an element and that element's rectangle.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.Support;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The panel used to parent Summary Cell elements for rendering summary rows.
	/// </summary>
	public class VirtualizingSummaryCellPanel : VirtualizingDataRecordCellPanel
	{
		#region Constructor
		/// <summary>
		/// Constructs an instance of <see cref="VirtualizingSummaryCellPanel"/>.
		/// </summary>		
		public VirtualizingSummaryCellPanel()
			: base() 
		{
		}
		#endregion Constructor	
	}

	/// <summary>
	/// All six values are readonly and set once in the constructor, so a changed cell layout needs
	/// a new instance.
	/// </summary>
	internal class VirtualCellInfo
	{
		internal readonly Rect CellRect;
		internal readonly Field Field;
		internal readonly FixedFieldLocation FixedLocation;
		internal readonly Rect ClipRect;
		internal readonly FrameworkElement Element;
		internal readonly Rect ElementRect;

		/// <summary>
		/// The clip rectangle is the second argument, ahead of the field, which differs from the
		/// order the fields are declared in.
		/// </summary>
		internal VirtualCellInfo(Rect cellRect, Rect clipRect, Field field, FixedFieldLocation fixedLocation, FrameworkElement element, Rect elementRect)
		{
			this.CellRect = cellRect;
			this.ClipRect = clipRect;
			this.Field = field;
			this.FixedLocation = fixedLocation;
			this.Element = element;
			this.ElementRect = elementRect;
		}
	}
}
