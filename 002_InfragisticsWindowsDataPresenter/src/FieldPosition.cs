using System;

namespace Infragistics.Windows.DataPresenter
{
	#region FieldPosition Struct




	/// <summary>
	/// Represents a logical row, column, and rowSpan/columnSpan of a field within a <see cref="FieldLayout"/>
	/// </summary>
	/// <remarks>
	///	<para class="body">
	///	Values of the struct are especially interesting when the <see cref="XamDataGrid"/> is in the 
	///	<see cref="DataPresenterBase.ViewDefinition"/> mode of <see cref="ViewDefinitionMode.VersionOne"/>
	///	as these values are calculated. When the <b>ViewDefinitionMode</b> is
	///	<see cref="ViewDefinitionMode.VersionOne"/>, there is no 'anchoring' of a field within a row/column.
	/// </para>
	/// <para class="note">
	/// <b>Note:</b> The <b>Row</b> and <b>Column</b> properties represent the upper/left corner of the field, 
	/// so can be used to determine the 'anchoring' of a field within a cell.
	/// </para>
	/// </remarks>
	/// <seealso cref="ViewDefinitionMode"/>
	/// <seealso cref="DataPresenterBase.ViewDefinition"/>
	/// <seealso cref="FieldLayout.FieldPositions"/>
	/// <seealso cref="XamDataGrid"/>
	/// <seealso cref="XamDataCarousel"/>
	public struct FieldPosition
	{
		#region Member Variables

		private int _column;
		private int _row;
		private int _columnSpan;
		private int _rowSpan;

		#endregion // Member Variables

		#region Constructor
		/// <summary>
		/// Initializes a new <see cref="FieldPosition"/>
		/// </summary>
		/// <param name="column">Column position</param>
		/// <param name="row">Row position</param>
		/// <param name="columnSpan">Column span</param>
		/// <param name="rowSpan">Row span</param>
		public FieldPosition( int column, int row, int columnSpan, int rowSpan )
		{
			_column = column;
			_row = row;

			// Spans of zero or less become 1; for example, spans of (0, -3) give ColumnSpan 1 and
			// RowSpan 1. default(FieldPosition) skips this constructor and keeps spans of 0.
			_columnSpan = columnSpan > 0 ? columnSpan : 1;
			_rowSpan = rowSpan > 0 ? rowSpan : 1;
		}
		#endregion // Constructor

		#region Properties

		#region Row

		/// <summary>
		/// Returns the row
		/// </summary>
		/// <remarks>
		/// <para class="body">Note: This is the row in the 'CSS Grid' representation and is not the index of the row - use the 
		/// <see cref="Record.VisibleIndex"/> for the index.
		/// </para>
		/// </remarks>
		public int Row
		{
			get { return _row; }
		}
		#endregion // Row

		#region Column

		/// <summary>
		/// Returns the column
		/// </summary>
		/// <remarks>
		/// <para class="body">Note: This is the column in the 'CSS Grid' representation and is not the index of the field - use the 
		/// <see cref="Field.Index"/> for the index.
		/// </para>
		/// </remarks>
		public int Column
		{
			get { return _column; }
		}
		#endregion // Column


		#region RowSpan
		/// <summary>
		/// Returns the number of rows that the associated field spans
		/// </summary>
		public int RowSpan
		{
			get { return _rowSpan; }
		} 
		#endregion //RowSpan

		#region ColumnSpan
		/// <summary>
		/// Returns the number of columns that the associated field spans
		/// </summary>
		public int ColumnSpan
		{
			get { return _columnSpan; }
		} 
		#endregion //ColumnSpan

		#endregion // Properties

		#region Methods

		#region Contains
		internal bool Contains(int row, int col)
		{
			// Ranges are half-open: Row 1 with RowSpan 2 covers rows 1 and 2 but not 3. The span
			// check makes a default(FieldPosition), with zero spans, contain nothing.
			return _columnSpan > 0 && _rowSpan > 0 
				&& _row <= row && row < _row + _rowSpan 
				&& _column <= col && col < _column + _columnSpan;
		}
		#endregion //Contains

		#endregion // Methods
	}

	#endregion //FieldPosition Struct
}
