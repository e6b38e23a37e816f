namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A strongly-typed read-only collection of FilterCell objects.
	/// </summary>
	public class FilterCellCollection : CellCollection
	{
		#region Constructor

		internal FilterCellCollection(FilterRecord record)
			: base(record)
		{
		}

		#endregion //Constructor

		#region Base Overrides

		#region CreateCell

		/// <summary>
		/// Makes the base collection create FilterCell instances, which the typed indexers below
		/// rely on.
		/// </summary>
		internal override Cell CreateCell(Field field)
		{
			return new FilterCell(this.Record, field);
		}
		#endregion //CreateCell		
 
		#endregion //Base Overrides

		#region Properties

		/// <summary>
		/// Returns the FilterCell at the specified index.
		/// </summary>
		public FilterCell this[int index]
		{
			get
			{
				// The as cast yields null, not an exception, when the stored cell is not a
				// FilterCell.
				return base[index] as FilterCell;
			}
		}

		/// <summary>
		/// Returns the FilterCell that points to the specified field.
		/// </summary>
		/// <param name="field">A reference to a field that is associated with the FilterCell</param>
		/// <returns>Returns the FilterCell that points to the specified field.</returns>
		public FilterCell this[Field field]
		{
			get
			{
				return base[field] as FilterCell;
			}
		}

		/// <summary>
		/// Returns the FilterCell that points to the specified field.
		/// </summary>
		/// <param name="fieldName">The name of a field that is associated with the FilterCell</param>
		/// <returns>Returns the FilterCell that points to the specified field.</returns>
		public FilterCell this[string fieldName]
		{
			get
			{
				return base[fieldName] as FilterCell;
			}
		}
		#endregion //Properties

		#region Record

		/// <summary>
		/// Returns the <see cref="FilterRecord"/> with which this collection is associated
		/// </summary>
		/// <value>The filter record with which this collection is associated</value>
		new public FilterRecord Record
		{
			get
			{
				// The constructor only accepts a FilterRecord and passes it to the base, so this
				// cast matches that record.
				return (FilterRecord)base.Record;
			}
		}

		#endregion //Record
	}
}
