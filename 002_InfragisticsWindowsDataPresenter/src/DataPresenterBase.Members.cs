using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Reporting;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The dependency properties, routed events, state and internal helpers that the other parts of
	/// DataPresenterBase use.
	/// </summary>
	public abstract partial class DataPresenterBase
	{
		#region Dependency properties

		static DependencyProperty Register(string name, Type type, object defaultValue, PropertyChangedCallback changed = null, CoerceValueCallback coerce = null)
		{
			return DependencyProperty.Register(name, type, typeof(DataPresenterBase), new FrameworkPropertyMetadata(defaultValue, changed, coerce));
		}

		public static readonly DependencyProperty ActiveCellProperty = Register("ActiveCell", typeof(Cell), null, OnActiveCellChangedCallback, OnCoerceActiveCell);
		public static readonly DependencyProperty ActiveDataItemProperty = Register("ActiveDataItem", typeof(object), null, OnActiveDataItemChanged, CoerceActiveDataItem);
		public static readonly DependencyProperty ActiveRecordProperty = Register("ActiveRecord", typeof(Record), null, OnActiveRecordChangedCallback, OnCoerceActiveRecord);
		public static readonly DependencyProperty AutoFitProperty = Register("AutoFit", typeof(bool?), null, OnAutoFitChanged);
		public static readonly DependencyProperty BindToSampleDataProperty = Register("BindToSampleData", typeof(bool), KnownBoxes.FalseBox, OnBindToSampleDataChanged);
		public static readonly DependencyProperty CellContainerGenerationModeProperty = Register("CellContainerGenerationMode", typeof(CellContainerGenerationMode), CellContainerGenerationMode.Recycle, OnCellContainerGenerationModeChanged);
		public static readonly DependencyProperty ClipboardCellDelimiterProperty = Register("ClipboardCellDelimiter", typeof(string), "\t");
		public static readonly DependencyProperty ClipboardCellSeparatorProperty = Register("ClipboardCellSeparator", typeof(string), "\t");
		public static readonly DependencyProperty ClipboardRecordSeparatorProperty = Register("ClipboardRecordSeparator", typeof(string), "\r\n");
		public static readonly DependencyProperty CurrentViewProperty = DependencyProperty.RegisterAttached("CurrentView", typeof(ViewBase), typeof(DataPresenterBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
		public static readonly DependencyProperty DataSourceProperty = Register("DataSource", typeof(IEnumerable), null);
		internal static readonly DependencyPropertyKey DataSourceInternalPropertyKey = DependencyProperty.RegisterReadOnly("DataSourceInternal", typeof(IEnumerable), typeof(DataPresenterBase), new FrameworkPropertyMetadata(null));
		internal static readonly DependencyProperty DataSourceInternalProperty = DataSourceInternalPropertyKey.DependencyProperty;
		public static readonly DependencyProperty DataSourceResetBehaviorProperty = Register("DataSourceResetBehavior", typeof(DataSourceResetBehavior), DataSourceResetBehavior.ReuseRecordsViaEnumerator);
		public static readonly DependencyProperty FieldLayoutSettingsProperty = Register("FieldLayoutSettings", typeof(FieldLayoutSettings), null, null, CoerceFieldLayoutSettings);
		public static readonly DependencyProperty FieldSettingsProperty = Register("FieldSettings", typeof(FieldSettings), null, null, CoerceFieldSettings);
		public static readonly DependencyProperty GroupByAreaProperty = Register("GroupByArea", typeof(GroupByArea), null, OnGroupByAreaChanged);
		public static readonly DependencyProperty GroupByAreaFieldLabelStyleProperty = Register("GroupByAreaFieldLabelStyle", typeof(Style), null);
		public static readonly DependencyProperty GroupByAreaFieldLabelStyleSelectorProperty = Register("GroupByAreaFieldLabelStyleSelector", typeof(StyleSelector), null);
		public static readonly DependencyProperty GroupByAreaLocationProperty = Register("GroupByAreaLocation", typeof(GroupByAreaLocation), GroupByAreaLocation.AboveDataArea, OnGroupByAreaLocationChanged);
		public static readonly DependencyProperty GroupByAreaModeProperty = Register("GroupByAreaMode", typeof(GroupByAreaMode), GroupByAreaMode.Default, OnGroupByAreaModeChanged);
		public static readonly DependencyProperty GroupByAreaMultiProperty = Register("GroupByAreaMulti", typeof(GroupByAreaMulti), null, OnGroupByAreaMultiChanged);
		public static readonly DependencyProperty GroupByAreaStyleProperty = Register("GroupByAreaStyle", typeof(Style), null);
		public static readonly DependencyProperty IsGroupByAreaExpandedProperty = Register("IsGroupByAreaExpanded", typeof(bool), KnownBoxes.TrueBox);
		public static readonly DependencyProperty IsNestedDataDisplayEnabledProperty = Register("IsNestedDataDisplayEnabled", typeof(bool), KnownBoxes.TrueBox, OnIsNestedDataDisplayEnabledChanged);
		public static readonly DependencyProperty IsSynchronizedWithCurrentItemProperty = Register("IsSynchronizedWithCurrentItem", typeof(bool), KnownBoxes.FalseBox, OnIsSynchronizedWithCurrentItemChanged);
		public static readonly DependencyProperty IsUndoEnabledProperty = Register("IsUndoEnabled", typeof(bool), KnownBoxes.FalseBox, OnIsUndoEnabledChanged);
		public static readonly DependencyProperty RecordContainerGenerationModeProperty = Register("RecordContainerGenerationMode", typeof(ItemContainerGenerationMode), ItemContainerGenerationMode.Recycle);
		public static readonly DependencyProperty RecordLoadModeProperty = Register("RecordLoadMode", typeof(RecordLoadMode), RecordLoadMode.LoadOnDemand);
		internal static readonly DependencyPropertyKey RecordsPropertyKey = DependencyProperty.RegisterReadOnly("Records", typeof(RecordCollectionBase), typeof(DataPresenterBase), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty RecordsProperty = RecordsPropertyKey.DependencyProperty;
		internal static readonly DependencyPropertyKey RenderVersionPropertyKey = DependencyProperty.RegisterReadOnly("RenderVersion", typeof(int), typeof(DataPresenterBase), new FrameworkPropertyMetadata(0));
		public static readonly DependencyProperty ReportViewProperty = Register("ReportView", typeof(ReportViewBase), null);
		public static readonly DependencyProperty ScrollingModeProperty = DependencyProperty.Register("ScrollingMode", typeof(ScrollingMode), typeof(DataPresenterBase),
			new FrameworkPropertyMetadata(ScrollingMode.Immediate), OnValidateScrollingMode);
		public static readonly DependencyProperty SortRecordsByDataTypeProperty = Register("SortRecordsByDataType", typeof(bool), KnownBoxes.FalseBox);
		internal static readonly DependencyPropertyKey ViewableRecordsPropertyKey = DependencyProperty.RegisterReadOnly("ViewableRecords", typeof(ViewableRecordCollection), typeof(DataPresenterBase), new FrameworkPropertyMetadata(null));

		#endregion //Dependency properties

		#region Routed events

		static RoutedEvent RegisterEvent<T>(string name) where T : RoutedEventArgs
		{
			return EventManager.RegisterRoutedEvent(name, RoutingStrategy.Bubble, typeof(EventHandler<T>), typeof(DataPresenterBase));
		}

		public static readonly RoutedEvent AssigningFieldLayoutToItemEvent = RegisterEvent<AssigningFieldLayoutToItemEventArgs>("AssigningFieldLayoutToItem");
		public static readonly RoutedEvent CellActivatedEvent = RegisterEvent<CellActivatedEventArgs>("CellActivated");
		public static readonly RoutedEvent CellActivatingEvent = RegisterEvent<CellActivatingEventArgs>("CellActivating");
		public static readonly RoutedEvent CellChangedEvent = RegisterEvent<CellChangedEventArgs>("CellChanged");
		public static readonly RoutedEvent CellDeactivatingEvent = RegisterEvent<CellDeactivatingEventArgs>("CellDeactivating");
		public static readonly RoutedEvent CellUpdatedEvent = RegisterEvent<CellUpdatedEventArgs>("CellUpdated");
		public static readonly RoutedEvent CellUpdatingEvent = RegisterEvent<CellUpdatingEventArgs>("CellUpdating");
		public static readonly RoutedEvent ClipboardCopyingEvent = RegisterEvent<ClipboardCopyingEventArgs>("ClipboardCopying");
		public static readonly RoutedEvent ClipboardOperationErrorEvent = RegisterEvent<ClipboardOperationErrorEventArgs>("ClipboardOperationError");
		public static readonly RoutedEvent ClipboardPastingEvent = RegisterEvent<ClipboardPastingEventArgs>("ClipboardPasting");
		public static readonly RoutedEvent CustomFilterSelectionControlOpeningEvent = RegisterEvent<CustomFilterSelectionControlOpeningEventArgs>("CustomFilterSelectionControlOpening");
		public static readonly RoutedEvent DataErrorEvent = RegisterEvent<DataErrorEventArgs>("DataError");
		public static readonly RoutedEvent DataValueChangedEvent = RegisterEvent<DataValueChangedEventArgs>("DataValueChanged");
		public static readonly RoutedEvent EditModeEndedEvent = RegisterEvent<EditModeEndedEventArgs>("EditModeEnded");
		public static readonly RoutedEvent EditModeEndingEvent = RegisterEvent<EditModeEndingEventArgs>("EditModeEnding");
		public static readonly RoutedEvent EditModeStartedEvent = RegisterEvent<EditModeStartedEventArgs>("EditModeStarted");
		public static readonly RoutedEvent EditModeStartingEvent = RegisterEvent<EditModeStartingEventArgs>("EditModeStarting");
		public static readonly RoutedEvent EditModeValidationErrorEvent = RegisterEvent<EditModeValidationErrorEventArgs>("EditModeValidationError");
		public static readonly RoutedEvent ExecutedCommandEvent = RegisterEvent<ExecutedCommandEventArgs>("ExecutedCommand");
		public static readonly RoutedEvent ExecutingCommandEvent = RegisterEvent<ExecutingCommandEventArgs>("ExecutingCommand");
		public static readonly RoutedEvent FieldChooserOpeningEvent = RegisterEvent<FieldChooserOpeningEventArgs>("FieldChooserOpening");
		public static readonly RoutedEvent FieldLayoutInitializedEvent = RegisterEvent<FieldLayoutInitializedEventArgs>("FieldLayoutInitialized");
		public static readonly RoutedEvent FieldLayoutInitializingEvent = RegisterEvent<FieldLayoutInitializingEventArgs>("FieldLayoutInitializing");
		public static readonly RoutedEvent FieldPositionChangedEvent = RegisterEvent<FieldPositionChangedEventArgs>("FieldPositionChanged");
		public static readonly RoutedEvent FieldPositionChangingEvent = RegisterEvent<FieldPositionChangingEventArgs>("FieldPositionChanging");
		public static readonly RoutedEvent GroupedEvent = RegisterEvent<GroupedEventArgs>("Grouped");
		public static readonly RoutedEvent GroupingEvent = RegisterEvent<GroupingEventArgs>("Grouping");
		public static readonly RoutedEvent InitializeCellValuePresenterEvent = RegisterEvent<InitializeCellValuePresenterEventArgs>("InitializeCellValuePresenter");
		public static readonly RoutedEvent InitializeRecordEvent = RegisterEvent<InitializeRecordEventArgs>("InitializeRecord");
		public static readonly RoutedEvent InitializeTemplateAddRecordEvent = RegisterEvent<InitializeTemplateAddRecordEventArgs>("InitializeTemplateAddRecord");
		public static readonly RoutedEvent RecordActivatedEvent = RegisterEvent<RecordActivatedEventArgs>("RecordActivated");
		public static readonly RoutedEvent RecordActivatingEvent = RegisterEvent<RecordActivatingEventArgs>("RecordActivating");
		public static readonly RoutedEvent RecordAddedEvent = RegisterEvent<RecordAddedEventArgs>("RecordAdded");
		public static readonly RoutedEvent RecordAddingEvent = RegisterEvent<RecordAddingEventArgs>("RecordAdding");
		public static readonly RoutedEvent RecordCollapsedEvent = RegisterEvent<RecordCollapsedEventArgs>("RecordCollapsed");
		public static readonly RoutedEvent RecordCollapsingEvent = RegisterEvent<RecordCollapsingEventArgs>("RecordCollapsing");
		public static readonly RoutedEvent RecordDeactivatingEvent = RegisterEvent<RecordDeactivatingEventArgs>("RecordDeactivating");
		public static readonly RoutedEvent RecordExpandedEvent = RegisterEvent<RecordExpandedEventArgs>("RecordExpanded");
		public static readonly RoutedEvent RecordExpandingEvent = RegisterEvent<RecordExpandingEventArgs>("RecordExpanding");
		public static readonly RoutedEvent RecordFilterChangedEvent = RegisterEvent<RecordFilterChangedEventArgs>("RecordFilterChanged");
		public static readonly RoutedEvent RecordFilterChangingEvent = RegisterEvent<RecordFilterChangingEventArgs>("RecordFilterChanging");
		public static readonly RoutedEvent RecordFilterDropDownOpeningEvent = RegisterEvent<RecordFilterDropDownOpeningEventArgs>("RecordFilterDropDownOpening");
		public static readonly RoutedEvent RecordFilterDropDownPopulatingEvent = RegisterEvent<RecordFilterDropDownPopulatingEventArgs>("RecordFilterDropDownPopulating");
		public static readonly RoutedEvent RecordFixedLocationChangedEvent = RegisterEvent<RecordFixedLocationChangedEventArgs>("RecordFixedLocationChanged");
		public static readonly RoutedEvent RecordFixedLocationChangingEvent = RegisterEvent<RecordFixedLocationChangingEventArgs>("RecordFixedLocationChanging");
		public static readonly RoutedEvent RecordUpdateCanceledEvent = RegisterEvent<RecordUpdateCanceledEventArgs>("RecordUpdateCanceled");
		public static readonly RoutedEvent RecordUpdateCancelingEvent = RegisterEvent<RecordUpdateCancelingEventArgs>("RecordUpdateCanceling");
		public static readonly RoutedEvent RecordUpdatedEvent = RegisterEvent<RecordUpdatedEventArgs>("RecordUpdated");
		public static readonly RoutedEvent RecordUpdatingEvent = RegisterEvent<RecordUpdatingEventArgs>("RecordUpdating");
		public static readonly RoutedEvent RecordsDeletedEvent = RegisterEvent<RecordsDeletedEventArgs>("RecordsDeleted");
		public static readonly RoutedEvent RecordsDeletingEvent = RegisterEvent<RecordsDeletingEventArgs>("RecordsDeleting");
		public static readonly RoutedEvent RecordsInViewChangedEvent = RegisterEvent<RecordsInViewChangedEventArgs>("RecordsInViewChanged");
		public static readonly RoutedEvent SelectedItemsChangedEvent = RegisterEvent<SelectedItemsChangedEventArgs>("SelectedItemsChanged");
		public static readonly RoutedEvent SelectedItemsChangingEvent = RegisterEvent<SelectedItemsChangingEventArgs>("SelectedItemsChanging");
		public static readonly RoutedEvent SortedEvent = RegisterEvent<SortedEventArgs>("Sorted");
		public static readonly RoutedEvent SortingEvent = RegisterEvent<SortingEventArgs>("Sorting");
		public static readonly RoutedEvent SummaryResultChangedEvent = RegisterEvent<SummaryResultChangedEventArgs>("SummaryResultChanged");
		public static readonly RoutedEvent SummarySelectionControlClosedEvent = RegisterEvent<SummarySelectionControlClosedEventArgs>("SummarySelectionControlClosed");
		public static readonly RoutedEvent SummarySelectionControlOpeningEvent = RegisterEvent<SummarySelectionControlOpeningEventArgs>("SummarySelectionControlOpening");

		#endregion //Routed events

		#region Member variables

		private Cell _activeCell;
		private Cell _cachedLastActiveCell;
		private Record _activeRecord;
		private bool? _cachedAutoFit;
		private bool _cachedIsNestedDataDisplayEnabled;
		private CellContainerGenerationMode _cachedCellContainerGenerationMode;
		private EventHandler<CellsInViewChangedEventArgs> _cellsInViewChangedEventHandler;
		private bool _clearingActiveCell;
		private DataItemsCollection _dataItems;
		private bool _dataSourceHasBeenCleared;
		private IList _dataSourceRootChildListWrappers;
		private CultureInfo _defaultConverterCulture;
		private FieldLayout _defaultLayout;
		private ViewBase _defaultView;
		private FieldDragManager _fieldDragManager;
		private int _fieldLayoutAutoSizeViewableCount;
		private FieldLayoutCollection _fieldLayouts;
		private GroupByArea _groupByArea;
		private GroupByAreaMulti _groupByAreaMulti;
		private UndoHistory _history;
		private readonly HashSet<Record> _initializeRecordSuspended = new HashSet<Record>();
		private bool _invalidateGeneratedStylesPending;
		private bool _isExporting;
		private bool _isRecordManagerDataSourceInitialized;
		private DispatcherOperation _postRecordsInViewChangedOperation;
		private MouseButtonEventArgs _previewMouseDownArgs;
		private RecordManager _recordManager;
		private int _renderVersion;
		private RecordListControl _rootRecordListControl;
		private SelectedItemHolder _selectedItems;
		private FieldLayoutSettings _x_FieldLayoutSettings;
		private FieldSettings _x_FieldSettings;

		internal delegate void DataErrorMessageDelegate(string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool processAsyncOnException);

		#endregion //Member variables

		#region Internal properties

		internal Panel CurrentPanel { get; set; }

		internal ViewBase CurrentViewInternal
		{
			get { return GetCurrentView(this) ?? _defaultView ?? (_defaultView = new ViewBase()); }
		}

		internal UndoHistory History
		{
			get { return _history ?? (_history = new UndoHistory()); }
		}

		internal bool IsReportControl { get { return false; } }
		internal int ScrollVersion { get; set; }
		internal bool SuppressExportingDataSourceException { get; set; }

		#endregion //Internal properties

		#region Internal methods

		// Resource text is looked up by name; with no resources the name (and its arguments) is the text.
		internal static string GetString(string name, params object[] args)
		{
			return args == null || args.Length == 0 ? name : name + ": " + string.Join(", ", args);
		}

		// Makes the record active, raising RecordDeactivating/RecordActivating (either can cancel) and RecordActivated.
		internal bool SetActiveRecord(Record record, bool fireEvents)
		{
			Record oldRecord = _activeRecord;
			if (record == oldRecord)
				return true;
			if (record != null && record.DataPresenter != this)
				return false;

			if (fireEvents)
			{
				if (oldRecord != null)
				{
					RecordDeactivatingEventArgs deactivating = new RecordDeactivatingEventArgs(oldRecord);
					this.RaiseRecordDeactivating(deactivating);
					if (deactivating.Cancel)
						return false;
				}
				if (record != null)
				{
					RecordActivatingEventArgs activating = new RecordActivatingEventArgs(record);
					this.RaiseRecordActivating(activating);
					if (activating.Cancel)
						return false;
				}
			}

			if (_activeCell != null && _activeCell.Record != record)
				_activeCell = null;
			_activeRecord = record;

			if (oldRecord != null)
				oldRecord.RaisePropertyChangedEvent("IsActive");
			if (record != null)
			{
				record.RaisePropertyChangedEvent("IsActive");
				if (fireEvents)
					this.RaiseRecordActivated(new RecordActivatedEventArgs(record));
			}
			return true;
		}

		// A cell of another record first makes that record active; the cell stays inactive if that is refused.
		internal void SetActiveCell(Cell cell)
		{
			if (cell != null && cell.Record != _activeRecord)
			{
				this.ActiveRecord = cell.Record;
				if (_activeRecord != cell.Record)
					return;
			}
			_activeCell = cell;
		}

		internal void ClearActiveRecord(bool force)
		{
			_activeCell = null;
			Record oldRecord = _activeRecord;
			if (oldRecord == null)
				return;
			_activeRecord = null;
			oldRecord.RaisePropertyChangedEvent("IsActive");
			this.ClearValue(ActiveRecordProperty);
		}

		internal void VerifyActiveRecordNotDeleted()
		{
			if (_activeRecord != null && !_activeRecord.IsStillValid)
				this.ClearActiveRecord(false);
		}

		// Returns true when InitializeRecord was already suspended for the record.
		internal bool SuspendInitializeRecordFor(Record record)
		{
			return !_initializeRecordSuspended.Add(record);
		}

		internal void ResumeInitializeRecordFor(Record record)
		{
			_initializeRecordSuspended.Remove(record);
		}

		internal Record GetRecordFromDataItem(object dataItem, bool recursive)
		{
			return FindRecord(this.RecordManager, DataRecord.GetObjectForRecordComparision(dataItem), recursive);
		}

		private static DataRecord FindRecord(RecordManager recordManager, object item, bool recursive)
		{
			foreach (DataRecord record in recordManager.Unsorted)
			{
				if (record.DataItemForComparison == item)
					return record;
				if (recursive && record.ChildRecordsIfAllocated != null)
				{
					foreach (ExpandableFieldRecord child in record.ChildRecordsIfAllocated)
					{
						DataRecord found = FindRecord(child.ChildRecordManager, item, true);
						if (found != null)
							return found;
					}
				}
			}
			return null;
		}

		// A data source set while XAML is still being read waits for the declared field layouts;
		// XamDataGrid.OnInitialized loads it.
		internal void InitializeRecordManagerDataSource()
		{
			if (!this.IsInitialized)
				return;
			_isRecordManagerDataSourceInitialized = true;
			this.RecordManager.DataSource = (IEnumerable)this.GetValue(DataSourceInternalProperty);
		}

		internal void VerifyRecordManagerDataSource()
		{
			if (!_isRecordManagerDataSourceInitialized)
				this.InitializeRecordManagerDataSource();
		}

		internal void InternalAddLogicalChild(object child)
		{
			_logicalChildren.Add(child);
			this.AddLogicalChild(child);
		}

		internal void InternalRemoveLogicalChild(object child)
		{
			_logicalChildren.Remove(child);
			this.RemoveLogicalChild(child);
		}

		// Generated styles wait for the template; without one the request stays pending.
		internal void InvalidateGeneratedStyles(bool regenerateTemplates, bool bumpVersion)
		{
			if (this.Template == null)
				_invalidateGeneratedStylesPending = true;
			else
				this.OnInvalidateGeneratedStyles();
		}

		internal void InvalidateGeneratedStylesAsync()
		{
			this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => this.InvalidateGeneratedStyles(true, false)));
		}

		private void OnInvalidateGeneratedStyles()
		{
			_invalidateGeneratedStylesPending = false;
			this.InvalidateMeasure();
		}

		// The template's record list shows the records; it is found once the template is applied.
		internal void VerifyContentSiteGrid()
		{
			_rootRecordListControl = this.GetTemplateChild(RecordListControl.PartName) as RecordListControl;
			this.InvalidateRecordList();
		}

		// Records were reloaded or expanded/collapsed: the record list is rebuilt.
		internal void InvalidateRecordList()
		{
			if (_rootRecordListControl != null)
				_rootRecordListControl.InvalidateRecords();
		}

		internal void ClearUndoHistory()
		{
			if (_history != null)
				_history.Clear();
		}

		internal void ClearPendingActiveRecordPresenter() { }
		internal void BumpGroupByAreaStyleVersion() { }
		internal void BumpSortVersion() { }
		internal void OnProcessSortCriteria(FieldLayout fieldLayout) { }
		internal void ProcessRecordWithPendingFilterHelper(DataRecord record) { }
		internal void ResetAllRecordsAutoSizeMaxDepth() { }
		internal void UpdateScrollBarVisibility() { }
		internal void VerifyGroupByAreaLocation() { }
		private void OnIsFocusWithinChanged(bool isFocusWithin) { }
		private void OnUnloaded(object sender, RoutedEventArgs e) { }

		#endregion //Internal methods
	}
}
