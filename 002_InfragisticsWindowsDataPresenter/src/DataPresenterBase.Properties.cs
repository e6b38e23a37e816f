using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Selection;



namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Abstract base class for the XamDataGrid and the XamDataPresenter.
	/// </summary>
	public abstract partial class DataPresenterBase : IGControlBase, 
		IResizeHost,
		ISelectionHost,
		ICommandHost,
		IDeferredScrollHost,

		IViewPanelInfo,
		
		IAutoResizeHost,
		Infragistics.Windows.Reporting.IEmbeddedVisualPaginatorFactory
	{
		#region SummaryResultChanged

		internal void RaiseSummaryResultChanged( SummaryResultChangedEventArgs args )
		{
			// precaution...
			args.RoutedEvent = DataPresenterBase.SummaryResultChangedEvent;
			args.Source		 = this;

			this.OnSummaryResultChanged( args );
		}

		/// <summary>
		/// Occurs when the <see cref="SummaryResult"/> value for a <see cref="SummaryValueItem"/> is modified.
		/// </summary>
		public event EventHandler<SummaryResultChangedEventArgs> SummaryResultChanged
		{
			add { this.AddHandler( DataPresenterBase.SummaryResultChangedEvent, value ); }
			remove { this.RemoveHandler( DataPresenterBase.SummaryResultChangedEvent, value );  }
		}

		#endregion //SummaryResultChanged

		#region SummarySelectionControlClosed

		/// <summary>
		/// Called when the summary selection control been closed.
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnSummarySelectionControlClosed( SummarySelectionControlClosedEventArgs args )
		{
			this.RaiseEvent( args );
		}

		internal void RaiseSummarySelectionControlClosed( SummarySelectionControlClosedEventArgs args )
		{
			// precaution...
			args.RoutedEvent = DataPresenterBase.SummarySelectionControlClosedEvent;
			args.Source = this;

			this.OnSummarySelectionControlClosed( args );
		}

		/// <summary>
		/// Occurs when the summary selection control been closed.
		/// </summary>
		public event EventHandler<SummarySelectionControlClosedEventArgs> SummarySelectionControlClosed
		{
			add { this.AddHandler( DataPresenterBase.SummarySelectionControlClosedEvent, value); }
			remove { this.RemoveHandler( DataPresenterBase.SummarySelectionControlClosedEvent, value );}
		}

		#endregion //SummarySelectionControlClosed

		#region SummarySelectionControlOpening

		/// <summary>
		/// Called when the summary selection control starts to open.
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnSummarySelectionControlOpening( SummarySelectionControlOpeningEventArgs args )
		{
			this.RaiseEvent( args );
		}

		internal void RaiseSummarySelectionControlOpening( SummarySelectionControlOpeningEventArgs args )
		{
			// precaution...
			args.RoutedEvent = DataPresenterBase.SummarySelectionControlOpeningEvent;
			args.Source = this;

			this.OnSummarySelectionControlOpening( args );
		}

		/// <summary>
		/// Occurs when the summary selection control starts to open.
		/// </summary>
		public event EventHandler<SummarySelectionControlOpeningEventArgs> SummarySelectionControlOpening
		{
			add { this.AddHandler( DataPresenterBase.SummarySelectionControlOpeningEvent, value ); }
			remove { this.RemoveHandler( DataPresenterBase.SummarySelectionControlOpeningEvent, value ); }
		}
		#endregion //SummarySelectionControlOpening

		#region ActiveDataItem

		private static object CoerceActiveDataItem( DependencyObject target, object value )
		{
			DataPresenterBase dp = target as DataPresenterBase;

			return dp.SynchDataItemValue( value );
		}

		private static void OnActiveDataItemChanged( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dp = (DataPresenterBase)dependencyObject;

			dp.SynchDataItemValue( e.NewValue );
		}

		/// <summary>
		/// Maps a requested ActiveDataItem onto a record and returns the value the property should
		/// hold. The result is always the data item of the active record afterwards, or null when
		/// there is none, so the property cannot drift from the record.
		/// </summary>
		private object SynchDataItemValue( object value )
		{
			DataRecord activeRecord = this.ActiveRecord as DataRecord;

			// A null value clears the active record only when that record carries a data item.
			// Otherwise null is already consistent and is returned unchanged.
			if ( value == null )
			{
				if ( null != activeRecord && null != activeRecord.DataItem )
					this.ActiveRecord = null;
				else
					return value;
			}
			else
			{
				// Comparison goes through GetObjectForComparison on both sides. A wrapped item and
				// its underlying object then count as equal, and the record lookup is skipped.
				if ( null != activeRecord && activeRecord.DataItemForComparison != null && activeRecord.DataItemForComparison == DataBindingUtilities.GetObjectForComparison( value ) )
					return value;

				// The second argument asks for the record to be found for this item. When no
				// record matches, the active record stays as it was.
				activeRecord = this.GetRecordFromDataItem( value, true ) as DataRecord;

				if ( null != activeRecord && activeRecord != this.ActiveRecord )
					this.ActiveRecord = activeRecord;
			}

			// The active record is read back rather than taken from the local, because setting
			// ActiveRecord goes through coercion that may settle on a different record or refuse
			// the change.
			activeRecord =  this.ActiveRecord as DataRecord;
			return null != activeRecord ? activeRecord.DataItem : null;
		}

		/// <summary>
		/// Returns or sets the data item for the active record
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public object ActiveDataItem
		{
			get
			{
				return this.GetValue( DataPresenterBase.ActiveDataItemProperty);
			}
			set
			{
				this.SetValue( DataPresenterBase.ActiveDataItemProperty, value);
			}
		}
		#endregion //ActiveDataItem	
    
		#region ActiveCell

		private static void OnActiveCellChangedCallback( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dp = (DataPresenterBase)dependencyObject;

			Cell newActiveCell = e.NewValue as Cell;

			// Fires when the new value is null and there is no local value, meaning the property
			// was cleared rather than set to null. Coercion is run directly so _activeCell can be
			// restored. If a cell is still active it is set locally again, so the property value
			// keeps matching the field.
			if ( null == newActiveCell &&
				 dependencyObject.ReadLocalValue( ActiveCellProperty ) == DependencyProperty.UnsetValue )
			{
				// call it ourselves to restore the _activeCell...
				DataPresenterBase.OnCoerceActiveCell( dp, null );

				if ( null != dp._activeCell )
				{
					// now set the locally set value.
					dp.ActiveCell = dp._activeCell;
					return;
				}
			}
		}

		/// <summary>
		/// Coercion does the real work of changing the active cell. The value returned is whatever
		/// SetActiveCell left in _activeCell, which may differ from the requested cell.
		/// </summary>
		private static object OnCoerceActiveCell( DependencyObject target, object value )
		{
			DataPresenterBase dp = target as DataPresenterBase;

			if ( dp == null )
				return null;

			// if we are clearing the active cell then just return null
			if ( value == null && dp._clearingActiveCell )
			{
				dp._activeCell = null;
				return null;
			}
            
			// The previous cell is held in _cachedLastActiveCell only while SetActiveCell runs,
			// and is reset to null straight afterwards.
			dp._cachedLastActiveCell = dp._activeCell;

			dp.SetActiveCell( value as Cell );

			dp._cachedLastActiveCell = null;

			return dp._activeCell;
		}

		/// <summary>
		/// Gets/sets the active Cell.
		/// </summary>
		/// <seealso cref="Infragistics.Windows.DataPresenter.Cell.IsActive"/>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public Cell ActiveCell
		{
			get
			{
				// Reading the property first checks whether the active record was deleted, which
				// may change _activeCell before it is returned.
				VerifyActiveRecordNotDeleted();
				return _activeCell;
			}
			set
			{
				// SetActiveCell will properly restore the active cell
				this.SetValue( DataPresenterBase.ActiveCellProperty, value );
			}
		}
		#endregion //ActiveCell
    
		#region ActiveRecord

		private static void OnActiveRecordChangedCallback( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dp = (DataPresenterBase)dependencyObject;

			// Fires when ActiveRecord was cleared rather than set to null. As with ActiveCell,
			// coercion is rerun and any surviving record is put back as the local value.
			if ( e.NewValue == null && dependencyObject.ReadLocalValue( ActiveRecordProperty ) == DependencyProperty.UnsetValue )
			{
				// call it ourselves to restore the _activeRecord...
				DataPresenterBase.OnCoerceActiveRecord( dp, null );

				if ( dp._activeRecord != null )
					dp.ActiveRecord = dp._activeRecord;
			}
            
			// Set the ActiveDataItem to the data item of the active record.
			DataRecord dr = dp.ActiveRecord as DataRecord;

			// ActiveDataItem follows the active record. Its coercion calls SynchDataItemValue,
			// which returns early when the item already matches the record, so this does not loop
			// back into ActiveRecord.
			dp.ActiveDataItem = null == dr ? null : dr.DataItem;

			dp.ClearPendingActiveRecordPresenter();
		}

		/// <summary>
		/// SetActiveRecord decides the outcome. The coerced value is always _activeRecord, so a
		/// rejected change leaves the property unchanged.
		/// </summary>
		private static object OnCoerceActiveRecord( DependencyObject target, object value )
		{
			if ( target == null )
				return null;

			DataPresenterBase dp = target as DataPresenterBase;

			if ( dp == null )
				return null;

			dp.SetActiveRecord( value as Record, true );
			return dp._activeRecord;
		}

		/// <summary>
		/// Returns or sets the active record
		/// </summary>
		/// <seealso cref="Infragistics.Windows.DataPresenter.Record.IsActive"/>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public Record ActiveRecord
		{
			get
			{
				// Deleted-record checks run on every public read. ActiveRecordInternal skips them
				// for callers that must not trigger that check.
				this.VerifyActiveRecordNotDeleted();
				return this._activeRecord;
			}
			set
			{
				// calling SetValue will clear pending presenters appropriately
				this.SetValue( DataPresenterBase.ActiveRecordProperty, value );
			}
		}

		/// <summary>
		/// Returns the active record but doesn't check if it is deleted.
		/// </summary>
		internal Record ActiveRecordInternal
		{
			get
			{
				return this._activeRecord;
			}
		}
		#endregion //ActiveRecord	
    
		#region AutoFit

		private static void OnAutoFitChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dp = target as DataPresenterBase;

			if ( dp != null )
			{
				// The value is cached, so the AutoFit getter does not need a dependency property
				// lookup. Null means the current view's DefaultAutoFit applies, as used by
				// AutoFitResolved.
				Nullable<bool> autoFit = (Nullable<bool>)e.NewValue;

				dp._cachedAutoFit = autoFit;

				dp.UpdateScrollBarVisibility( );

				// Field widths depend on AutoFit, so generated styles are rebuilt. This happens
				// asynchronously so several changes in a row can share one rebuild.
				dp.InvalidateGeneratedStylesAsync();
			}
		}

		/// <summary>
		/// Returns of sets whether field widths are initially budgeted equally. <see cref="Field.AutoFitResolved"/>for more details.
		/// </summary>
		/// <seealso cref="AutoFitResolved"/>
		/// <seealso cref="DataPresenterBase.AutoFit"/>
		/// <seealso cref="ScrollingMode"/>
		[Bindable( true )]
		[TypeConverter(typeof(NullableConverter<bool>))]
		public Nullable<bool> AutoFit
		{
			get { return _cachedAutoFit; }
			set { SetValue(AutoFitProperty, value); }
		}

		/// <summary>
		/// Returns the resolved value of AutoFit. (read-only)
		/// </summary>
		/// <seealso cref="Field.AutoFitResolved"/>
		/// <seealso cref="DataPresenterBase.AutoFit"/>
		public bool AutoFitResolved 
		{ 
			get 
			{ 
				if (!_cachedAutoFit.HasValue) 
					return this.CurrentViewInternal.DefaultAutoFit;

				return _cachedAutoFit.Value;	
			} 
		}
		#endregion //AutoFit

		#region BindToSampleData

		private static void OnBindToSampleDataChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dp = target as DataPresenterBase;

			if ( dp != null )
			{
				if ( (bool)e.NewValue )
				{
					dp.DataSource = DataBindingUtilities.GetSampleData( );
				}
				else
				{
					// DataSource is cleared only if it is still the same sample data object. A
					// data source the user assigned after sample binding is kept.
					if ( dp.DataSource == DataBindingUtilities.GetSampleData( ) )
						dp.DataSource = null;
				}
			}
		}

		/// <summary>
		/// Used to bind a DataPresenter to the demonstration data included with the control. (optional)
		/// </summary>
		/// <remarks>
		/// <p class="body"><b>BindToSampleData</b> provides a simple way to bind a DataPresenter to the demo data included with the product. Setting it back to false clears the <see cref="DataSource"/> if it still holds the sample data.</p>
		/// </remarks>
		[DefaultValue( false )]
		public bool BindToSampleData
		{
			get
			{
				return ( bool )this.GetValue( DataPresenterBase.BindToSampleDataProperty );
			}
			set
			{
				this.SetValue( DataPresenterBase.BindToSampleDataProperty, value );
			}
		}
		#endregion //BindToSampleData
	
		#region CellContainerGenerationMode

		private static void OnCellContainerGenerationModeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dp		= (DataPresenterBase)dependencyObject;
			CellContainerGenerationMode newGenerationMode = (CellContainerGenerationMode)e.NewValue;

			dp._cachedCellContainerGenerationMode = newGenerationMode;

			// The generation mode affects generated cell containers, so the cached value is stored
			// and styles are invalidated.
			dp.InvalidateGeneratedStyles( true, false );
		}

		/// <summary>
		/// Determines how generated Cell Containers are cached. (optional)
		/// </summary>
		/// <seealso cref="CellContainerGenerationMode"/>
		public CellContainerGenerationMode CellContainerGenerationMode
		{
			get
			{
				return (CellContainerGenerationMode)this.GetValue(DataPresenterBase.CellContainerGenerationModeProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.CellContainerGenerationModeProperty, value);
			}
		}
		#endregion //CellContainerGenerationMode
	
		#region ClipboardCellDelimiter

		/// <summary>
		/// Returns or sets the delimiter that is used to separate cells when performing clipboard operations.
		/// </summary>
		/// <seealso cref="ClipboardCellSeparatorProperty"/>
		/// <seealso cref="DataPresenterBase.ClipboardRecordSeparator"/>
		/// <seealso cref="System.Windows.Clipboard"/>
		[Bindable( true )]
		public string ClipboardCellDelimiter
		{
			get
			{
				return (string)this.GetValue( ClipboardCellDelimiterProperty );
			}
			set
			{
				this.SetValue( ClipboardCellDelimiterProperty, value );
			}
		}
		#endregion // ClipboardCellDelimiter
    
		#region ClipboardCellSeparator

		/// <summary>
		/// Returns or sets the separator that is used to separate cells when performing clipboard operations.
		/// </summary>
		/// <seealso cref="ClipboardCellSeparatorProperty"/>
		/// <seealso cref="DataPresenterBase.ClipboardRecordSeparator"/>
		/// <seealso cref="System.Windows.Clipboard"/>
		[Bindable( true )]
		public string ClipboardCellSeparator
		{
			get
			{
				return (string)this.GetValue(ClipboardCellSeparatorProperty);
			}
			set
			{
				this.SetValue(ClipboardCellSeparatorProperty, value);
			}
		}
		#endregion // ClipboardCellSeparator

		#region ClipboardRecordSeparator

		/// <summary>
		/// Returns or sets the delimiter that is used to separate records when performing clipboard operations.
		/// </summary>
		/// <seealso cref="ClipboardRecordSeparatorProperty"/>
		/// <seealso cref="DataPresenterBase.ClipboardCellSeparator"/>
		/// <seealso cref="System.Windows.Clipboard"/>
		[Bindable( true )]
		public string ClipboardRecordSeparator
		{
			get
			{
				return (string)this.GetValue( ClipboardRecordSeparatorProperty );
			}
			set
			{
				this.SetValue( ClipboardRecordSeparatorProperty, value );
			}
		}
		#endregion //ClipboardRecordSeparator

		#region CurrentView dependency property

		/// <summary>
		/// Returns the current view for the specified DataPresenterBase.
		/// </summary>
		/// <param name="d">DependencyObject for which to get the Current View.</param>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static ViewBase GetCurrentView( DependencyObject d )
		{
			return (ViewBase)d.GetValue( CurrentViewProperty );
		}

		/// <summary>
		/// Sets the CurrentView value for the specified DataPresenterBase.
		/// </summary>
		/// <param name="d">DependencyObject for which to set the Current View.</param>
		/// <param name="value">The new Current View value.</param>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static void SetCurrentView( DependencyObject d, ViewBase value )
		{
			d.SetValue( CurrentViewProperty, value );
		}
		#endregion // CurrentView dependency property
    
		#region DataItems

		/// <summary>
		/// Returns a collection of the data items that make up the <see cref="DataSource"/>. (Read Only).
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public DataItemsCollection DataItems
		{
			get
			{
				if ( this._dataItems == null )
					this._dataItems = new DataItemsCollection( this );

				return this._dataItems;
			}
		}
		#endregion //DataItems
    
		#region DataSource

		/// <summary>
		/// Gets/sets the collection that provides the data for the control.
		/// </summary>
		/// <seealso cref="DataSourceResetBehavior"/>
		[Bindable( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IEnumerable DataSource
		{
			get
			{
				return (IEnumerable)this.GetValue( DataPresenterBase.DataSourceProperty );
			} 
			set
			{
				this.SetValue( DataPresenterBase.DataSourceProperty, value );
			}
		}
		#endregion // DataSource
    
		#region DataSourceResetBehavior

		/// <summary>
		/// Returns or sets the behavior used when the data source is reset.
		/// </summary>
		/// <seealso cref="DataPresenterBase.DataSource"/>
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataSourceResetBehavior DataSourceResetBehavior
		{
			get
			{
				return (DataSourceResetBehavior)this.GetValue( DataPresenterBase.DataSourceResetBehaviorProperty );
			} 
			set
			{
				this.SetValue( DataPresenterBase.DataSourceResetBehaviorProperty, value );
			}
		}
		#endregion // DataSourceResetBehavior
    
		#region DefaultFieldLayout

		/// <summary>
		/// Returns or sets the current DefaultFieldLayout
		/// </summary>
		/// <remarks>
		/// <p class="body">The value must be a <see cref="FieldLayout"/> contained in the <see cref="DataPresenterBase.FieldLayouts"/> collection.</p>
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FieldLayout DefaultFieldLayout
		{
			get 
			{
				// When no default layout was assigned but layouts exist, the record manager's
				// layout is preferred, then the collection's own default. With no layouts this
				// returns the assigned value, which may be null.
				if ( this._defaultLayout == null && this._fieldLayouts != null && this._fieldLayouts.Count > 0 )
				{
					// If the DefaultFieldLayout is null but the record manager has a FieldLayout, return it.
					if ( this.RecordManager != null && this.RecordManager.FieldLayout != null )
						return this.RecordManager.FieldLayout;

					// Try to get the default field layout from the collection.
					return this._fieldLayouts.GetDefaultFieldLayout();
				}
	
				return _defaultLayout;
			}
			set 
			{
				// Only a layout from FieldLayouts, or null, is accepted. Any other layout throws.
				if (value != null && ! this.FieldLayouts.Contains(value))
					throw new ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_3"));

				_defaultLayout = value;
			}
		}
		#endregion //DefaultFieldLayout

		#region FieldLayouts

		/// <summary>
		/// Returns a collection of <see cref="FieldLayout"/> objects that define various aspects of a layout
		/// such as the <see cref="Field"/> list used and the appearance of a <see cref="DataRecord"/> (read-only).
		/// </summary>
		/// <seealso cref="FieldLayout"/>
		/// <seealso cref="DataPresenterBase.DefaultFieldLayout"/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FieldLayoutCollection FieldLayouts
		{
			get
			{
				if ( _fieldLayouts == null )
					this._fieldLayouts = new FieldLayoutCollection( this );

				return this._fieldLayouts;
			}
		}

		/// <summary>
		/// Returns the FieldLayoutsCollection if it has been allocated.
		/// </summary>
		internal FieldLayoutCollection FieldLayoutsIfAllocated
		{
			get { return this._fieldLayouts; }
		}

		/// <summary>
		/// Note that this attribute applies to the method declared after the region directive.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		#region ShouldSerializeFieldLayouts

		/// <summary>
		/// Returns true if any properties have been set in the <see cref="FieldLayoutsIfAllocated"/> collection.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeFieldLayouts()
		{
			return _fieldLayouts != null && _fieldLayouts.ShouldSerialize();
		}
		#endregion //ShouldSerializeFieldLayouts

		[EditorBrowsable( EditorBrowsableState.Never )]
		#region ResetFieldLayouts

		/// <summary>
		/// Clears the collection of <see cref="FieldLayout"/> objects that have been set in the <see cref="FieldLayoutsIfAllocated"/> collection.
		/// </summary>
		public void ResetFieldLayouts()
		{
			// Nothing is cleared unless the collection exists and reports serializable content, so
			// a Reset call never allocates the collection.
			if ( this.ShouldSerializeFieldLayouts() )
				this._fieldLayouts.Clear();
		}
		#endregion //ResetFieldLayouts
		#endregion //FieldLayouts

		#region FieldLayoutSettings

		/// <summary>
		/// Outside design mode, setting null falls back to the lazily created settings object, so
		/// the property is never null at run time. In design mode null is kept so the designer can
		/// clear it.
		/// </summary>
		private static object CoerceFieldLayoutSettings( DependencyObject target, object value )
		{
			DataPresenterBase dp = target as DataPresenterBase;

			if ( value == null && false == DesignerProperties.GetIsInDesignMode( dp ) )
				return dp.FieldLayoutSettings;

			return value;
		}

		/// <summary>
		/// Handle the FieldLayoutSettingsPropertyChanged handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnFieldLayoutSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A settings change is pushed to every existing layout first, with false for the
			// fourth argument, and then once more with true and no layout.
			if (this._fieldLayouts != null)
				foreach (FieldLayout fieldLayout in this._fieldLayouts)
					FieldLayout.ProcessFieldLayoutSettingsPropertyChanged(e, this._x_FieldLayoutSettings, this, false, fieldLayout, this);

			FieldLayout.ProcessFieldLayoutSettingsPropertyChanged(e, this._x_FieldLayoutSettings, this, true, null, this);
		}

		/// <summary>
		/// Returns the settings object that exposes properties that can be associated with a FieldLayout.
		/// </summary>
		/// <seealso cref="FieldLayout.FieldLayoutSettingsIfAllocated"/>
		public FieldLayoutSettings FieldLayoutSettings
		{
			get
			{
				// The settings object is created on first read outside design mode and hooked to
				// the change handler. Any later instance assigned through the setter is not hooked
				// here.
				if ( _x_FieldLayoutSettings == null && false == DesignerProperties.GetIsInDesignMode( this ) )
				{
					this._x_FieldLayoutSettings = new FieldLayoutSettings();
					this._x_FieldLayoutSettings.PropertyChanged += new PropertyChangedEventHandler(OnFieldLayoutSettingsPropertyChanged);
				}

				return this._x_FieldLayoutSettings;
			}
			set
			{
				this.SetValue(DataPresenterBase.FieldLayoutSettingsProperty, value);
			}
		}

		/// <summary>
		/// Returns the FieldLayoutSettings object if it has been allocated.
		/// </summary>
		internal FieldLayoutSettings FieldLayoutSettingsIfAllocated
		{
			get { return this._x_FieldLayoutSettings; }
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		#region ShouldSerializeFieldLayoutSettings

		/// <summary>
		/// Returns true if any properties have been set in the <see cref="FieldLayoutSettingsIfAllocated"/> collection.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeFieldLayoutSettings()
		{
			return this._x_FieldLayoutSettings != null && this._x_FieldLayoutSettings.ShouldSerialize();
		}
		#endregion //ShouldSerializeFieldLayoutSettings	

		[EditorBrowsable( EditorBrowsableState.Never )]
		#region ResetFieldLayoutSettings

		/// <summary>
		/// Clears any properties that have been set in the <see cref="FieldLayoutSettingsIfAllocated"/> collection.
		/// </summary>
		public void ResetFieldLayoutSettings()
		{
			if (this.ShouldSerializeFieldLayoutSettings())
			{
				if ( DesignerProperties.GetIsInDesignMode( this ) )
				{
					this.ClearValue( DataPresenterBase.FieldLayoutSettingsProperty );
				}
				else
				{
					// Outside design mode a new empty settings object is assigned rather than
					// cleared, because coercion would turn a null back into the existing instance.
					this.FieldLayoutSettings = new FieldLayoutSettings();
				}
			}
		}
		#endregion //ResetFieldLayoutSettings
		#endregion //FieldLayoutSettings

		#region FieldSettings

		#region CoerceFieldSettings
		private static object CoerceFieldSettings(DependencyObject target, object value)
		{
			DataPresenterBase dp = target as DataPresenterBase;

			if ( value == null && false == DesignerProperties.GetIsInDesignMode( dp ) )
				return dp.FieldSettings;
			
			return value;
		}
		#endregion //CoerceFieldSettings

		#region OnFieldSettingsPropertyChanged

		/// <summary>
		/// Handle the FieldSettingsPropertyChanged handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnFieldSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Field settings changes go to each allocated field, then to each layout (with no
			// field), then once at presenter level. Fields that were never allocated are skipped.
			if (this._fieldLayouts != null)
				foreach (FieldLayout fieldLayout in this._fieldLayouts)
				{
					FieldCollection fields = fieldLayout.FieldsIfAllocated;

					if (fields != null)
						foreach (Field field in fields)
							Field.ProcessFieldSettingsPropertyChanged(e, this._x_FieldSettings, this, false, false, field, fieldLayout, this);

					Field.ProcessFieldSettingsPropertyChanged(e, this._x_FieldSettings, this, false, true, null, fieldLayout, this);
				}

			Field.ProcessFieldSettingsPropertyChanged(e, this._x_FieldSettings, this, true, false, null, null, this);
		}
		#endregion //OnFieldSettingsPropertyChanged

		#region FieldSettings

		/// <summary>
		/// Returns the FieldSettings instance that contains much of the configuration and behavior for <see cref="Field"/>.
		/// </summary>
		public FieldSettings FieldSettings
		{
			get
			{
				if ( _x_FieldSettings == null && false == DesignerProperties.GetIsInDesignMode( this ) )
				{
					this._x_FieldSettings = new FieldSettings();
					this._x_FieldSettings.PropertyChanged += new PropertyChangedEventHandler(OnFieldSettingsPropertyChanged);
				}

				return this._x_FieldSettings;
			}
			set
			{
				this.SetValue(DataPresenterBase.FieldSettingsProperty, value);
			}
		}
		#endregion //FieldSettings

		#region FieldSettingsIfAllocated

		/// <summary>
		/// Returns the FieldSettings object if it has been allocated.
		/// </summary>
		internal FieldSettings FieldSettingsIfAllocated
		{
			get { return this._x_FieldSettings; }
		}
		#endregion //FieldSettingsIfAllocated

		#region ShouldSerializeFieldSettings

		/// <summary>
		/// Returns true if any properties have been set in the <see cref="FieldSettingsIfAllocated"/> collection.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public bool ShouldSerializeFieldSettings()
		{
			return this._x_FieldSettings != null && this._x_FieldSettings.ShouldSerialize();
		}
		#endregion //ShouldSerializeFieldSettings	
    
		#region ResetFieldSettings

		/// <summary>
		/// Clears any properties that have been set in the <see cref="FieldSettingsIfAllocated"/> collection.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetFieldSettings()
		{
			if ( this.ShouldSerializeFieldSettings() )
			{
				if ( DesignerProperties.GetIsInDesignMode( this ) )
				{
					this.ClearValue( DataPresenterBase.FieldSettingsProperty );
				}
				else
				{
					// As with FieldLayoutSettings, a fresh instance is used because coercion would
					// replace null with the current object.
					this.FieldSettings = new FieldSettings();
				}
			}
		}
		#endregion //ResetFieldSettings
		#endregion //FieldSettings

		#region GroupByArea
		/// <summary>
		/// The old area is detached and removed as a logical child only if this presenter is its
		/// parent. The new area is added as a logical child only after initialization, and only
		/// when it has no parent.
		/// </summary>
		private static void OnGroupByAreaChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;

			if ( dataPresenter != null )
			{
				GroupByArea oldArea = e.OldValue as GroupByArea;

				if ( oldArea != null )
				{
					oldArea.InitializeDataPresenter( null );

					if ( oldArea.Parent == dataPresenter )
						dataPresenter.InternalRemoveLogicalChild( oldArea );
				}

				dataPresenter._groupByArea = e.NewValue as GroupByArea;

				if ( dataPresenter._groupByArea != null )
				{
					dataPresenter._groupByArea.InitializeDataPresenter( dataPresenter );

					if ( dataPresenter.IsInitialized && dataPresenter._groupByArea.Parent == null )
						dataPresenter.InternalAddLogicalChild( dataPresenter._groupByArea );
				}

				dataPresenter.SetGroupByAreaStyle();
				dataPresenter.VerifyGroupByAreaLocation();
			}
		}

		private void SetGroupByAreaStyle()
		{
			if ( this._groupByArea == null )
				return;

			Style style = this.GroupByAreaStyle;

			// An assigned style is applied only when it differs from the current one. A null
			// GroupByAreaStyle leaves whatever style the area already has.
			if ( style != null && style != this._groupByArea.Style )
				this._groupByArea.Style = style;
		}

		/// <summary>
		/// Returns/sets the <see cref="GroupByArea"/> control.
		/// </summary>
		[Bindable(true)]
		public GroupByArea GroupByArea
		{
			get
			{
				return this._groupByArea;
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaProperty, value);
			}
		}
		#endregion //GroupByArea

		#region GroupByAreaFieldLabelStyle

		/// <summary>
		/// Returns/sets the <see cref="Style"/> used apply to the Field labels in the <see cref="GroupByArea"/>.
		/// </summary>
		/// <remarks>
		/// <p class="body">The GroupByAreaFieldLabelStyle property is used to apply the Style to the <see cref="GroupByAreaFieldLabel"/> controls within the <see cref="GroupByArea"/>.</p>
		/// <seealso cref="GroupByArea"/>
		/// <seealso cref="GroupByAreaFieldLabelStyleSelector"/>
		/// </remarks>
		///
		[Bindable(true)]
		[DefaultValue(null)]
		public Style GroupByAreaFieldLabelStyle
		{
			get
			{
				return (Style)this.GetValue(DataPresenterBase.GroupByAreaFieldLabelStyleProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaFieldLabelStyleProperty, value);
			}
		}
		#endregion //GroupByAreaFieldLabelStyle

		#region GroupByAreaFieldLabelStyleSelector

		/// <summary>
		/// Returns/sets the <see cref="StyleSelector"/> used to select the <see cref="Style"/> to apply to the Field labels in the <see cref="GroupByArea"/>.
		/// </summary>
		/// <remarks>
		/// <p class="body">The GroupByAreaFieldLabelStyleSelector property is used to apply the Style to the <see cref="GroupByAreaFieldLabel"/> controls within the <see cref="GroupByArea"/>.</p>
		/// <seealso cref="GroupByArea"/>
		/// <seealso cref="GroupByAreaFieldLabelStyle"/>
		/// </remarks>
		///
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StyleSelector GroupByAreaFieldLabelStyleSelector
		{
			get
			{
				return (StyleSelector)this.GetValue(DataPresenterBase.GroupByAreaFieldLabelStyleSelectorProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaFieldLabelStyleSelectorProperty, value);
			}
		}
		#endregion //GroupByAreaFieldLabelStyleSelector

		#region GroupByAreaLocation
		private static void OnGroupByAreaLocationChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;

			if ( dataPresenter != null )
				dataPresenter.VerifyGroupByAreaLocation( );
		}

		/// <summary>
		/// Provides a way to obtain and set the area for displaying the <see cref="GroupByArea"/>. (Read/Write)
		/// </summary>
		[Bindable( true )]
		[DefaultValue( GroupByAreaLocation.AboveDataArea )]
		public GroupByAreaLocation GroupByAreaLocation
		{
			get
			{
				return ( GroupByAreaLocation )this.GetValue( DataPresenterBase.GroupByAreaLocationProperty );
			}
			set
			{
				this.SetValue( DataPresenterBase.GroupByAreaLocationProperty, value );
			}
		}
		#endregion // GroupByAreaLocation
    
		#region GroupByAreaMode

		private static void OnGroupByAreaModeChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dp = target as DataPresenterBase;

			if ( dp != null )
			{
				dp.VerifyGroupByAreaLocation( );

				// The style version is bumped only once the control is initialized and has data.
				if ( dp.IsInitialized && dp.DataSource != null )
				{
					dp.BumpGroupByAreaStyleVersion( );
				}
			}
		}

		/// <summary>
		/// Returns/Sets the mode of the <see cref="GroupByArea"/>.  (Read/Write)
		/// </summary>
		public GroupByAreaMode GroupByAreaMode
		{
			get
			{
				return ( GroupByAreaMode ) this.GetValue( DataPresenterBase.GroupByAreaModeProperty );
			}
			set
			{
				this.SetValue( DataPresenterBase.GroupByAreaModeProperty, value );
			}
		}
		#endregion //GroupByAreaMode

		#region GroupByAreaMulti
		private static void OnGroupByAreaMultiChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;

			if ( dataPresenter != null )
			{
				GroupByAreaMulti oldArea = e.OldValue as GroupByAreaMulti;

				if ( oldArea != null )
				{
					oldArea.InitializeDataPresenter( null );

					if ( oldArea.Parent == dataPresenter )
						dataPresenter.InternalRemoveLogicalChild( oldArea );
				}

				dataPresenter._groupByAreaMulti = e.NewValue as GroupByAreaMulti;

				if ( dataPresenter._groupByAreaMulti != null )
				{
					dataPresenter._groupByAreaMulti.InitializeDataPresenter( dataPresenter );

					// Unlike GroupByArea, the multi area is added as a logical child without
					// waiting for initialization.
					if ( dataPresenter._groupByAreaMulti.Parent == null )
						dataPresenter.InternalAddLogicalChild( dataPresenter._groupByAreaMulti );
				}			

				dataPresenter.VerifyGroupByAreaLocation();
			}
		}

		/// <summary>
		/// Returns/sets the <see cref="GroupByAreaMulti"/> control.  (Read/Write)
		/// </summary>
		[Bindable(true)]
		public GroupByAreaMulti GroupByAreaMulti
		{
			get
			{
				return this._groupByAreaMulti;
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaMultiProperty, value);
			}
		}
		#endregion //GroupByAreaMulti

		#region GroupByAreaStyle

		/// <summary>
		/// Returns/sets the <see cref="Style"/> used apply to the <see cref="GroupByArea"/>.
		/// </summary>
		/// <remarks>
		/// <p class="body">The GroupByAreaStyle property is used to apply the Style to the <see cref="GroupByArea"/> control.</p>
		/// <seealso cref="GroupByArea"/>
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Bindable(true)]
		[DefaultValue(null)]
		public Style GroupByAreaStyle
		{
			get
			{
				return (Style)this.GetValue(DataPresenterBase.GroupByAreaStyleProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaStyleProperty, value);
			}
		}
		#endregion //GroupByAreaStyle

		#region IsExporting

		/// <summary>
		/// Indicates whether an export operation is in progress. (Read-Only)
		/// </summary>
		public bool IsExporting
		{
			get { return _isExporting; }
			internal set { _isExporting = value; }
		}
		#endregion //IsExporting
    
		#region IsGroupByAreaExpanded

		/// <summary>
		/// Returns/sets whether the GroupByArea is expanded.
		/// </summary>
		[Bindable( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool IsGroupByAreaExpanded
		{
			get
			{
				return (bool)this.GetValue( DataPresenterBase.IsGroupByAreaExpandedProperty );
			}
			set
			{
				this.SetValue( DataPresenterBase.IsGroupByAreaExpandedProperty, value );
			}
		}
		#endregion //IsGroupByAreaExpanded

		#region IsNestedDataDisplayEnabled

		private static void OnIsNestedDataDisplayEnabledChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dp = target as DataPresenterBase;
			// dp is dereferenced before the null check that follows, so this callback assumes the
			// target is a DataPresenterBase. The cached value backs the getter.
			bool isEnabled = (bool)e.NewValue;

			dp._cachedIsNestedDataDisplayEnabled = isEnabled;

			if ( null != dp && null != dp._recordManager )
				dp._recordManager.OnIsNestedDataDisplayEnabledChanged( );
		}

		/// <summary>
		/// Determines whether nested data display is enabled.  (Read/Write)
		/// </summary>
		/// <seealso cref="DataPresenterBase.FieldLayouts"/>
		[Bindable( true )]
		[DefaultValue( true )]
		public bool IsNestedDataDisplayEnabled
		{
			get
			{
				return _cachedIsNestedDataDisplayEnabled;
			}
			set
			{
				this.SetValue( DataPresenterBase.IsNestedDataDisplayEnabledProperty, value );
			}
		}
		#endregion // IsNestedDataDisplayEnabled

		#region IsSynchronizedWithCurrentItem
		private static void OnIsSynchronizedWithCurrentItemChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dp = target as DataPresenterBase;

			// Turning synchronization on applies the source's current item right away. Turning it
			// off changes nothing. Reading RecordManager here creates it if needed.
			if (dp != null && (bool)e.NewValue)
				dp.RecordManager.SetActiveRecordFromCurrentItem();
		}

		/// <summary>
		/// Indicates whether to synchronize the CurrentItem in the underlying business collection
		/// with the ActiveRecord/ActiveDataItem.
		/// </summary>
		/// <remarks>
		/// <p class="body">When this property is set to true, changing the ActiveRecord or ActiveDataItem
		/// in the DataPresenter will also result in the CurrentItem being set in the business collection.
		/// In addition, changing the CurrentItem in the underlying business collection will also result
		/// in the ActiveRecord/ActiveDataItem being updated to reflect the CurrentItem.
		/// </p>
		/// </remarks>
		public bool IsSynchronizedWithCurrentItem
		{
			get { return (bool)GetValue(IsSynchronizedWithCurrentItemProperty); }
			set { SetValue(IsSynchronizedWithCurrentItemProperty, value); }
		} 
		#endregion //IsSynchronizedWithCurrentItem
    
		#region IsUndoEnabled

		private static void OnIsUndoEnabledChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dataPresenter = (DataPresenterBase)d;

			// Turning undo off drops any recorded history, so it cannot be undone later after undo
			// is turned back on.
			if ( false.Equals( e.NewValue ) && null != dataPresenter._history )
				dataPresenter._history.Clear( );
		}

		/// <summary>
		/// Returns/sets whether undo is enabled. (Read/Write)
		/// </summary>
		[Bindable( true )]
		public bool IsUndoEnabled
		{
			get
			{
				return (bool)this.GetValue( DataPresenterBase.IsUndoEnabledProperty );
			}
			set
			{
				this.SetValue( DataPresenterBase.IsUndoEnabledProperty, value );
			}
		}
		#endregion // IsUndoEnabled

		#region RecordContainerGenerationMode

		/// <summary>
		/// Determines how generated record containers are cached. (optional)
		/// </summary>
		/// <seealso cref="RecordContainerGenerationModeProperty"/>
		public Infragistics.Windows.Controls.ItemContainerGenerationMode RecordContainerGenerationMode
		{
			get
			{
				return (Infragistics.Windows.Controls.ItemContainerGenerationMode)this.GetValue(DataPresenterBase.RecordContainerGenerationModeProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.RecordContainerGenerationModeProperty, value);
			}
		}
		#endregion //RecordContainerGenerationMode
    
		#region RecordLoadMode

		/// <summary>
		/// Indicates whether all or part of the records should be loaded. (optional)
		/// </summary>
		/// <seealso cref="RecordLoadModeProperty"/>
		[DefaultValue( Infragistics.Windows.DataPresenter.RecordLoadMode.LoadOnDemand )]
		public RecordLoadMode RecordLoadMode
		{
			get
			{
				return ( RecordLoadMode )this.GetValue( DataPresenterBase.RecordLoadModeProperty );
			}
			set
			{
				this.SetValue( DataPresenterBase.RecordLoadModeProperty, value );
			}
		}
		#endregion //RecordLoadMode

		#region RecordManager





		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public RecordManager RecordManager
		{
			get
			{
				// Created lazily with no parent. Records is first set from the manager's Current,
				// and the PropertyChanged handler keeps Records and ViewableRecords up to date
				// from then on.
				if ( _recordManager == null )
				{
					
					_recordManager = new RecordManager( this, null, null );
					_recordManager.PropertyChanged += new PropertyChangedEventHandler( OnRecordManagerPropertyChanged );





					// set the Records property as well
					this.SetValue( RecordsPropertyKey, _recordManager.Current );

				}

				return _recordManager;
			}
		}

		internal RecordManager RecordManagerIfAllocated
		{
			get { return this._recordManager; }
		}

		private void OnRecordManagerPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			switch ( e.PropertyName )
			{
				case "Current":
					this.SetValue( RecordsPropertyKey, _recordManager.Current );
					this.SetValue( ViewableRecordsPropertyKey, _recordManager.ViewableRecords );
					break;
			}
		}
		#endregion //RecordManager

		#region Records

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public RecordCollectionBase Records
		{
			get
			{
				// The record manager's data source is checked once before the first read, so
				// Records reflects the bound DataSource.
				if ( !_isRecordManagerDataSourceInitialized )
					this.VerifyRecordManagerDataSource();

				return (RecordCollectionBase)this.GetValue( DataPresenterBase.RecordsProperty );
			}
		}
		#endregion //Records

		#region ReportView

		/// <summary>
		/// Returns/sets a View instance that describes the <see cref="Records"/> visible in a printed report.
		/// </summary>
		public ReportViewBase ReportView
		{
			get
			{
				return (ReportViewBase)this.GetValue(DataPresenterBase.ReportViewProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.ReportViewProperty, value);
			}
		}
		#endregion //ReportView

		#region ScrollInfo

		/// <summary>
		/// Returns the <see cref="IScrollInfo"/> of the root record list control, or null if there is none.  (Read Only)
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IScrollInfo ScrollInfo
		{
			get
			{
				if ( this._rootRecordListControl != null )
					return this._rootRecordListControl.ScrollInfo;

				return null;
			}
		}
		#endregion //ScrollInfo

		#region ScrollingMode

		#region ScrollingModePropertySetCallback

		/// <summary>
		/// Values that are not defined members of ScrollingMode, such as casted integers, throw
		/// instead of returning false.
		/// </summary>
		private static bool OnValidateScrollingMode( object value )
		{
			// Validate the enum.
			if ( !Enum.IsDefined( typeof( ScrollingMode ), value ) )
				throw new ArgumentException();

			// Return true.
			return true;
		}

		/// <summary>
		/// Gets/sets a value indicating the scrolling mode to be used.
		/// </summary>
		public ScrollingMode ScrollingMode
		{
			get
			{
				return ( ScrollingMode )this.GetValue( ScrollingModeProperty );
			}
			set
			{
				this.SetValue( ScrollingModeProperty, value );
			}
		}
		
		/// <summary>
		/// Returns true if the ScrollingMode has been set on the object instance.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public bool ShouldSerializeScrollingMode()
		{
			return base.ReadLocalValue( ScrollingModeProperty ) != DependencyProperty.UnsetValue;
		}

		/// <summary>
		/// Resets the <see cref="ScrollingMode"/> property to its default value.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetScrollingMode()
		{
			this.ClearValue( ScrollingModeProperty);
		}
		#endregion //Scrolling
		#endregion //ScrollingMode

		#region SelectedItems

		/// <summary>
		/// Returns a holder object that groups two collections that indicate the selected record and the selected cells.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public SelectedItemHolder SelectedItems
		{
			get
			{
				if ( this._selectedItems == null )
					this._selectedItems = new SelectedItemHolder( this );

				return this._selectedItems;
			}
		}

		
		#endregion //SelectedItems
	}
}
