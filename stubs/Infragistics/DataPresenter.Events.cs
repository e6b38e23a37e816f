// Stand-in for the data presenter's event argument classes (Infragistics.Windows.DataPresenter.Events).
// Only the constructors and members that 002 and 003 use.
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter.Events
{
	public class RecordEventArgs : RoutedEventArgs
	{
		public RecordEventArgs(Record record) { Record = record; }
		public Record Record { get; private set; }
	}

	public class RecordActivatedEventArgs : RecordEventArgs { public RecordActivatedEventArgs(Record r) : base(r) { } }
	public class RecordActivatingEventArgs : RecordEventArgs { public RecordActivatingEventArgs(Record r) : base(r) { } public bool Cancel { get; set; } }
	public class RecordDeactivatingEventArgs : RecordEventArgs { public RecordDeactivatingEventArgs(Record r) : base(r) { } public bool Cancel { get; set; } }

	public class InitializeRecordEventArgs : RecordEventArgs { public InitializeRecordEventArgs(Record r, bool reInitialize) : base(r) { } }
	public class InitializeTemplateAddRecordEventArgs : RoutedEventArgs { public InitializeTemplateAddRecordEventArgs(DataRecord r) { } }
	public class RecordAddingEventArgs : RoutedEventArgs { public RecordAddingEventArgs(DataRecord r) { } public bool Cancel { get; set; } }
	public class RecordAddedEventArgs : RoutedEventArgs { public RecordAddedEventArgs(DataRecord r) { } }
	public class RecordUpdateCancelingEventArgs : RoutedEventArgs { public RecordUpdateCancelingEventArgs(DataRecord r) { } public bool Cancel { get; set; } }
	public class RecordUpdateCanceledEventArgs : RoutedEventArgs { public RecordUpdateCanceledEventArgs(DataRecord r) { } }
	public class RecordUpdatingEventArgs : RoutedEventArgs { public RecordUpdatingEventArgs(DataRecord r) { } public RecordUpdatingAction Action { get; set; } }
	public class RecordUpdatedEventArgs : RoutedEventArgs { public RecordUpdatedEventArgs(DataRecord r) { } }
	public class CellUpdatingEventArgs : RoutedEventArgs { public CellUpdatingEventArgs(DataRecord r, Field f) { } public bool Cancel { get; set; } }
	public class CellUpdatedEventArgs : RoutedEventArgs { public CellUpdatedEventArgs(DataRecord r, Field f) { } }
	public class DataValueChangedEventArgs : RoutedEventArgs { public DataValueChangedEventArgs(DataRecord r, Field f, CellValuePresenter p, IList<DataValueInfo> history) { } }
	public class FieldLayoutInitializingEventArgs : RoutedEventArgs { public FieldLayoutInitializingEventArgs(FieldLayout layout) { } }
	public class FieldLayoutInitializedEventArgs : RoutedEventArgs { public FieldLayoutInitializedEventArgs(FieldLayout layout) { } }

	public class DataErrorEventArgs : RoutedEventArgs
	{
		public DataErrorEventArgs(DataErrorInfo info) { Message = info.Message; }
		public string Message { get; set; }
		public bool Cancel { get; set; }
	}

	public class AssigningFieldLayoutToItemEventArgs : RoutedEventArgs
	{
		FieldLayout _fieldLayout;

		// With no layout given, the layout the collection holds (or makes) for this kind of item is offered.
		public AssigningFieldLayoutToItemEventArgs(object item, IEnumerable dataSource, FieldLayout layout, bool isAddRecord, DataPresenterBase dataPresenter,
			RecordCollectionBase parentCollection, PropertyDescriptorProvider provider, int listIndex)
		{
			_fieldLayout = layout ?? dataPresenter.FieldLayouts.GetDefaultLayoutForItem(item, dataSource, parentCollection, provider);
		}

		public FieldLayout FieldLayout { get { return _fieldLayout; } set { _fieldLayout = value; IsFieldLayoutExplicitlySet = true; } }
		internal bool IsFieldLayoutExplicitlySet { get; private set; }
	}

	public class RecordsInViewChangedEventArgs : RoutedEventArgs { }
	public class CellsInViewChangedEventArgs : RoutedEventArgs { }
	public class CellActivatedEventArgs : RoutedEventArgs { }
	public class CellActivatingEventArgs : RoutedEventArgs { }
	public class CellChangedEventArgs : RoutedEventArgs { }
	public class CellDeactivatingEventArgs : RoutedEventArgs { }
	public class ClipboardCopyingEventArgs : RoutedEventArgs { }
	public class ClipboardOperationErrorEventArgs : RoutedEventArgs { }
	public class ClipboardPastingEventArgs : RoutedEventArgs { }
	public class CustomFilterSelectionControlOpeningEventArgs : RoutedEventArgs { }
	public class EditModeEndedEventArgs : RoutedEventArgs { }
	public class EditModeEndingEventArgs : RoutedEventArgs { }
	public class EditModeStartedEventArgs : RoutedEventArgs { }
	public class EditModeStartingEventArgs : RoutedEventArgs { }
	public class EditModeValidationErrorEventArgs : RoutedEventArgs { }
	public class FieldChooserOpeningEventArgs : RoutedEventArgs { }
	public class FieldPositionChangedEventArgs : RoutedEventArgs { }
	public class FieldPositionChangingEventArgs : RoutedEventArgs { }
	public class GroupingEventArgs : RoutedEventArgs { }
	public class GroupedEventArgs : RoutedEventArgs { }
	public class InitializeCellValuePresenterEventArgs : RoutedEventArgs { }
	public class RecordCollapsedEventArgs : RoutedEventArgs { }
	public class RecordCollapsingEventArgs : RoutedEventArgs { }
	public class RecordExpandedEventArgs : RoutedEventArgs { }
	public class RecordExpandingEventArgs : RoutedEventArgs { }
	public class RecordFilterChangedEventArgs : RoutedEventArgs { }
	public class RecordFilterChangingEventArgs : RoutedEventArgs { }
	public class RecordFilterDropDownOpeningEventArgs : RoutedEventArgs { }
	public class RecordFilterDropDownPopulatingEventArgs : RoutedEventArgs { }
	public class RecordFixedLocationChangedEventArgs : RoutedEventArgs { }
	public class RecordFixedLocationChangingEventArgs : RoutedEventArgs { }
	public class RecordsDeletedEventArgs : RoutedEventArgs { }
	public class RecordsDeletingEventArgs : RoutedEventArgs { }
	public class SelectedItemsChangedEventArgs : RoutedEventArgs { }
	public class SelectedItemsChangingEventArgs : RoutedEventArgs { }
	public class SortedEventArgs : RoutedEventArgs { }
	public class SortingEventArgs : RoutedEventArgs { }
	public class SummaryResultChangedEventArgs : RoutedEventArgs { }
	public class SummarySelectionControlClosedEventArgs : RoutedEventArgs { }
	public class SummarySelectionControlOpeningEventArgs : RoutedEventArgs { }
}
