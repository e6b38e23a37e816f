using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using Infragistics.Windows.Internal;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Helpers;

using System.Text;



namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
	/// A logical row that represents a data record within a <see cref="DataPresenterBase"/> control.
	/// </summary>
    public class DataRecord : Record, IWeakEventListener
    {
		#region Private Members

		private FieldLayout.LayoutPropertyDescriptorProvider _propertyDescriptorProvider;
		private ExpandableFieldRecordCollection _expandableFieldRecords;
        private CellCollection _cells;
        private object _dataItem;
        private object _dataItemForComparison;
        private int _underlyingDataVersion;
        private int _dataItemIndex;

        private bool _isAddRecord;
        private bool _isDataChanged;
        private bool _isDataChangedSinceLastCommitAttempt;
        private bool _isDeleted;
        private bool _isCommittingChanges;
        private bool _beginEditCalled;
		private bool _isHookedToDataItemPropertyChangedEvent;

		private Field _ignoreChangeNotificationsForField;
		private RecordManager.SortGroupVersionTracker _sortGroupVersionTracker;

		internal static object UndoValueMissing = new object();

		#endregion // Private Members

		#region Internal Methods

		/// <summary>
		/// Returns null when there is no presenter, data source, provider or layout. Root items
		/// that are enumerables are wrapped, and for an add record the InitializeTemplateAddRecord
		/// event is raised.
		/// </summary>
		internal static DataRecord Create( RecordCollectionBase parentCollection, object listObject, bool isAddRecord, int listIndex )
		{
			Debug.Assert( parentCollection != null, "Null ParentCollection in DataRecord.Create." );

			RecordManager	parentRecordManager = parentCollection.ParentRecordManager;
			IEnumerable		dataSource = parentRecordManager.DataSource;
			DataPresenterBase   dataPresenter   = parentCollection.DataPresenter;

			// Without a valid reference to a DataPresenter we can't create a record.
			// Also if there is no data source we can't create any records.
			//
			if ( dataPresenter == null || dataSource == null )
				return null;

			// verify that we're on the UI thread
			// 
			dataPresenter.VerifyAccess();

			FieldLayout			layout				= null;
			FieldLayoutCollection fieldLayouts		= dataPresenter.FieldLayouts;
			bool				wrapListObject = false;

			// enumerable items (other than strings and xml nodes) of the root collection
			// are wrapped so they can be represented by a data record
			//
			if ( !isAddRecord && parentCollection.ParentDataRecord == null &&
				listObject is IEnumerable && !( listObject is string ) && !( listObject is XmlNode ) )
				wrapListObject = true;

			// Wrapping happens before the provider lookup so that the descriptors describe the
			// wrapper rather than the raw enumerable.
			if ( wrapListObject )
				listObject = new EnumerableObjectWrapper( listObject as IEnumerable );

			// If we don't have a list object, e.g. for the add record, we use one from the 
			// unsorted list to obtain the property descriptors
			//
			object itemForProvider = listObject;

			if (itemForProvider == null && isAddRecord && parentRecordManager != null &&
				parentRecordManager.CanGetPropertiesFromDataSourceWithoutItems == false &&
				parentRecordManager.Unsorted.Count > 0)
			{
				// With no item of its own and a source that cannot describe its properties without
				// items, the first unsorted record's item stands in so a provider can still be
				// found.
				itemForProvider = parentRecordManager.Unsorted[0].DataItem;
			}

			PropertyDescriptorProvider currentProvider = fieldLayouts.GetPropertyDescriptorProvider( itemForProvider, dataSource );

			if ( currentProvider == null )
				return null;


			// if there are no field layouts defined, get the default layout for the
			// item or use the parent collection's field layout for the add record
			//
			if ( fieldLayouts.Count == 0 )
			{
				layout = fieldLayouts.GetDefaultLayoutForItem( listObject, dataSource, parentCollection, currentProvider );

				if ( layout == null && isAddRecord )
					layout = parentCollection.FieldLayout;
			}

			// allow the field layout to be modified
			AssigningFieldLayoutToItemEventArgs assigningFieldLayoutArgs = new AssigningFieldLayoutToItemEventArgs( listObject, dataSource, layout, isAddRecord,
				dataPresenter, parentCollection, currentProvider, listIndex );

			dataPresenter.RaiseAssigningFieldLayoutToItem( assigningFieldLayoutArgs );
			layout = assigningFieldLayoutArgs.FieldLayout;

			// if we do not have a layout, we can't create a record
			// 
			if ( layout == null )
				return null;

			// initialize the fields for that layout if that has not been done yet
			//
			if ( !layout.AreFieldsInitialized )
				layout.InitializeFields( listObject, dataSource, parentCollection, currentProvider );

			// get the relevant property descriptor collections
			//
			FieldLayout.LayoutPropertyDescriptorProvider provider = layout.GetProvider( currentProvider );

			if ( provider == null )
			{
				// if this is the add record, see if we can get the provider from 
				// an existing record
				if ( isAddRecord && parentCollection.SparseArray.Count > 0 )
				{
					// For the add record the provider is borrowed from the first record already in
					// the collection, because the add record may carry no item to derive one from.
					DataRecord existingRecordInCollection = parentCollection.SparseArray.GetItem( 0, true ) as DataRecord;

					if ( existingRecordInCollection != null )
						provider = existingRecordInCollection._propertyDescriptorProvider;
				}

				if ( provider == null )
					return null;
			}

			// The compatibility check runs only when a handler explicitly replaced the layout and
			// the layout has not yet cached this provider; an incompatible item throws instead of
			// returning null.
			if ( assigningFieldLayoutArgs.IsFieldLayoutExplicitlySet && !layout.IsProviderCached( currentProvider ) )
			{
				if ( false == assigningFieldLayoutArgs.FieldLayout.IsListObjectCompatible( listObject, dataSource, true, currentProvider ) )
				{
					// if the fieldlayout does not support the item, throw an exception
					throw new ArgumentException( DataPresenterBase.GetString("LE_ArgumentException_27"), "FieldLayout" );
				}
			}

			layout.OnDataRecordLoaded();

            // Merge any XmlNodePropertyDescriptors from the node into
            // the provider we're using.
            // 
            XmlNodePropertyDescriptorProvider xmlProvider = provider.Provider as XmlNodePropertyDescriptorProvider;

            if ( xmlProvider != null )
            {
                XmlNode xmlNode = listObject as XmlNode;
                if ( xmlNode != null )
                    xmlProvider.MergePropertiesFromNode( xmlNode );
            }

			// Listen for sort/group version changes of the field layout.
			//
			RecordManager.SortGroupVersionTracker sortGroupTracker = parentRecordManager.TrackSortGroupVersionNumberChanges( layout );

			// create the record
			//
			DataRecord	dataRecord = new DataRecord( layout, provider, parentCollection, listObject, isAddRecord, sortGroupTracker );

			if ( isAddRecord )
				dataPresenter.RaiseInitializeTemplateAddRecord( dataRecord );

			return dataRecord;
		}

		internal static void CreateTemplateDataRecord( FieldLayout fieldLayout, out DataRecord createdTemplateRecord )
		{
			RecordCollectionBase templateRecords = fieldLayout.DataPresenter.FieldLayouts.TemplateDataRecords;

			// The template record is never filtered, and it is added to the shared template
			// collection of the field layouts.
			createdTemplateRecord = new TemplateDataRecord( fieldLayout, templateRecords );
			createdTemplateRecord._cachedFilterState = FilterState.NeverFilter;

			templateRecords.AddRecord( createdTemplateRecord );
		}

		#endregion //Internal Methods

		#region Constructors

		private DataRecord( FieldLayout layout, FieldLayout.LayoutPropertyDescriptorProvider provider, RecordCollectionBase parentCollection,
			object listObject, bool isAddRecord, RecordManager.SortGroupVersionTracker sortGroupVersionTracker )
			: base( layout, parentCollection )
		{
			// initialize the data
			//
			this._underlyingDataVersion = this.ParentCollection.ParentRecordManager.UnderlyingDataVersion;
			this._propertyDescriptorProvider = provider;
			this._isAddRecord            = isAddRecord;
			this._sortGroupVersionTracker = sortGroupVersionTracker;

			this.SetDataItemHelper( listObject );
		}

		internal DataRecord( FieldLayout layout, RecordCollectionBase parentCollection )
			: this( layout, null, parentCollection, null, false, null )
		{
		}

		#endregion //Constructors

		#region Base class overrides

		#region CanDelete

		internal override bool CanDelete
		{
			get
			{
				// An add record can be deleted only once it holds a real item.
				if ( this.IsAddRecord )
					return _dataItem != null;

                FieldLayout fieldLayout = this.FieldLayout;
                if (fieldLayout == null)
                    return false;

				RecordManager recordManager = null;
				if ( this.ParentCollection != null )
					recordManager = this.ParentCollection.ParentRecordManager;
				
				if (recordManager == null)
					return false;

				return fieldLayout.AllowDeleteResolved && recordManager.DataSourceAllowsDelete;
			}
		}

		#endregion //CanDelete

		#region ChildRecordsInternal

		internal override RecordCollectionBase ChildRecordsInternal
		{
			get { return this.ChildRecords; }
		}

		#endregion //ChildRecordsInternal

		#region CloneAssociatedRecordSettings
		internal override void CloneAssociatedRecordSettings(Record associatedRecord, IExportOptions options)
		{
			base.CloneAssociatedRecordSettings(associatedRecord, options);

			DataRecord associatedDataRecord = associatedRecord as DataRecord;

			// This should not cause the cell collection to be allocated.
			//
			if (null != associatedDataRecord && null != associatedDataRecord._cells)
				this.Cells.CloneAssociatedCellSettings(associatedDataRecord.Cells);
		}
		#endregion //CloneAssociatedRecordSettings

		#region CreateRecordPresenter

		internal override RecordPresenter CreateRecordPresenter()
		{
			return new DataRecordPresenter();
		}

		#endregion // CreateRecordPresenter

		#region EnsureFiltersEvaluated
		internal override void EnsureFiltersEvaluated()
		{
			if (FilterState.NeverFilter != _cachedFilterState)
			{
				RecordCollectionBase parentCollection = this.ParentCollection;

				if (parentCollection != null)
				{
					ViewableRecordCollection viewableRecords = parentCollection.ViewableRecords;

					// The lowest bit of the cached filter state is tested only after the viewable
					// records report that they re-evaluated their filters; only then is this
					// record re-evaluated.
					if (viewableRecords != null && viewableRecords.EnsureFiltersEvaluated() && 0 != (1 & (byte)_cachedFilterState))
					{
						// now that the filters are up to date make sure this record itself is up to date
						ApplyFiltersHelper();
					}
				}
			}
		}
		#endregion //EnsureFiltersEvaluated

		#region GetAssociatedRecord
		/// <summary>
		/// Gets the record associated with this record.
		/// </summary>
		/// <returns>An instance of a <see cref="Record"/> or null.</returns>
		public override Record GetAssociatedRecord()
		{
			return this.ParentCollection.ParentRecordManager.GetAssociatedRecordInternal( this );
		}
		#endregion //GetAssociatedRecord

		#region HasChildren

		/// <summary>
		/// Gets a value indicating if this data record has child records.
		/// </summary>
		public override bool HasChildren
		{
			get
			{
				if ( !this.HasExpandableFieldRecords )				
					return false;

				ExpandableFieldRecordCollection expandableFieldRecords = this.ChildRecords;

				for ( int i = 0; i < expandableFieldRecords.Count; i++ )
				{
					ExpandableFieldRecord expandableFieldRecord = expandableFieldRecords[i];
					// A child record counts as soon as its field is not expandable by default,
					// even if it holds no data.
					if (false == expandableFieldRecord.Field.IsExpandableByDefault || expandableFieldRecord.HasChildrenInternal)
						return true;
				}

				return false;
			}
		}
		#endregion //HasChildren

		#region HasChildrenInternal

		internal override bool HasChildrenInternal
		{
			get
			{
				return this.HasExpandableFieldRecords;
			}
		}

		#endregion // HasChildrenInternal

		#region HasChildData

		internal override bool HasChildData
		{
			get 
			{ 
				if (this.IsExpanded)
					return base.HasChildData;

				return this.HasExpandableFieldRecords;
			}
		}

        #endregion //HasChildData

		#region IsDataRecord
		internal override bool IsDataRecord
		{
			// do not list the add-record template as a data record
			get { return !this.IsAddRecordTemplate; }
		}
		#endregion //IsDataRecord

		#region IsIndexValid
		internal override bool IsIndexValid
		{
			get
			{
				if (this.IsAddRecordTemplate)
					return true;

				return base.IsIndexValid;
			}
		}
		#endregion //IsIndexValid

		#region IsOnTopWhenFixed

		internal override bool IsOnTopWhenFixed
		{
			get
			{
				// The add record may be on top regardless of fixed.
				//
				if (this.IsAddRecord)
					return this.ParentCollection.ViewableRecords.IsAddRecordOnTop;

				return base.IsOnTopWhenFixed;
			}
		}

		#endregion // IsOnTopWhenFixed

		#region IsSelectable
		protected internal override bool IsSelectable
		{
			get
			{
				if (this.IsAddRecordTemplate)
					return false;

				return base.IsSelectable;
			}
		} 
		#endregion //IsSelectable

		#region IsSpecialRecord

		/// <summary>
		/// Returns true if the record is an Add-Record and is not actively being committed.
		/// </summary>
		/// <seealso cref="Record.IsSpecialRecord"/>
		public override bool IsSpecialRecord
		{
			get
			{
				return this._isAddRecord && !this._isCommittingChanges;
			}
		}

		#endregion //IsSpecialRecord

		#region IsStillValid
		internal override bool IsStillValid
		{
			get
			{
				if ( _isDeleted )
					return false;

				return base.IsStillValid;
			}
		}
		#endregion //IsStillValid

		#region OnAssociatedRecordPresenterChanged
		internal override void OnAssociatedRecordPresenterChanged()
		{
		}

		#endregion //OnAssociatedRecordPresenterChanged


		#region RecordType

		/// <summary>
		/// Returns <b>RecordType.DataRecord</b>.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override RecordType RecordType
		{
			get { return RecordType.DataRecord; }
		}

		#endregion //RecordType

		#region ShouldCollapseCell
		internal override bool ShouldCollapseCell(Field field)
		{
			// If the field doesn't belong to the field layout of the record (e.g. add record template) then we should
			// not force it to be collapsed.
			//
			if (field == null || field.Index < 0)
				return false;

			if (this.IsAddRecord)
				return false;

			var fieldLayout = field.Owner;

			// Also check if the field layout supports collapsing of blank cells.
			// 
			if ( null == fieldLayout || !fieldLayout.IsEmptyCellCollapsingSupportedByView )
				return false;

			if ( !this.ShouldCollapseEmptyCellsResolved )
				return false;

			if ( ! field.CollapseWhenEmptyResolved )
				return false;

			bool shouldBeCollapsed = false;

			// determine if the value of the cell is either null, zero or an empty string. If it is 
			// then return true to hide the data.
			object value = this.GetCellValue( field, CellValueType.EditAsType );

			if( null == value || value is System.DBNull )
			{
				shouldBeCollapsed = true;
			}
			else
			{
				System.Type typeofValue = value.GetType();

                System.Type typeUnderlying = Nullable.GetUnderlyingType(typeofValue) ?? typeofValue;

                // The check runs only when the runtime type equals its underlying type. A boxed
                // Nullable always unboxes to its underlying type, so for a non-null value this
                // branch is always taken.
                if ((typeofValue == typeUnderlying))
                {
                    if (typeUnderlying == typeof(double) ||
                        typeUnderlying == typeof(float))
                    {
                        // Float and double are compared as double so that both zero and NaN count
                        // as empty; for example 0.0f and double.NaN both collapse.
                        double doubleValue = (double)CoreUtilities.ConvertDataValue(value, typeof(double), null, null);

                        shouldBeCollapsed = (0 == doubleValue || double.IsNaN(doubleValue));
                    }
                    else if (Utilities.IsNumericType(typeUnderlying))
                        shouldBeCollapsed = object.Equals(0m, CoreUtilities.ConvertDataValue(value, typeof(decimal), null, null));
                    else
                    {
                        string stringValue = value as string;
                        if (null == stringValue)
                            stringValue = value.ToString();

                        if (null != stringValue)
                            shouldBeCollapsed = stringValue.Trim().Length == 0;
                    }
                }
            }

			return shouldBeCollapsed;
		}
		#endregion //ShouldCollapseCell

		#region ShouldCollapseEmptyCellsResolved

		/// <summary>
		/// Returns the resolved value of the <see cref="Record.ShouldCollapseEmptyCells"/> property, which
		/// defaults to the setting of the current view.
		/// </summary>
		/// <value>Returns <b>bool</b>.</value>
		public override bool ShouldCollapseEmptyCellsResolved
		{
			get
			{
				// use the IsEmptyCellCollapsingSupportedByView property to determine if 
				// collapsing of empty cells is supported by the current view.
				// 
				if ( null == this.FieldLayout || !this.FieldLayout.IsEmptyCellCollapsingSupportedByView )
					return false;

				if (this.IsSpecialRecord)
					return false;

				bool defaultValue = false;
				if ( null != this.FieldLayout.DataPresenter
					&& null != this.FieldLayout.DataPresenter.CurrentViewInternal )
				{
					defaultValue = this.FieldLayout.DataPresenter.CurrentViewInternal.DefaultShouldCollapseEmptyCells;
				}

				if (null != this.ShouldCollapseEmptyCells)
					defaultValue = ShouldCollapseEmptyCells.Value;

				return defaultValue;
			}
		}

		#endregion //ShouldCollapseEmptyCellsResolved

		#region SortChildren
		internal override void SortChildren()
		{
			// Override base implementation as that would only force the child 
			// collection to get allocated. There is no point in doing this for 
			// data records.
		}
		#endregion //SortChildren

		#region ToggleContainingCardCollapsedState

		internal override bool ToggleContainingCardCollapsedState(bool addToUndo)
		{
			DataPresenterBase dataPresenter = this.DataPresenter;
			if (dataPresenter == null)
				return false;

			// Toggle the collapsed state of whichever card record this data record is in.
			// 
			bool? isCardCollapsed = this.IsContainingCardCollapsed;
			if (isCardCollapsed != null)
			{
				// the value is kept null unless it is explicitly set
				this.IsContainingCardCollapsed = null;
			}
			else if (this.FieldLayout != null && this.FieldLayout.DataPresenter != null &&
				this.FieldLayout.DataPresenter.CurrentViewInternal != null)
			{
				this.IsContainingCardCollapsed = !this.FieldLayout.DataPresenter.CurrentViewInternal.DefaultShouldCollapseCards;
			}
			else
				this.IsContainingCardCollapsed = null;

			return true;
		}

		#endregion // ToggleContainingCardCollapsedState

		#region ToggleContainingCardEmptyCellsCollapsedState

		internal override bool ToggleContainingCardEmptyCellsCollapsedState(bool addToUndo)
		{
			DataPresenterBase dataPresenter = this.DataPresenter;
			if ( null == dataPresenter )
				return false;

			bool? currentValue = this.ShouldCollapseEmptyCells;
			if ( null != currentValue )
			{
				// the value is kept null unless it is explicitly set
				this.ShouldCollapseEmptyCells = null;
			}
			else if ( null != this.FieldLayout && null != this.FieldLayout.DataPresenter &&
				null != this.FieldLayout.DataPresenter.CurrentViewInternal )
			{
				this.ShouldCollapseEmptyCells = ! this.FieldLayout.DataPresenter.CurrentViewInternal.DefaultShouldCollapseEmptyCells;
			}
			else
				this.ShouldCollapseEmptyCells = null;

			return true;
		} 
		#endregion // ToggleContainingCardEmptyCellsCollapsedState

		#region ToString

		/// <summary>
		/// Returns a string with the data item index and the value of the primary field.
		/// </summary>
		/// <returns>A string.</returns>
		public override string ToString()
		{
            StringBuilder sb = new StringBuilder();

            sb.Append("DataRecord- ");

            sb.Append(this.DataItemIndex.ToString());

            if (this._isDeleted)
                sb.Append(" --- Deleted --- ");
            else
            {
                Field primaryField = null;
                FieldLayout layout = this.FieldLayout;
                if (null != layout)
                    primaryField = layout.PrimaryField;

                if (null != primaryField)
                {
                    sb.Append(" ");
                    sb.Append(primaryField.Name);
                    sb.Append(": ");
                    object value = this.GetCellValue(primaryField, true);
                    if (null == value)
                        sb.Append("[null]");
                    else
                        sb.Append(value.ToString());
                }
            }

            return sb.ToString();
		}

		#endregion //ToString

		#endregion //Base class overrides

		#region Public Properties

		#region Public

		#region Cells

		/// <summary>
		/// Returns the collection of cells that make up this record.
		/// </summary>
		/// <seealso cref="Cell"/>
		public CellCollection Cells
		{
			get
			{
				if (null == this._cells)
					this._cells = CreateCellCollection();

				return this._cells;
			}
		}

		#endregion //Cells

		#region ChildRecords

		/// <summary>
		/// Accesses the collection of child records directly associated with this record.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ExpandableFieldRecordCollection ChildRecords
		{
			get
			{
				if (null == this._expandableFieldRecords)
				{
					// create the expandable field records
					//
					FieldCollection fields = this.FieldLayout.Fields;

					int expandableFieldCount = fields.ExpandableFieldsCount;

					this._expandableFieldRecords = new ExpandableFieldRecordCollection(this, this.ParentCollection.ParentRecordManager, this.FieldLayout);

					this._expandableFieldRecords.VerifyChildren();
				}

				return this._expandableFieldRecords;
			}
		}

		#endregion //ChildRecords

		#region DataItem

		/// <summary>
		/// Gets the data item associated with this data record.
		/// </summary>
		/// <seealso cref="RecordManager.List"/>
		/// <seealso cref="DataItemIndex"/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataItem
		{
			get
			{
				// avoid getting the item from the list if we already have one and we are in sync
				// with the data provider.
				if (!this.IsAddRecord && !this._isDeleted &&
							(
								this._dataItem == null ||
								this._underlyingDataVersion != this.ParentCollection.ParentRecordManager.UnderlyingDataVersion
								)
							)
				{
					System.Collections.IList list = this.ParentCollection.ParentRecordManager.List;

					if (null != list)
					{
						int index = this.DataItemIndex;

						this._underlyingDataVersion = this.ParentCollection.ParentRecordManager.UnderlyingDataVersion;

						// This is a safety check in case the index is somehow out of bounds of the list.
						//
						if (index >= 0 && index < list.Count)
						{
							this.SetDataItemHelper(list[index]);
						}
					}
				}

				return this._dataItem;
			}
		}

		#endregion //DataItem

		#region DataItemIndex

		/// <summary>
		/// Returns the index of the item in the <see cref="RecordManager.List"/> to which this record is bound.
		/// </summary>
		/// <value>The index of the data item or -1.</value>
		/// <seealso cref="RecordManager.List"/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int DataItemIndex
		{
			get
			{
				if (this._isDeleted)
					return -1;

				if (this.IsAddRecord && this._dataItem == null)
					return -1;

				IList<DataRecord> unsortedRecords = this.ParentCollection.ParentRecordManager.Unsorted;

				// The cached index is trusted only while the unsorted list still holds this exact
				// record at that position; otherwise a linear IndexOf refreshes it, which is -1 if
				// the record is absent.
				if (this._dataItemIndex >= 0 &&
					this._dataItemIndex < unsortedRecords.Count &&
					object.ReferenceEquals(this, unsortedRecords[this._dataItemIndex]))
				{
					return this._dataItemIndex;
				}

				// find the index of this record in the unsorted list
				// and cache it
				this._dataItemIndex = unsortedRecords.IndexOf( this );

				return this._dataItemIndex;
			}
		}

		#endregion //DataItemIndex

		#region DataError

		/// <summary>
		/// Returns the data error for the record only if the <see cref="FieldLayout.SupportDataErrorInfo">SupportDataErrorInfo</see> 
		/// setting on the associated field layout supports record level data errors and the underlying data item for the 
		/// record supports <see cref="IDataErrorInfo"/>; otherwise, returns null.
		/// </summary>
		/// <seealso cref="HasDataError"/>
		public object DataError
		{
			get
			{
				FieldLayout fieldLayout = this.FieldLayout;

				if (fieldLayout != null)
				{
					SupportDataErrorInfo setting = fieldLayout.SupportDataErrorInfoResolved;

					if (setting == SupportDataErrorInfo.RecordsOnly ||
						setting == SupportDataErrorInfo.RecordsAndCells)
					{
						IDataErrorInfo dataErrorInfo = this.GetDataErrorInfo();

						if (dataErrorInfo != null)
							return dataErrorInfo.Error;
					}
				}

				return null;
			}
		}

		#endregion //DataError

		#region HasDataError

		/// <summary>
		/// Returns true if the <see cref="DataError"/> of the record is not null or empty.
		/// </summary>
		/// <seealso cref="DataError"/>
		public bool HasDataError
		{
			get
			{
				return !GridUtilities.IsNullOrEmpty( this.DataError );
			}
		}

		#endregion //HasDataError

		#region HasExpandableFieldRecords

		/// <summary>
		/// Returns true if this record has expandable field records.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasExpandableFieldRecords
		{
			get
			{
				if ( this._expandableFieldRecords != null && this._expandableFieldRecords.Count > 0 )
					return true;

                return this.FieldLayout.Fields.ExpandableFieldsCount > 0;
			}
		}

		#endregion //HasExpandableFieldRecords

		#region IsAddRecord

		/// <summary>
		/// Returns true if this record represents the special add record; otherwise, returns false. 
		/// </summary>
		public bool IsAddRecord
		{
			get { return this._isAddRecord; }
		}

		#endregion //IsAddRecord

		#region IsCellAllocated

		/// <summary>
		/// Indicates if Cell associated with the specified Field is created.
		/// </summary>
		/// <param name="field">The Field to check for.</param>
		/// <returns>Returns true if the Cell associated with the specified Field has already been created; otherwise, returns false.</returns>
		/// <seealso cref="DataRecord.GetCellIfAllocated"/>
		public bool IsCellAllocated( Field field )
		{
			if ( null == this._cells )
				return false;

			return this._cells.IsCellAllocated( field );
		}

		/// <summary>
		/// Indicates if Cell associated with the specified Field index is created.
		/// </summary>
		/// <param name="index">The Field index to check for.</param>
		/// <returns>Returns true if the Cell at the specified index has already been created; otherwise, returns false.</returns>
		/// <seealso cref="DataRecord.GetCellIfAllocated"/>
		public bool IsCellAllocated( int index )
		{
			if ( null == this._cells )
				return false;

			return this._cells.IsCellAllocated( index );
		}

		#endregion //IsCellAllocated

		#region IsDataChanged

		/// <summary>
		/// Identifies if the record has any pending changes that have not been committed to the underlying data item.
		/// </summary>
		/// <seealso cref="Update"/>
		public bool IsDataChanged
		{
			get
			{
				if (this._isDataChanged)
					return true;

				Cell activeCell = this.DataPresenter.ActiveCell;

				return activeCell != null &&
					activeCell.Record == this &&
					activeCell.IsDataChanged;
			}
		}

		#endregion //IsDataChanged

		#region IsDeleted

		/// <summary>
		/// Returns true if the record has been deleted.
		/// </summary>
		public bool IsDeleted
		{
			get { return this._isDeleted; }
		}

		#endregion //IsDeleted

		#region IsFilteredOut

		/// <summary>
		/// Returns true if the record is filtered out because it failed to satisfy the record filters of the manager to which it belongs.
		/// Returns null if it is not known if the record meets the filter criteria. 
		/// </summary>
		public bool? IsFilteredOut
		{
			get { return this.InternalIsFilteredOutNullable_Verify; }
		}

		#endregion //IsFilteredOut

		#endregion //Public

		#region Internal

		internal CellCollection CellsIfAllocated
		{
			get { return this._cells; }
		}

		internal ExpandableFieldRecordCollection ChildRecordsIfAllocated
		{
			get
			{
				return this._expandableFieldRecords;
			}
		}

        internal object DataItemForComparison
        {
            get
            {
				if ( this._dataItem == null )					
					return null;

				if ( this._dataItemForComparison != null )
					return this._dataItemForComparison;

				this._dataItemForComparison = DataRecord.GetObjectForRecordComparision( this._dataItem );

				return this._dataItemForComparison;
            }
        }

		internal object DataItemInternal
		{
			get { return this._dataItem; }
		}

		internal Field IgnoreChangeNotificationsForField
		{
			set
			{
				this._ignoreChangeNotificationsForField = value;
			}
		}

		internal bool IsAddRecordTemplate
		{
			get
			{
				if ( false == this._isAddRecord )
					return false;

				// if the data item is allocated then we are not dealing with a template
				return this._dataItem == null;
			}
		}
		#endregion // Internal

		#region FirstDisplayedCell

		/// <summary>
		/// Returns the first cell displayed for the record.
		/// </summary>
		internal Cell FirstDisplayedCell
		{
			get
			{
				Field field = this.FirstDisplayedField;

				if (field == null)
					return null;

				return this.Cells[field];
			}
		}
		#endregion //FirstDisplayedCell

		#region FirstDisplayedField

		/// <summary>
		/// Returns the first field from the grid field map of the field layout.
		/// </summary>
		internal Field FirstDisplayedField
		{
			get
			{
				FieldLayoutTemplateGenerator generator = this.FieldLayout.StyleGenerator;

				if (generator == null)
					return null;

				return generator.GridFieldMap.GetFirstField();
			}
		}

		#endregion //FirstDisplayedField

		#region LastDisplayedCell

		/// <summary>
		/// Returns the last cell displayed for the record.
		/// </summary>
		internal Cell LastDisplayedCell
		{
			get
			{
				Field field = this.LastDisplayedField;

				if (field == null)
					return null;

				return this.Cells[field];
			}
		}
		#endregion //LastDisplayedCell

		#region LastDisplayedField

		/// <summary>
		/// Returns the last field from the grid field map of the field layout.
		/// </summary>
		internal Field LastDisplayedField
		{
			get
			{
				FieldLayoutTemplateGenerator generator = this.FieldLayout.StyleGenerator;

				if (generator == null)
					return null;

				return generator.GridFieldMap.GetLastField();
			}
		}
		#endregion //LastDisplayedField

		#region PropertyDescriptorProvider

		internal FieldLayout.LayoutPropertyDescriptorProvider PropertyDescriptorProvider
		{
			get { return this._propertyDescriptorProvider; }
		}

		#endregion //PropertyDescriptorProvider

		#region SortIndex

		internal int SortIndex
		{
			get { return this.ParentCollection.ParentRecordManager.Sorted.IndexOf(this); }
		}

		#endregion //SortIndex

		#endregion //Public Properties

		#region Public Methods

		#region CancelUpdate

		/// <summary>
		/// Discards all changes made to the record.
		/// </summary>
		/// <returns>
		/// The return value is false if the operation was explicitly cancelled in 
		/// the <see cref="DataPresenterBase.RecordUpdateCanceling"/> event.
		/// </returns>
		/// <remarks>
		/// <p class="note"><b>Note:</b> If <see cref="IsDataChanged"/> is false, calling this method 
		/// will have no effect.</p>
		/// </remarks>
		/// <seealso cref="Update"/>
		/// <seealso cref="IsDataChanged"/>
		/// <seealso cref="DataPresenterBase.RecordUpdateCanceling"/>
		/// <seealso cref="DataPresenterBase.RecordUpdateCanceled"/>
		public bool CancelUpdate()
		{
			// if the record doesn't have any pending changes, abort
			//
			if ( !this.IsDataChanged )
				return true;

			// raise the RecordUpdateCanceling event, which allows for the update
			// to be cancelled
			//
			RecordUpdateCancelingEventArgs recordUpdateCancelingEventArgs = new RecordUpdateCancelingEventArgs( this );

			this.DataPresenter.RaiseRecordUpdateCanceling( recordUpdateCancelingEventArgs );

			if ( recordUpdateCancelingEventArgs.Cancel )
				return false;

			// revert the changes in the record
			//
			this.CancelEdit();

			this.DataPresenter.RaiseRecordUpdateCanceled( new RecordUpdateCanceledEventArgs( this ) );
			
			return true;
		}

		#endregion //CancelUpdate

		#region GetCellIfAllocated

		/// <summary>
		/// Returns the Cell associated with the specified Field if it has currently been allocated; otherwise, returns null.
		/// </summary>
		/// <param name="field">The Field of interest.</param>
		/// <returns>A <see cref="Cell"/> instance or null if the cell has not allocated.</returns>
		/// <seealso cref="DataRecord.IsCellAllocated(Field)"/>
		public Cell GetCellIfAllocated( Field field )
		{
			if ( null == this._cells )
				return null;

			return this._cells.GetCellIfAllocated( field );
		}
		#endregion //GetCellIfAllocated

		#region GetCellText

		/// <summary>
		/// Returns the string representation of the value of a cell.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> whose value is to be converted to a string.</param>
		/// <returns>Returns string.</returns>
		public string GetCellText( Field field )
		{
			return CellTextConverterInfo.ConvertCellValue( this, field );
		}
		#endregion //GetCellText

		#region GetCellValue

		/// <summary>
		/// Gets the unconverted value of the specified field for this record.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		/// <returns>Returns object.</returns>
		public object GetCellValue( Field field )
		{
			return GetCellValue(field, false);
		}

		/// <summary>
		/// Gets the value of the specified field for this record using the specified <see cref="CellValueType"/>.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> representing the data item property which should be used to get the value.</param>
		/// <param name="cellValueType">A <see cref="CellValueType"/> specifying how the resulting value should be determined.</param>
		/// <exception cref="ArgumentNullException">If field is null.</exception>
		public virtual object GetCellValue(Field field, CellValueType cellValueType)
		{
			if (field == null)
				throw new ArgumentNullException("Field");

			// make sure this record belongs to the same layout as the field
			if (field.Owner != this.FieldLayout)
				throw new ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_28"));

			switch (cellValueType)
			{
				case CellValueType.Raw:
					return GetCellValue(field, false);
				case CellValueType.Converted:
					return GetCellValue(field, true);
				case CellValueType.EditAsType:
					{
						// EditAsType converts only when its type differs from the field's
						// underlying data type; otherwise the converted value is returned as is.
						Type valueType = field.EditAsTypeResolvedUnderlying;
						object value = this.GetCellValue(field, true);

						if (valueType == field.DataTypeUnderlying)
							return value;

						return CoreUtilities.ConvertDataValue(value, valueType, field.ConverterCultureResolved, null);
					}
				default:
					throw new ArgumentOutOfRangeException("cellValueType");
			}
		}

		/// <summary>
		/// Gets the value of the specified field for this record, optionally using the <see cref="Field.Converter"/> if set.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		/// <param name="useConverter"><b>True</b> to use the <see cref="Field.Converter"/> if set; <b>False</b> otherwise.</param>
		/// <exception cref="ArgumentNullException">If field is null.</exception>
		public virtual object GetCellValue(Field field, bool useConverter)
		{
			if (field == null)
				throw new ArgumentNullException("Field");

			FieldLayout layout = this.FieldLayout;

			// make sure this record belongs to the same layout as the field
			//
			if (field.Owner != layout)
				throw new ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_28"));

			object value = this.GetCellValueHelper(field);

			if (useConverter)
				return field.ConvertValue(value, this);

			return value;
		}

		private object GetCellValueHelper(Field field)
		{
			try
			{
				// for the add record template return the cached value
				if (this.IsAddRecordTemplate)
					return this.ParentCollection.ParentRecordManager.GetAddRecordCellData(field);

				if (field.IsUnbound)
				{
					return ((UnboundCell)this.Cells[field]).ValueInternal;
				}

				FieldLayout.LayoutPropertyDescriptorProvider providerFromRecord = this.PropertyDescriptorProvider;

				FieldLayout.FieldDescriptor descriptorForField = null;

				if (providerFromRecord != null)
				{
					descriptorForField = providerFromRecord.GetFieldDescriptor(field);
				}

				if (null != descriptorForField)
					return descriptorForField.PropertyDescriptor.GetValue(this.DataItem);
				else
					return null;
			}
			catch (Exception ex)
			{
				// Read failures are reported through DataError and the read returns null instead
				// of throwing.
				this.DataPresenter.RaiseDataError(this, field, ex, DataErrorOperation.CellValueGet, DataPresenterBase.GetString("DataError_GettCellValue"), true);

				return null;
			}
		}

		#endregion //GetCellValue

		#region GetCellDataError

		/// <summary>
		/// Returns the data error of the underlying data item for the specified field if the field supports data error info.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		/// <returns>The data error or null.</returns>
		public object GetCellDataError( Field field )
		{
			if ( field.SupportDataErrorInfoResolved && !field.IsUnbound )
			{
				IDataErrorInfo dataErrorInfo = this.GetDataErrorInfo();

				if ( dataErrorInfo != null )
					return dataErrorInfo[field.Name];
			}

			return null;
		}

		/// <summary>
		/// Returns true if the cell of the specified field has a data error.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		public bool GetCellHasDataError( Field field )
		{
			object dataError = this.GetCellDataError( field );

			return !GridUtilities.IsNullOrEmpty( dataError );
		}

		#endregion //GetCellDataError

		#region GetDataValueHistory

		/// <summary>
		/// Returns the history of data values for the field with the specified name.
		/// </summary>
		/// <param name="fieldName">The name of the field.</param>
		/// <returns>The list of data values or null.</returns>
		public IList<DataValueInfo> GetDataValueHistory( string fieldName )
		{
			if ( string.IsNullOrEmpty( fieldName ) )
				throw new ArgumentNullException( "fieldName" );

			if ( this.FieldLayout == null )
				return null;

			Field field = this.FieldLayout.Fields[fieldName];

			if ( field != null )
				return this.GetDataValueHistory( field );

			return null;
		}

		/// <summary>
		/// Returns the history of data values for the specified field.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		/// <returns>The list of data values or null.</returns>
		public IList<DataValueInfo> GetDataValueHistory( Field field )
		{
			if ( field == null )
				throw new ArgumentNullException( "field" );

			Cell cell = this.GetCellIfAllocated( field );

			if ( cell != null && field.DataValueChangedNotificationsActiveResolved )
				return cell.DataValueInfoHistoryCache;

			return null;
		}

		#endregion //GetDataValueHistory

		#region GetExportValue

		/// <summary>
		/// Returns the value of the specified field that should be used when exporting.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public object GetExportValue( Field field )
		{
			CellTextConverterInfo converterInfo = CellTextConverterInfo.GetCachedConverter( field );

			if ( converterInfo != null && converterInfo.ShouldExportText )
				return converterInfo.ConvertCellValue( this );

			return this.GetCellValue( field, CellValueType.EditAsType );
		}

		#endregion //GetExportValue

		#region RefreshFilters

		/// <summary>
		/// Re-evaluates the record filters for this record.
		/// </summary>
		public void RefreshFilters()
		{
			this.ApplyFiltersHelper();
		}

		#endregion //RefreshFilters

		#region ResetDataValueHistory

		/// <summary>
		/// Clears the history of data values for all the fields of this record.
		/// </summary>
		/// <param name="recursive">True to also clear the history of the child records.</param>
		public void ResetDataValueHistory( bool recursive )
		{
			if ( this.FieldLayout == null )
				return;

			FieldCollection fields = this.FieldLayout.Fields;

			foreach ( Field field in fields )
				this.ResetDataValueHistory( field );

			if ( recursive && this.ChildRecords != null )
			{
				ExpandableFieldRecordCollection childRecords = this.ChildRecords;

				foreach ( ExpandableFieldRecord expandableFieldRecord in childRecords )
				{
					RecordManager childRecordManager = expandableFieldRecord.ChildRecordManager;

					if ( childRecordManager != null )
						childRecordManager.ResetDataValueHistory( recursive );
				}
			}
		}

		/// <summary>
		/// Clears the history of data values for the field with the specified name.
		/// </summary>
		/// <param name="fieldName">The name of the field.</param>
		public void ResetDataValueHistory( string fieldName )
		{
			if ( string.IsNullOrEmpty( fieldName ) )
				throw new ArgumentNullException( "fieldName" );

			if ( this.FieldLayout == null )
				return;

			Field field = this.FieldLayout.Fields[fieldName];

			if ( field != null )
				this.ResetDataValueHistory( field );
		}

		/// <summary>
		/// Clears the history of data values for the specified field.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		public void ResetDataValueHistory( Field field )
		{
			if ( field == null )
				throw new ArgumentNullException( "field" );

			Cell cell = this.GetCellIfAllocated( field );

			if ( cell != null )
				cell.ClearDataValueChangedHistory( !field.DataValueChangedNotificationsActiveResolved );
		}

		#endregion //ResetDataValueHistory

		#region SetCellValue

		/// <summary>
		/// Updates the data item with the value.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="ArgumentNullException">If field is null.</exception>
		public void SetCellValue(Field field, object value)
		{
			this.SetCellValue( field, value, false );
		}

		/// <summary>
		/// Updates the data item with the value, optionally using the <see cref="Field.Converter"/> if set.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		/// <param name="value">The value.</param>
		/// <param name="useConverter"><b>True</b> to use the <see cref="Field.Converter"/> if set; <b>False</b> otherwise.</param>
		/// <exception cref="ArgumentNullException">If field is null.</exception>
		public bool SetCellValue( Field field, object value, bool useConverter )
		{
			return this.SetCellValue( field, value, useConverter, false );
		}

		/// <summary>
		/// Updates the data item with the value, optionally using the <see cref="Field.Converter"/> if set.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		/// <param name="value">The value.</param>
		/// <param name="useConverter"><b>True</b> to use the <see cref="Field.Converter"/> if set; <b>False</b> otherwise.</param>
		/// <param name="addToUndo"><b>True</b> to add this operation to undo/redo stack; <b>False</b> otherwise.</param>
		/// <exception cref="ArgumentNullException">If field is null.</exception>
		public bool SetCellValue( Field field, object value, bool useConverter, bool addToUndo )
		{
			return this.SetCellValue( field, value, useConverter, addToUndo, false, DataRecord.UndoValueMissing, false );
		}

		internal bool SetCellValue( Field field, object value, bool useConverter, bool addToUndo, bool suppressErrorDialog, object undoValue, bool isCommittingEdit )
		{
			// When a value is changed with undo enabled use the SingleCellValueAction
			// undoable action to change the value and record it on the undo/redo stack.
			// 
			if ( addToUndo )
			{
				DataPresenterBase dp = this.DataPresenter;
				if ( null != dp && dp.IsUndoEnabled )
				{
					// With undo enabled the whole change runs through the history action, so the
					// error reporting below is skipped on that path.
					SingleCellValueAction undoableAction = new SingleCellValueAction( value, useConverter, this, field, undoValue, isCommittingEdit );
					return dp.History.PerformAction( undoableAction, null );
				}
			}

			DataErrorInfo errorInfo;
			bool success = this.SetCellValue( field, value, useConverter, out errorInfo );

			if ( null != errorInfo )
			{
				DataPresenterBase dp = this.DataPresenter;
				if ( null != dp )
					dp.RaiseDataError( errorInfo, suppressErrorDialog );
			}

			return success;
		}

		internal virtual bool SetCellValue( Field field, object value, bool useConverter, out DataErrorInfo errorInfo )
		{
			if (field == null)
				throw new ArgumentNullException("Field");

			if (field.Owner != this.FieldLayout)
				throw new ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_28"));

			errorInfo = null;

			object valueToSet = value;

			if ( useConverter && field.Converter != null )
				valueToSet = field.Converter.ConvertBack( value, field.DataType, field.GetConverterParameterResolved( this ), field.ConverterCultureResolved );
			else
				valueToSet = CoreUtilities.ConvertDataValue(valueToSet, field.DataType, field.ConverterCultureResolved, null);

			object valueFromDataProvider = this.GetCellValue( field, false );
		
			// if the incoming value is the same as that from the data provider, abort
			//
			if ( object.Equals( valueToSet, valueFromDataProvider ) )
				return true;

			// Retrieve the cell if it has been allocated.
			// 
			Cell cell = this.GetCellIfAllocated( field );

			object oldCellValue = valueFromDataProvider;

			bool suspendedByThisCall = false;
			DataPresenterBase dp = field.Owner.DataPresenter;
			try
			{
				// Updating events are raised only when a data item exists; writes to the
				// add-record template cache skip them.
				if ( null != this.DataItem )
				{
					CellUpdatingEventArgs args = new CellUpdatingEventArgs( this, field );
					dp.RaiseCellUpdating( args );
					if ( args.Cancel )
						return false;
				}

				// ignore the change notifications for the field while we are updating the value
				//
				this.IgnoreChangeNotificationsForField = field;

				if ( this.IsAddRecordTemplate )
				{
					this.ParentCollection.ParentRecordManager.SetAddRecordCellData( field, valueToSet );
				}
				else
				{
					// When this call is the one that suspends initialization, the finally block
					// resumes it and raises InitializeRecord once; a caller that already suspended
					// keeps that ownership.
					bool suspended = dp.SuspendInitializeRecordFor( this );

					// set a flag so we know it was suspended by this call
					if (suspended == false)
						suspendedByThisCall = true;

					if ( field.IsUnbound )
					{
						if ( null == cell )
							cell = this.Cells[field];

						((UnboundCell)cell).ValueInternal = valueToSet;
					}
					else
					{
						FieldLayout.FieldDescriptor descriptorForField = this.PropertyDescriptorProvider.GetFieldDescriptor(field);

						if (null != descriptorForField)
						{

							// BeginEdit must come before the write so that a later CancelEdit can
							// roll the item back through IEditableObject or the collection view.
							this.BeginEdit();

							PropertyDescriptor propertyDescriptor = descriptorForField.PropertyDescriptor;

							// For value property descriptors the item in the list is replaced.
							//
							if (propertyDescriptor is ValuePropertyDescriptor)
							{
								IList list = this.ParentCollection.ParentRecordManager.List;
								if (list != null && list.IsReadOnly == false)
								{
									int index = this.DataItemIndex;

									if (index >= 0 && index < list.Count)
									{
										list[index] = valueToSet;

										// update the version on the record since the data item has changed
										//
										this.RefreshDataItem();
									}
									else
									{
										errorInfo = new DataErrorInfo(this, field, null, DataErrorOperation.CellValueSet, DataPresenterBase.GetString("LE_ValueProperty_InvalidIndex"));
										return false;
									}
								}
								else
								{
									if (list != null && list.IsReadOnly == true)
										errorInfo = new DataErrorInfo(this, field, null, DataErrorOperation.CellValueSet, DataPresenterBase.GetString("LE_ValueProperty_ListIsReadOnly"));

									// A null list fails without an error info; only a read-only
									// list reports one.
									return false;
								}
							}
							else
								propertyDescriptor.SetValue(this.DataItem, valueToSet);

							// The changed flag goes on the cell if it is allocated, otherwise on
							// the record, so an unallocated cell never has to be created just to
							// mark the change.
							if (null != cell)
							{
								cell.InternalSetDataChanged(true);

							}
							else
							{
								this.InternalSetDataChanged(true);
							}
						}
						else
							return false;
					}
				}

				// Notify the record manager of the change
				//
				RecordManager recordManager = this.RecordManager;
				if (recordManager != null)
					recordManager.OnDataChanged(DataChangeType.CellDataChange, this, field);

				// Now that the data changed flag is set we need
				// to update the automation values
				//
				if (null != cell)
				{
					cell.RaiseAutomationValueChanged(oldCellValue, cell.ConvertedValue);

					if (cell.IsUnbound == false)
						cell.RaiseValueChangedNotifications();
				}

				CellValuePresenter cellValuePresenter = CellValuePresenter.FromRecordAndField(this, field);

				if (null != cellValuePresenter)
					cellValuePresenter.SetValueInternal(this.GetCellValue(field, CellValueType.EditAsType), false);

				// now that the cell value was applied successfully refresh the data error info
				//
				this.RefreshDataErrorInfo( field, true );

				if ( null != this.DataItem )
					dp.RaiseCellUpdated( new CellUpdatedEventArgs( this, field ) );

				return true;
			}
			catch ( Exception exception )
			{
				this.IgnoreChangeNotificationsForField = null;

				if (suspendedByThisCall)
				{
					// The catch resumes initialization and clears the flag so that the finally
					// block does not resume it again and does not raise InitializeRecord for a
					// failed write.
					dp.ResumeInitializeRecordFor(this);
					suspendedByThisCall = false;
				}

				errorInfo = new DataErrorInfo( this, field, exception, DataErrorOperation.CellValueSet, DataPresenterBase.GetString("DataError_UpdateCellValue") );

				return false;				
			}
			finally
			{
				this.IgnoreChangeNotificationsForField = null;

				if (suspendedByThisCall)
				{
					dp.ResumeInitializeRecordFor(this);
					this.FireInitializeRecord(true);
				}
			}
		} 

		#endregion //SetCellValue	
    
		#region Update
		
		/// <summary>
		/// Saves the changes made to a record back to the underlying data item.
		/// </summary>
		/// <returns>True if the changes could be committed or there were no changes; otherwise false.</returns>
		/// <remarks>
		/// <p class="note"><b>Note:</b> Calling this method will result in firing of the <see cref="DataPresenterBase.DataError">DataError</see>, <see cref="DataPresenterBase.RecordUpdating">RecordUpdating</see>, and <see cref="DataPresenterBase.RecordUpdated">RecordUpdated</see> events.</p>
		/// <p class="note"><b>Note:</b> If <see cref="IsDataChanged">IsDataChanged</see> is false, calling this method will have no effect.</p>
		/// </remarks> 
		/// <seealso cref="CancelUpdate"/>
		/// <seealso cref="DataPresenterBase.RecordUpdating"/>
		/// <seealso cref="DataPresenterBase.RecordUpdated"/>
		public bool Update()
		{
			DataErrorInfo errorInfo;	
			bool success = this.Update( out errorInfo);
			
			if ( null != errorInfo )
			{
				DataPresenterBase dp = this.DataPresenter;
				if ( null != dp )
					dp.RaiseDataError( errorInfo );
			}
			return success;
		}

		internal virtual bool Update( out DataErrorInfo errorInfo )
		{
			errorInfo = null;

			// abort if the data hasn't been edited
			if ( false == this.IsDataChanged )
				return true;

			// raise the RecordUpdating event. this event allows the client to
			// cancel the update and retain or discard the changes
			RecordUpdatingEventArgs recordUpdatingEventArgs = new RecordUpdatingEventArgs( this );
			this.DataPresenter.RaiseRecordUpdating( recordUpdatingEventArgs );

			switch ( recordUpdatingEventArgs.Action )
			{
				// Retaining changes returns false but leaves the pending edits in place;
				// discarding cancels them first.
				case RecordUpdatingAction.CancelUpdateRetainChanges:
					return false;
				case RecordUpdatingAction.CancelUpdateDiscardChanges:
					this.CancelUpdate();
					return false;
			}

			// commit the changes in the record back to the data source
			bool success = this.CommitChanges( out errorInfo );

			if ( success )
				this.DataPresenter.RaiseRecordUpdated( new RecordUpdatedEventArgs( this ) );

			return success;
		}

		#endregion //Update 
    
		#endregion //Public Methods

		#region Private/Internal Methods
		
		#region ApplyFiltersHelper

		internal void ApplyFiltersHelper()
		{
			RecordManager manager = this.RecordManager;
			this.ApplyFiltersHelper(manager != null ? manager.RecordFiltersResolved : null, true);
		}

		internal void ApplyFiltersHelper( ResolvedRecordFilterCollection filters, bool raiseNotifications )
		{
			// Add records, including the template, are never filtered; a record that is not a data
			// record is marked as never filtered from then on.
			if (FilterState.NeverFilter != _cachedFilterState && !IsAddRecord)
			{
				// The add-record template shouldn't be filtered.
				//
				if (this.IsAddRecordTemplate)
					return;

				if (this.IsDataRecord)
				{
					bool? isRecordFiltered = filters != null ? filters.MeetsCriteria(this) : null;
					// A null from MeetsCriteria or from missing filters gives Unknown rather than
					// FilteredIn.
					FilterState filterState = !isRecordFiltered.HasValue ? FilterState.Unknown : isRecordFiltered.Value ? FilterState.FilteredIn : FilterState.FilteredOut;

					InternalSetFilterState(filterState, raiseNotifications);
				} 
				else
				{
					this._cachedFilterState = FilterState.NeverFilter;
				}
			}
		}
		#endregion //ApplyFiltersHelper

		#region BeginEdit

		internal void BeginEdit()
		{
			object dataItem = this.DataItem;

			if (null != dataItem)
			{
				EditableCollectionViewProxy proxy = this.ParentCollection.ParentRecordManager.EditableCollectionView;
				if (null != proxy)
				{
					proxy.EditItem(dataItem);
				}
				else
				if (dataItem is System.ComponentModel.IEditableObject)
				{
					((System.ComponentModel.IEditableObject)dataItem).BeginEdit();
				}
			}

			// Remember whether BeginEdit was ever called, so that 
            // CancelEdit will be properly forwarded.
			//
			this._beginEditCalled = true;
		}

		#endregion //BeginEdit

		#region CancelEdit

		internal void CancelEdit()
		{
			if (this.IsActive)
			{
				Cell activeCell = this.DataPresenter.ActiveCell;
				if (activeCell != null && activeCell.IsInEditMode)
					activeCell.EndEditMode(false, true);
			}

			// we need this later to remove the existing object
			object existingDataItem = _dataItem;

			// determine if the data item was added for the add record
			bool isAddRecordWithItem = _isAddRecord && _dataItem != null;

			IEditableObject editableObject = this.DataItem as IEditableObject;

			// The index must be read before the item is cleared, because DataItemIndex returns -1
			// for an add record without an item.
			int dataItemIndex = this.DataItemIndex;

			if (isAddRecordWithItem)
				this.SetDataItemHelper( null );

			EditableCollectionViewProxy proxy = this.ParentCollection.ParentRecordManager.EditableCollectionView;
			if (proxy != null)
			{
				if (proxy.IsAddingNew && proxy.CurrentAddItem == existingDataItem)
				{
					proxy.CancelNew();
				}
				else if (proxy.CanCancelEdit && proxy.IsEditingItem && proxy.CurrentEditItem == existingDataItem)
				{
					proxy.CancelEdit();
				}
			}
			else
			if (editableObject != null)
			{
				// CancelEdit is forwarded only when BeginEdit was really called, so an item is
				// never cancelled without a matching begin.
				if (_beginEditCalled)
					editableObject.CancelEdit();
			}
			else if (isAddRecordWithItem)
			{
				// if the dataitem does not support canceling we'll let the list cancel the new item
				IList list = this.ParentCollection.ParentRecordManager.List;

				ICancelAddNew cancelAddNew = list as ICancelAddNew;
				if ( null != cancelAddNew && 0 <= dataItemIndex && dataItemIndex < list.Count )
					cancelAddNew.CancelNew( dataItemIndex );
			}

			// The item added for the add record is removed from the list
			if (isAddRecordWithItem && existingDataItem != null)
			{
				// An editable item is removed only while this record is still in the sparse array,
				// since its own CancelEdit may already have removed it from the list.
				if (editableObject == null || this.ParentCollection.SparseArray.Contains(this))
				{
					IList list = this.ParentCollection.ParentRecordManager.List;
					if (list != null)
						list.Remove(existingDataItem);
				}
			}

			RecordManager gridRecordManager = this.RecordManager;

			if (isAddRecordWithItem && gridRecordManager != null)
				gridRecordManager.PrepareForNewCurrentAddRecord();

			// don't need to call CancelEdit again
			//
			this._beginEditCalled = false;

			this.InternalSetDataChanged( false );

			// make sure that all the cells are refreshed
			this.RefreshCellValues( false, false, false );

			// Note that this has to occur after the RefreshCellValues call. 
			if (isAddRecordWithItem)
				this.DirtyScrollCount();

		}

		#endregion CancelEdit

		#region CoerceNullEditValue
		internal void CoerceNullEditValue(Field field, ref object editedValue)
		{
			if (editedValue == null || System.DBNull.Value == editedValue)
			{
				PropertyDescriptor fieldPropertyDescriptor = this.GetPropertyDescriptor(field);

				// coerce to the data source null value if there is one
				//
				object dataSourceNullValue;

				if (fieldPropertyDescriptor != null && DataBindingUtilities.GetDataSourceNullValue(fieldPropertyDescriptor, out dataSourceNullValue) == true)
				{
					editedValue = dataSourceNullValue;
				}
				else
				{
					// We should only convert from DBNull.Value to null if the field data type is different from 
					// the underlying data type.
					//
					if (System.DBNull.Value == editedValue)
					{
						// A DBNull is turned into null only when the field's declared type differs
						// from its underlying type, for example a Nullable int; otherwise DBNull
						// is kept as it is.
						bool dataTypeDifferentFromUnderlying = field.DataType != field.DataTypeUnderlying;

						if (dataTypeDifferentFromUnderlying)
							editedValue = null;
					}
				}
			}
		}
		#endregion //CoerceNullEditValue

		#region CommitChanges

		internal bool CommitChanges( out DataErrorInfo errorInfo)			
		{
			errorInfo = null;

			// While this flag is set, IsSpecialRecord returns false for an add record, so it is
			// treated as a normal record during the commit. The finally block always clears it.
			this._isCommittingChanges = true;

			try
			{
				// Let the record manager handle the commit call.
				if ( ! this.ParentCollection.ParentRecordManager.CommitRecord( this ) )
					return false;
			}
			catch ( Exception exception )
			{
				this._isCommittingChanges = false;

				errorInfo = new DataErrorInfo( this, null, exception, DataErrorOperation.RecordUpdate, DataPresenterBase.GetString("DataError_UpdateRecord") );
				return false;
				
			}
			finally
			{
				this._isCommittingChanges = false;
			}

			this._beginEditCalled = false;

			// An add record holding a data item has just been turned into a real record, so it
			// stops being the add record and the manager is told to prepare a new one.
			bool isAddRecordWithItem = _isAddRecord && _dataItem != null;

			if (isAddRecordWithItem)
			{
				this._isAddRecord = false;

				// tell the record manager that we no longer have an active add record
				this.ParentCollection.ParentRecordManager.PrepareForNewCurrentAddRecord();

				if (this.HasExpandableFieldRecords)
				{
					foreach( ExpandableFieldRecord expandableFieldRecord in this.ChildRecords )
					{
						RecordManager expandableRecordManager = expandableFieldRecord.ChildRecordManager;

						// if the child manager doesn't have a data source yet, initialize it
						if ( null != expandableRecordManager && expandableRecordManager.DataSource == null )
							expandableRecordManager.DataSource = this.GetCellValue( expandableFieldRecord.Field, true ) as IEnumerable;
					}
				}

				this.ParentCollection.ViewableRecords.RecordCollectionSparseArray.NotifyItemScrollCountChanged(this);

				this.DirtyScrollCount();

				this.RaisePropertyChangedEvent( "IsAddRecord" );
				this.RaisePropertyChangedEvent( "ExpansionIndicatorVisibility" );
				this.RaisePropertyChangedEvent( "IsSpecialRecord" );
			}

			this.InternalSetDataChanged( false );

			this.ParentCollection.ParentRecordManager.SetCurrentItemFromActiveRecord();

			// An add record with no item reports failure even though the manager accepted the
			// commit.
			if ( this._isAddRecord && this._dataItem == null )
				return false;

			DataPresenterBase dataPresenter = this.DataPresenter;
			if ( null != dataPresenter )
				dataPresenter.ProcessRecordWithPendingFilterHelper( this );

			return true;
		}
		#endregion //CommitChanges

		#region CreateCellCollection
        
		internal virtual CellCollection CreateCellCollection()
		{
			return new CellCollection(this);
		} 
		#endregion // CreateCellCollection

		#region DeleteHelper
		internal void DeleteHelper()
		{
			if ( null == this.ParentCollection )
				return;

			this.ParentCollection.ParentRecordManager.DeleteRecord(this);
		}
		
		#endregion //DeleteHelper

		#region GetCellClickActionResolved

		internal virtual CellClickAction GetCellClickActionResolved(Field field)
		{
			return field.CellClickActionResolved;
		}

		#endregion //GetCellClickActionResolved	
	
		#region GetEditAsTypeResolved

		/// <summary>
		/// Returns the resolved edit as type for the specified field, taking an allocated cell into account.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		/// <returns>The resolved data type.</returns>
		internal virtual System.Type GetEditAsTypeResolved( Field field )
		{
			if (field == null)
				return null;

			// if the cell is allocated, delegate to the cell
			Cell cell = this.GetCellIfAllocated(field);

			if (cell != null)
				return cell.EditAsTypeResolved;
			
			return field.EditAsTypeResolved;
		}
		#endregion //GetEditAsTypeResolved

		#region GetEditorTypeResolved

		/// <summary>
		/// Returns the resolved editor type for the specified field, taking an allocated cell into account.
		/// </summary>
		/// <param name="field">The field of interest.</param>
		/// <returns>The resolved editor type.</returns>
		internal virtual System.Type GetEditorTypeResolved( Field field )
		{
			if (field == null)
				return null;

			// if the cell is allocated, delegate to the cell
			Cell cell = this.GetCellIfAllocated(field);

			if (cell != null)
				return cell.EditorTypeResolved;
			
			return field.EditorTypeResolved;
		}
		#endregion //GetEditorTypeResolved

        #region GetFieldForPropertyDescriptor

        internal Field GetFieldForPropertyDescriptor( string propertyDescriptorName )
		{
            FieldLayout layout = this.FieldLayout;
			FieldCollection fields = GridUtilities.GetFields( layout );

			if (fields != null)
			{
				int index = fields.IndexOf( propertyDescriptorName );

				if ( index >= 0 )
					return fields[ index ];

				// For unbound fields, attempt to find an unbound field bound to the 
				// specified property descriptor.
				//
				return FieldLayout.LayoutPropertyDescriptorProvider.GetUnboundFieldWithPropertyDescriptor( this, propertyDescriptorName );
			}
            
            return null;
		}

		#endregion //GetFieldForPropertyDescriptor
      
		#region GetIsEditingAllowed

		internal virtual bool GetIsEditingAllowed( Field field )
		{
			if ( field == null )
				return false;

			if ( !field.AllowEditResolved )
				return false;

			// if the editor type resolves to null, then it is a read-only field
			Type editorType = this.GetEditorTypeResolved( field );
			if (editorType == null)
				return false;

			if (false == this.IsEnabledResolved)
				return false;

			// if the bound data is read only, do not allow editing
			FieldLayout.LayoutPropertyDescriptorProvider provider = this.PropertyDescriptorProvider;
			FieldLayout.FieldDescriptor descriptor = null;

			if (provider != null)
			{
				descriptor = provider.GetFieldDescriptor(field);

				if(descriptor != null)
				{
					PropertyDescriptor pd = descriptor.PropertyDescriptor;
					if (null != pd)
					{
						if (pd is ValuePropertyDescriptor)
						{
							ValuePropertyDescriptor valuePropDescriptor = pd as ValuePropertyDescriptor;

							// Value descriptors are writable only when the list itself is
							// writable, because a write replaces the list entry.
							if (valuePropDescriptor.IsReadOnlyList(this.ParentCollection.ParentRecordManager.List))
								return false;
						}
						else
						{
							if (pd.IsReadOnly)
								return false;
						}
					}

					// columns with an expression can't be edited
					// 
					DataColumn dataColumn = descriptor.DataColumn;
					// Columns with an expression are computed from other columns, so they cannot
					// be edited.
					if ( null != dataColumn && null != dataColumn.Expression && dataColumn.Expression.Length > 0 )
						return false;
				}
			}

			if( this.IsAddRecord )
				return true;

			return this.ParentCollection.ParentRecordManager.DataSourceAllowsEdit;
		}
		#endregion //GetIsEditingAllowed

		#region GetObjectForRecordComparision

		internal static object GetObjectForRecordComparision( object listObject )
		{
			return DataBindingUtilities.GetObjectForComparison( listObject );
		} 

		#endregion //GetObjectForRecordComparision

		#region GetPropertyDescriptor

		internal PropertyDescriptor GetPropertyDescriptor( Field field )
		{
			FieldLayout.LayoutPropertyDescriptorProvider provider = this.PropertyDescriptorProvider;

			if (provider != null)
			{
				FieldLayout.FieldDescriptor descriptor = provider.GetFieldDescriptor(field);

				if (descriptor != null)
					return descriptor.PropertyDescriptor;
			}

			return null;
		} 

		#endregion //GetPropertyDescriptor

		#region InitializeDataItem

		internal void InitializeDataItem( object dataItem, int dataItemIndex )
		{
			this._dataItemIndex = dataItemIndex;
			SetDataItemHelper( dataItem );
		}

		#endregion // InitializeDataItem

		#region InternalSetDataChanged

		internal void InternalSetDataChanged(bool value)
		{
			// The since-last-commit flag follows every call, while cell flags are cleared and
			// IsDataChanged is raised only when the record flag itself changes.
			if ( this._isDataChangedSinceLastCommitAttempt != value )
				this._isDataChangedSinceLastCommitAttempt = value;

			if ( this._isDataChanged != value )
			{
				this._isDataChanged = value;

				// reset the changed flag on any allocated cells of this record
				if ( !value && null != this._cells )
				{
					int count = this._cells.Count;
					for ( int i = 0; i < count; i++ )
					{
						Cell cell = this._cells.GetCellIfAllocated(i);

						if ( cell != null )
							cell.InternalSetDataChanged( false );
					}
				}

				this.RaisePropertyChangedEvent("IsDataChanged");
			}
		}
		#endregion //InternalSetDataChanged

		#region InternalSetIsDeleted

		internal void InternalSetIsDeleted()
		{
			this._isDeleted = true;
		}
		#endregion //InternalSetIsDeleted

		#region IsDataChangedSinceLastCommitAttempt
		
		internal bool IsDataChangedSinceLastCommitAttempt
		{
			get { return this._isDataChangedSinceLastCommitAttempt; }
			set { this._isDataChangedSinceLastCommitAttempt = value; }
		}
		#endregion //IsDataChangedSinceLastCommitAttempt

		#region IsDataItemEqual

		internal bool IsDataItemEqual( object dataItem )
		{
			// Items are compared by their comparison keys, with reference equality.
			return this.DataItemForComparison == DataRecord.GetObjectForRecordComparision( dataItem );
		}

		#endregion //IsDataItemEqual 

		#region IsFirstDisplayedCell

		internal bool IsFirstDisplayedCell(Cell cell)
		{
			return cell != null && this._cells != null && cell.Record == this && cell.Field == this.FirstDisplayedField;
		} 
		#endregion //IsFirstDisplayedCell

		#region IsLastDisplayedCell

		internal bool IsLastDisplayedCell(Cell cell)
		{
			return cell != null && this._cells != null && cell.Record == this && cell.Field == this.LastDisplayedField;
		} 
		#endregion //IsLastDisplayedCell

		#region OnEditValueChanged
		internal bool OnEditValueChanged(bool addToUndo)
		{
			return OnEditValueChanged(addToUndo, 0);
		}

		internal bool OnEditValueChanged(bool addToUndo, int recordOnTopOffset)
		{
			// call this if the row's data changed so we can actually add the
			// data item if its the add record
			//
			if (false == this._isDataChanged)
			{
				// The antirecursion guard prevents a nested call, made while the item is being
				// added, from adding a second item; a nested call returns false.
				if (false == GridUtilities.Antirecursion.Enter(this, "OnEditValueChanged", true))
					return false;

				try
				{
					bool dataRecordWasAdded = false;

					if (this.IsAddRecord && this._dataItem == null)
					{
						DataPresenterBase dp = this.DataPresenter;

						// let the developer cancel the addition
						RecordAddingEventArgs e = new RecordAddingEventArgs( this );
						dp.RaiseRecordAdding( e );


						if (e.Cancel)
						{
							// get the active cell
							Cell cell = dp.ActiveCell;

							// if the active cell belongs to this record and is in edit mode, end edit mode
							if ( cell != null && cell.Record == this && cell.IsInEditMode )
								cell.EndEditMode(false, true);
							return false;
						}

						RecordManager recordManager = this.ParentCollection.ParentRecordManager;

						// Prevent the initialization of the record while we add a new 
						// item to the list.
						//
						bool suspended = dp.SuspendInitializeRecordFor( this );

						try
						{
							// create a new item
							this.SetDataItemHelper( recordManager.AddNew( recordOnTopOffset ) );

							// The values may have been set prior to the actual addition. Those values are cached 
							// and then copied from the cache over to the new data item.
							//
							recordManager.InitializeAddRecordCellValuesFromCache(this);

							if (addToUndo && dp.IsUndoEnabled)
							{
								// The undo entry for adding a record is a delete action, so
								// undoing the add removes the record.
								dp.History.AddUndoActionInternal(new DeleteRecordsAction(dp, new Record[] { this }, false));
							}

							this.RefreshCellValues(true, false);

							// Update the version on the record after we added the new item
							//
							this._underlyingDataVersion = recordManager.UnderlyingDataVersion;
						}
						finally
						{
							if (suspended == false)
							{
								dp.ResumeInitializeRecordFor(this);

								this.FireInitializeRecord(false);
							}
						}

						dataRecordWasAdded = true;
					}

					// Set the data changed flag after we create the record for AddNew
					this.InternalSetDataChanged(true);

					if ( dataRecordWasAdded )
					{
						this.DirtyScrollCount();
						this.DataPresenter.RaiseRecordAdded( new RecordAddedEventArgs( this ) );						
					}
				}
				finally
				{
					GridUtilities.Antirecursion.Exit(this, "OnEditValueChanged");
				}
			}

			return true;
		} 
		#endregion //OnEditValueChanged

		#region OnIsNestedDataDisplayEnabledChanged
		internal void OnIsNestedDataDisplayEnabledChanged()
		{
			// if IsExpanded is true when IsNestedDataDisplayEnabled is set to false
			// then force the value of IsExpanded to false.
			if (this.IsExpanded && !this.DataPresenter.IsNestedDataDisplayEnabled)
				this.IsExpanded = false;

			// We need to recalculate our scrollcount
			this.DirtyScrollCount();

			this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
			this.RaisePropertyChangedEvent("IsExpanded");
		}
		#endregion //OnIsNestedDataDisplayEnabledChanged

		#region ProcessPendingChanges

		internal void ProcessPendingChanges( bool discardChanges, bool recursive )
		{
			// Pending work exists if BeginEdit ran, or if an add record already created its item
			// even though no edit began.
			if ( this._beginEditCalled ||
				 ( this.IsAddRecord && this._dataItem != null) )
			{
				if ( discardChanges )
					this.CancelUpdate();
				else
					this.Update();
			}

			if ( recursive && this.HasExpandableFieldRecords )
			{
				// iterate the child record managers of the allocated expandable field records
				foreach( ExpandableFieldRecord expandableFieldRecord in this.ChildRecords.SparseArray.NonNullItems )
				{
					RecordManager nestedRecordManager = expandableFieldRecord.ChildRecordManager;

					if ( nestedRecordManager != null )
						nestedRecordManager.UpdateRecordsWithPendingChanges( discardChanges, true );
				}
			}
		}
		#endregion //ProcessPendingChanges

		#region RefreshCellValue

		/// <summary>
		/// Refreshes the cell of the field associated with the specified property descriptor name.
		/// </summary>
		/// <param name="propertyDescriptorName">The name of the property descriptor.</param>
		/// <param name="raiseInitializeRecord">Determines whether the InitializeRecord event should be raised.</param>
		internal void RefreshCellValue( string propertyDescriptorName, bool raiseInitializeRecord)
		{
			FieldLayout layout = this.FieldLayout;

			if (layout == null)
				return;

			Field field = this.GetFieldForPropertyDescriptor( propertyDescriptorName );

			if (field == null)
				return;

			RecordManager recordManager = this.RecordManager;

			if ( null != recordManager )
				recordManager.OnDataChanged(DataChangeType.CellDataChange, this, field);

			CellValuePresenter cellValuePresenter = CellValuePresenter.FromRecordAndField(this, field);
			object cellValue = null;

			if (null != cellValuePresenter)
			{
				cellValue = this.GetCellValue(field, CellValueType.EditAsType);
				cellValuePresenter.SetValueInternal(cellValue, false);
			}

			// Notifications for the field currently being written by SetCellValue are ignored
			// here, because SetCellValue raises its own notifications and error refresh.
			if (object.ReferenceEquals(field, this._ignoreChangeNotificationsForField) == false)
			{
				RefreshCellValueHelper(field, cellValue);
				this.RefreshDataErrorInfo(field, true);
			}

			if ( raiseInitializeRecord )
				this.FireInitializeRecord( true ); 
		}

		internal void RefreshCellValueHelper(Field field, object cellValue)
		{
			// If the field is an expandable field then update the data source of the
			// associated child record manager.
			//
			if (field.IsExpandableByDefault && field.IsExpandableResolved)
			{
				ExpandableFieldRecordCollection childRecords = this.ChildRecords;
				int index = childRecords.IndexOf(field);
				if (index >= 0)
				{
					ExpandableFieldRecord expandableRecord = childRecords[index];
					RecordManager manager = expandableRecord.ChildRecordManager;
	
					if (null != manager)
					{
						// if we already have the new cell value then use it, otherwise get it now
						if (null == cellValue)
							cellValue = this.GetCellValue(expandableRecord.Field, true);
	
						manager.DataSource = cellValue as IEnumerable;
					}
				}
			} 
			else
			{
				// Raise the cell value changed notifications for an allocated bound cell
				//
				if (field.IsUnbound == false)
				{
					Cell cell = this.GetCellIfAllocated(field);

					if (cell != null)
						cell.RaiseValueChangedNotifications();
				}

				this.DataValueChangedHelper(field);
			}
		}

		/// <summary>
		/// Refreshes the values of the cells of this record.
		/// </summary>
		/// <param name="excludeUnboundFields">Determines whether unbound cells are excluded from refreshing their bindings.</param>
		/// <param name="raiseInitializeRecord">Determines whether the InitializeRecord event should be raised.</param>
		internal void RefreshCellValues(bool excludeUnboundFields, bool raiseInitializeRecord)
		{
			this.RefreshCellValues(excludeUnboundFields, raiseInitializeRecord, true);
		}

		internal void RefreshCellValues(bool excludeUnboundFields, bool raiseInitializeRecord, bool reinitializeExpandableFields)
		{
			bool hasPresenter = this.AssociatedRecordPresenter != null;
			
			// see if any of the visible fields are expandable
			bool hasExpandableField = false;

			FieldCollection fields = this.FieldLayout.Fields;

            foreach (Field field in fields)
            {
                // loop through visible fields
                if (field.VisibilityResolved == Visibility.Collapsed)
                    continue;

				if (field.IsExpandableResolved)
				{
					if (field.IsExpandableByDefault)
						hasExpandableField = true;
				}
				else if (field is UnboundField && false == excludeUnboundFields)
				{
					UnboundCell cell = this.GetCellIfAllocated( field ) as UnboundCell;

					// resync the cell value with its bindings
					if (cell != null)
					{
						cell.RefreshBindings();

						CellValuePresenter.SyncValueWithCellValue(this, field);
					}
				}
				else
				{
					// We need to ignore change notifications for the field being updated
					//
					if (object.ReferenceEquals(field, this._ignoreChangeNotificationsForField) == false)
					{
						Cell cell = this.GetCellIfAllocated(field);
						if (cell != null)
							cell.RaiseValueChangedNotifications();
					}

					if (hasPresenter)
						CellValuePresenter.SyncValueWithCellValue(this, field);

					this.DataValueChangedHelper(field);
				}
			}

			// reset the data sources of the child record managers since the data
			// item may have a different set of child data
			//
			if ( hasExpandableField )
			{
				if (reinitializeExpandableFields && this.DataPresenter.IsNestedDataDisplayEnabled)
				{
					foreach( ExpandableFieldRecord expandableFieldRecord in this.ChildRecords )
					{
						RecordManager expandableRecordManager = expandableFieldRecord.ChildRecordManager;

						if ( null != expandableRecordManager )
							expandableRecordManager.DataSource = this.GetCellValue( expandableFieldRecord.Field, true ) as IEnumerable;
					}
				}
			}

			this.RefreshDataErrorInfo(null, true);
			this.ClearSizeToContentManager((Cell)null);

			if (raiseInitializeRecord)
				this.FireInitializeRecord(true);
		}
		#endregion //RefreshCellValues

		#region WasBeginEditCalled

		internal bool WasBeginEditCalled
		{
			get { return this._beginEditCalled; }
		}
		#endregion //WasBeginEditCalled

		#region DataValueChangedHelper

		private void DataValueChangedHelper(Field field)
		{
			if ( !field.DataValueChangedNotificationsActiveResolved )
				return;

			// only records in view are tracked for this scope
			//
			if (	 field.DataValueChangedScopeResolved	== DataValueChangedScope.OnlyRecordsInView 
				&&	 this.AssociatedRecordPresenter			== null )
				return;

			// Reading Cells[field] allocates the cell, so history is tracked only after the
			// notification and scope checks above.
			Cell cell = this.Cells[field];
			cell.AddDataValueChangedHistoryEntryForCurrentValue();

			if ( this.DataPresenter != null )
			{
				DataValueChangedEventArgs args = new DataValueChangedEventArgs( this, field, cell.AssociatedCellValuePresenter, cell.DataValueInfoHistoryCache );

				this.DataPresenter.RaiseDataValueChanged( args );
			}
		}
		#endregion //DataValueChangedHelper

		#region GetDataErrorInfo
		private IDataErrorInfo GetDataErrorInfo()
		{
			return this.DataItem as IDataErrorInfo;
		}
		#endregion //GetDataErrorInfo

		#region RefreshDataErrorInfo

		private void RefreshDataErrorInfo( Field field, bool excludeUnboundFields )
		{
			if ( null != field )
			{
				if ( excludeUnboundFields && field.IsUnbound )
					return;

				Cell cell = this.GetCellIfAllocated( field );	

				if( cell != null )
				{
					cell.RaiseDataErrorNotifications();
				}
				else 
				{
					// Keep the cell presenter updated
					CellValuePresenter presenter = CellValuePresenter.FromRecordAndField( this, field );

					if ( null != presenter )
						presenter.UpdateDataError();
				}
			}
			else
			{
				if ( base.HasListeners )
				{
					this.RaisePropertyChangedEvent( "DataError" );
					this.RaisePropertyChangedEvent( "HasDataError" );
				}

				// Keep the record presenter and its cells updated
				//
				DataRecordPresenter recordPresenter = this.AssociatedRecordPresenter as DataRecordPresenter;

				if ( recordPresenter != null )
				{
					recordPresenter.UpdateDataError();

					FieldCollection fields = GridUtilities.GetFields( this.FieldLayout );
					if ( null != fields )
					{
						foreach ( Field fld in fields )
						{
							if ( null != fld )
								this.RefreshDataErrorInfo( fld, excludeUnboundFields );
						}
					}
				}
			}
		}
		#endregion //RefreshDataErrorInfo

		#region RefreshDataItem

		// Forces the data item to be obtained from the list again the next time
		// it is accessed.
		//
		internal void RefreshDataItem()
		{
			// Decrementing makes the cached version differ from the manager's, so the next
			// DataItem read fetches the item from the list again. Only inequality is compared, so
			// the direction of the change does not matter.
			this._underlyingDataVersion--;
		}
		#endregion //RefreshDataItem

		#region SetDataItemHelper
		internal void SetDataItemHelper(object dataItem)
		{
			// While the current item is a wrapper, a new enumerable other than a string is wrapped
			// too, and passing the wrapped collection itself is a no-op.
			if ( this._dataItem is EnumerableObjectWrapper )
			{
				if( ((EnumerableObjectWrapper)this._dataItem).Items == dataItem )
					return;

				if ( dataItem is IEnumerable &&
					!( dataItem is String ) )
				{
					dataItem = new EnumerableObjectWrapper( dataItem as IEnumerable );
				}
			}

			if ( !object.ReferenceEquals( _dataItem, dataItem ) )
			{
				bool hadDataItem = (this._dataItem != null);

				// The old item's listener is removed before the item is replaced, so property
				// changes from an item that is no longer bound are not received.
				if ( hadDataItem && _isHookedToDataItemPropertyChangedEvent )
				{
					_isHookedToDataItemPropertyChangedEvent = false;
					PropertyChangedEventManager.RemoveListener( (INotifyPropertyChanged)this._dataItem, this, String.Empty );
				}

				this._dataItem = dataItem;

				this.VerifyDataItemNotifyChangeStatus();

				// Cell values, property changes and the manager are refreshed only when an earlier
				// item is replaced; the first assignment raises DataItem only for add records.
				if ( hadDataItem )
				{
					this.RefreshCellValues( false, false );

					this.RaisePropertyChangedEvent( "DataItem" );

					// Notify the record manager (e.g. for sorting behavior)
					//
					RecordManager recordManager = this.RecordManager;
					if (recordManager != null)
						recordManager.OnDataChanged(DataChangeType.RecordDataChange, this, null);
				}
				else if (this.IsAddRecord)
					this.RaisePropertyChangedEvent("DataItem");
			}

			// The comparison key is recalculated on every call, including when the item is
			// unchanged.
			this._dataItemForComparison = DataRecord.GetObjectForRecordComparision( dataItem );
		}
		#endregion //SetDataItemHelper

		#region VerifyDataItemNotifyChangeStatus
		private void VerifyDataItemNotifyChangeStatus()
		{
			bool shouldBeHooked = false;
			
			INotifyPropertyChanged itemAsNotifyChanged = this._dataItem as INotifyPropertyChanged;
			FieldLayout layout = this.FieldLayout;
			
			// if we support the interface and we have a field layout, hook into the event if we have bound fields
			// or unbound fields bound to a property descriptor
			if (itemAsNotifyChanged != null && layout != null)
			{
				FieldCollection fields = layout.Fields;
				// The item is hooked only when at least one field reads from it, and only when the
				// data source does not raise cell change events itself, so changes are not
				// reported twice.
				if (fields.Count > fields.UnboundFieldsCount || FieldLayout.LayoutPropertyDescriptorProvider.HasUnboundFieldWithPropertyDescriptor( this ) )
				{
					RecordManager rm = this.ParentCollection == null ? null : this.ParentCollection.ParentRecordManager;

					// unless the data source has told us that it will provide those notifications
					if ( rm != null && false == rm.DataSourceRaisesCellValueChangeEvents )
						shouldBeHooked = true;
				}
			}

			// When the desired state already matches, nothing is done, so AddListener and
			// RemoveListener are never called twice in a row.
			if (shouldBeHooked == this._isHookedToDataItemPropertyChangedEvent)
				return;

			this._isHookedToDataItemPropertyChangedEvent = shouldBeHooked;

			if (shouldBeHooked)
			{
				PropertyChangedEventManager.AddListener(itemAsNotifyChanged, this, string.Empty);
			}
			else
			{
				PropertyChangedEventManager.RemoveListener(itemAsNotifyChanged, this, string.Empty);
			}
		}
		#endregion //VerifyDataItemNotifyChangeStatus

		#endregion //Private/Internal Methods

		#region IWeakEventListener Members

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (typeof(PropertyChangedEventManager) == managerType)
			{
				PropertyChangedEventArgs pc = e as PropertyChangedEventArgs;

				if (null != pc)
				{
					RecordCollectionBase parentCollection = this.ParentCollection;

					if (parentCollection != null)
					{
						RecordManager recordManager = parentCollection.ParentRecordManager;

						if (recordManager != null)
							recordManager.OnCellValueChangeNotification(this, pc);
					}

					// Any PropertyChanged argument counts as handled, even when there is no
					// manager to forward it to.
					return true;
				}
			}

			return false;
		}

		#endregion //IWeakEventListener Members
    }
}
