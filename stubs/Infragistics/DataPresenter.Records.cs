// Stand-in for the data presenter's record model: Record and its collections, the RecordManager that builds
// DataRecords from a data source (enumerable properties of an item become child records under an
// ExpandableFieldRecord), selection holder and undo history. Only the members that 002 and 003 call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Infragistics.Windows.DataPresenter
{
	public enum RecordType { DataRecord, ExpandableFieldRecord, HeaderRecord }
	public enum FilterState : byte { FilteredIn, Unknown, FilteredOut, NeverFilter = 4 }
	public enum DataChangeType { CellDataChange, RecordDataChange }
	public enum RecordUpdatingAction { AcceptChanges, CancelUpdateRetainChanges, CancelUpdateDiscardChanges }

	public interface IExportOptions { }

	public abstract class Record : INotifyPropertyChanged
	{
		internal FilterState _cachedFilterState = FilterState.NeverFilter;
		bool _isExpanded;
		internal bool _isSelected;

		internal Record(FieldLayout layout, RecordCollectionBase parentCollection)
		{
			FieldLayout = layout;
			ParentCollection = parentCollection;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public FieldLayout FieldLayout { get; private set; }
		public RecordCollectionBase ParentCollection { get; private set; }
		public DataPresenterBase DataPresenter { get { return ParentCollection != null ? ParentCollection.DataPresenter : FieldLayout != null ? FieldLayout.DataPresenter : null; } }
		internal RecordManager RecordManager { get { return ParentCollection == null ? null : ParentCollection.ParentRecordManager; } }
		public Record ParentRecord { get { return ParentCollection == null ? null : ParentCollection.ParentRecord; } }
		public DataRecord ParentDataRecord { get { return ParentCollection == null ? null : ParentCollection.ParentDataRecord; } }

		// Activation goes through the presenter's ActiveRecord, which raises the activation events.
		public bool IsActive
		{
			get { DataPresenterBase dp = DataPresenter; return dp != null && dp.ActiveRecordInternal == this; }
			set
			{
				DataPresenterBase dp = DataPresenter;
				if (dp == null || value == IsActive) return;
				dp.ActiveRecord = value ? this : null;
			}
		}

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (_isExpanded == value) return;
				_isExpanded = value;
				RaisePropertyChangedEvent("IsExpanded");
				if (DataPresenter != null) DataPresenter.InvalidateRecordList();
			}
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				DataPresenterBase dp = DataPresenter;
				if (value == _isSelected || (value && !IsSelectable)) return;
				if (dp == null) _isSelected = value;
				else if (value) dp.SelectedItems.Records.Add(this);
				else dp.SelectedItems.Records.Remove(this);
			}
		}

		public bool? ShouldCollapseEmptyCells { get; set; }
		public bool? IsContainingCardCollapsed { get; set; }
		internal bool IsEnabledResolved { get { return true; } }
		internal bool? InternalIsFilteredOutNullable_Verify { get { return _cachedFilterState == FilterState.FilteredOut ? true : _cachedFilterState == FilterState.FilteredIn ? false : (bool?)null; } }
		internal RecordPresenter AssociatedRecordPresenter { get; set; }
		internal bool HasListeners { get { return PropertyChanged != null; } }
		internal double FarOffset { get { return 0; } }

		public abstract RecordType RecordType { get; }
		public virtual bool HasChildren { get { return false; } }
		public virtual bool IsSpecialRecord { get { return false; } }
		public virtual bool ShouldCollapseEmptyCellsResolved { get { return false; } }
		public virtual Record GetAssociatedRecord() { return null; }
		internal virtual bool CanDelete { get { return false; } }
		internal virtual RecordCollectionBase ChildRecordsInternal { get { return null; } }
		internal virtual bool HasChildrenInternal { get { return false; } }
		internal virtual bool HasChildData { get { RecordCollectionBase c = ChildRecordsInternal; return c != null && c.Count > 0; } }
		internal virtual bool IsDataRecord { get { return false; } }
		internal virtual bool IsIndexValid { get { return ParentCollection != null; } }
		internal virtual bool IsOnTopWhenFixed { get { return false; } }
		protected internal virtual bool IsSelectable { get { return true; } }
		internal virtual bool IsStillValid { get { return ParentCollection != null && ParentCollection.SparseArray.Contains(this); } }
		internal virtual void CloneAssociatedRecordSettings(Record associatedRecord, IExportOptions options) { }
		internal virtual RecordPresenter CreateRecordPresenter() { return null; }
		internal virtual void EnsureFiltersEvaluated() { }
		internal virtual void OnAssociatedRecordPresenterChanged() { }
		internal virtual bool ShouldCollapseCell(Field field) { return false; }
		internal virtual void SortChildren() { }
		internal virtual bool ToggleContainingCardCollapsedState(bool addToUndo) { return false; }
		internal virtual bool ToggleContainingCardEmptyCellsCollapsedState(bool addToUndo) { return false; }

		internal void DirtyScrollCount() { }
		internal void ClearSizeToContentManager(Cell cell) { }
		internal void InternalSetFilterState(FilterState state, bool raiseNotifications) { _cachedFilterState = state; }

		internal void FireInitializeRecord(bool reInitialize)
		{
			DataPresenterBase dp = DataPresenter;
			if (dp != null) dp.RaiseInitializeRecord(this, reInitialize);
		}

		internal void RaisePropertyChangedEvent(string name)
		{
			PropertyChangedEventHandler h = PropertyChanged;
			if (h != null) h(this, new PropertyChangedEventArgs(name));
		}
	}

	public class HeaderRecord : Record
	{
		internal HeaderRecord(FieldLayout layout, RecordCollectionBase parentCollection) : base(layout, parentCollection) { }
		public override RecordType RecordType { get { return RecordType.HeaderRecord; } }
	}

	public class TemplateDataRecord : DataRecord
	{
		internal TemplateDataRecord(FieldLayout layout, RecordCollectionBase parentCollection) : base(layout, parentCollection) { }
	}

	public class FilterRecord : DataRecord
	{
		internal FilterRecord(FieldLayout layout, RecordCollectionBase parentCollection) : base(layout, parentCollection) { }
	}

	// The child records of a DataRecord for one enumerable field; its own records come from ChildRecordManager.
	public class ExpandableFieldRecord : Record
	{
		RecordManager _childRecordManager;

		internal ExpandableFieldRecord(ExpandableFieldRecordCollection parentCollection, Field field) : base(parentCollection.FieldLayout, parentCollection)
		{
			Field = field;
		}

		public Field Field { get; private set; }
		public override RecordType RecordType { get { return RecordType.ExpandableFieldRecord; } }
		public override bool HasChildren { get { return HasChildrenInternal; } }
		internal override bool HasChildrenInternal { get { return ChildRecordManager.Unsorted.Count > 0; } }
		internal override RecordCollectionBase ChildRecordsInternal { get { return ChildRecordManager.Current; } }
		public RecordCollectionBase ChildRecords { get { return ChildRecordManager.Current; } }

		public RecordManager ChildRecordManager
		{
			get
			{
				if (_childRecordManager == null)
				{
					_childRecordManager = new RecordManager(DataPresenter, this, Field);
					_childRecordManager.DataSource = ParentDataRecord.GetCellValue(Field, true) as IEnumerable;
				}
				return _childRecordManager;
			}
		}
	}

	public class SparseArray : List<Record>
	{
		internal object GetItem(int index, bool create) { return this[index]; }
		internal IEnumerable NonNullItems { get { return this; } }
		internal void NotifyItemScrollCountChanged(Record record) { }
	}

	public class RecordCollectionBase : IEnumerable<Record>
	{
		readonly SparseArray _records = new SparseArray();
		readonly FieldLayout _fieldLayout;
		ViewableRecordCollection _viewableRecords;

		internal RecordCollectionBase(Record parentRecord, RecordManager parentRecordManager, FieldLayout fieldLayout)
		{
			ParentRecord = parentRecord;
			ParentRecordManager = parentRecordManager;
			_fieldLayout = fieldLayout;
		}

		public Record ParentRecord { get; private set; }
		public DataRecord ParentDataRecord { get { return ParentRecord as DataRecord ?? (ParentRecord == null ? null : ParentRecord.ParentDataRecord); } }
		public RecordManager ParentRecordManager { get; private set; }
		public DataPresenterBase DataPresenter { get { return ParentRecordManager == null ? null : ParentRecordManager.DataPresenter; } }
		public FieldLayout FieldLayout { get { return _fieldLayout ?? (_records.Count > 0 ? _records[0].FieldLayout : null); } }
		public int Count { get { return _records.Count; } }
		public Record this[int index] { get { return _records[index]; } }
		internal SparseArray SparseArray { get { return _records; } }
		public ViewableRecordCollection ViewableRecords { get { return _viewableRecords ?? (_viewableRecords = new ViewableRecordCollection(this)); } }

		internal void AddRecord(Record record) { _records.Add(record); }

		// Expands (true) or collapses (false) every record of the collection and of all its descendants.
		public void ExpandAll(bool expand)
		{
			foreach (Record r in _records)
			{
				r.IsExpanded = expand;
				RecordCollectionBase children = r.ChildRecordsInternal;
				if (children != null) children.ExpandAll(expand);
			}
		}

		public IEnumerator<Record> GetEnumerator() { return _records.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return _records.GetEnumerator(); }
	}

	public class ExpandableFieldRecordCollection : RecordCollectionBase
	{
		internal ExpandableFieldRecordCollection(DataRecord parentRecord, RecordManager parentRecordManager, FieldLayout fieldLayout)
			: base(parentRecord, parentRecordManager, fieldLayout) { }

		public new ExpandableFieldRecord this[int index] { get { return (ExpandableFieldRecord)base[index]; } }

		public int IndexOf(Field field)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Field == field) return i;
			return -1;
		}

		// Adds a child record for each expandable field of the layout that has none yet.
		internal void VerifyChildren()
		{
			foreach (Field f in FieldLayout.Fields)
				if (f.IsExpandableResolved && IndexOf(f) < 0) AddRecord(new ExpandableFieldRecord(this, f));
		}
	}

	public class ViewableRecordCollection
	{
		readonly RecordCollectionBase _records;
		internal ViewableRecordCollection(RecordCollectionBase records) { _records = records; }
		public int Count { get { return _records.Count; } }
		public Record this[int index] { get { return _records[index]; } }
		internal bool IsAddRecordOnTop { get { return false; } }
		internal SparseArray RecordCollectionSparseArray { get { return _records.SparseArray; } }
		internal bool EnsureFiltersEvaluated() { return false; }
	}

	// Builds and keeps the DataRecords of one data source (the root list, or an enumerable field of a record).
	public class RecordManager : INotifyPropertyChanged
	{
		IEnumerable _dataSource;
		List<DataRecord> _unsorted = new List<DataRecord>();

		internal RecordManager(DataPresenterBase dataPresenter, Record parentRecord, Field field)
		{
			DataPresenter = dataPresenter;
			Current = new RecordCollectionBase(parentRecord, this, null);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		internal DataPresenterBase DataPresenter { get; private set; }
		public RecordCollectionBase Current { get; private set; }
		public ViewableRecordCollection ViewableRecords { get { return Current.ViewableRecords; } }
		public IList<DataRecord> Unsorted { get { return _unsorted; } }
		public IList<DataRecord> Sorted { get { return _unsorted; } }
		public FieldLayout FieldLayout { get { return _unsorted.Count > 0 ? _unsorted[0].FieldLayout : null; } }
		public IList List { get; private set; }
		internal int UnderlyingDataVersion { get; private set; }
		internal bool DataSourceAllowsDelete { get { return List != null && !List.IsReadOnly && !List.IsFixedSize; } }
		internal bool DataSourceAllowsEdit { get { return true; } }
		internal bool DataSourceRaisesCellValueChangeEvents { get { return false; } }
		internal bool CanGetPropertiesFromDataSourceWithoutItems { get { return _dataSource is ITypedList; } }
		internal ResolvedRecordFilterCollection RecordFiltersResolved { get { return null; } }
		internal EditableCollectionViewProxy EditableCollectionView { get { return null; } }

		public IEnumerable DataSource
		{
			get { return _dataSource; }
			set
			{
				if (_dataSource == value) return;
				if (_dataSource is INotifyCollectionChanged) ((INotifyCollectionChanged)_dataSource).CollectionChanged -= OnDataSourceCollectionChanged;
				_dataSource = value;
				if (value is INotifyCollectionChanged) ((INotifyCollectionChanged)value).CollectionChanged += OnDataSourceCollectionChanged;
				LoadRecords();
			}
		}

		void OnDataSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (DataPresenter.CheckAccess()) LoadRecords();
			else DataPresenter.Dispatcher.BeginInvoke(new Action(LoadRecords));
		}

		// Rebuilds the record list from the source; records whose items are still there are kept.
		void LoadRecords()
		{
			UnderlyingDataVersion++;
			List = _dataSource == null ? null : _dataSource as IList ?? new ArrayList(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<object>(_dataSource)));
			List<DataRecord> old = _unsorted, added = new List<DataRecord>();
			_unsorted = new List<DataRecord>();
			for (int i = 0; List != null && i < List.Count; i++)
			{
				object item = List[i];
				DataRecord r = old.Find(x => ReferenceEquals(x.DataItemInternal, item) && !_unsorted.Contains(x));
				if (r == null && (r = DataRecord.Create(Current, item, false, i)) != null) added.Add(r);
				if (r == null) continue;
				r.InitializeDataItem(item, i);
				_unsorted.Add(r);
			}
			Current.SparseArray.Clear();
			Current.SparseArray.AddRange(_unsorted);
			foreach (DataRecord r in old)
				if (!_unsorted.Contains(r))
				{
					r.InternalSetIsDeleted();
					r.IsSelected = false;
				}
			foreach (DataRecord r in added) r.FireInitializeRecord(false);
			if (DataPresenter != null) DataPresenter.InvalidateRecordList();
		}

		internal RecordManager.SortGroupVersionTracker TrackSortGroupVersionNumberChanges(FieldLayout layout) { return null; }

		internal void OnCellValueChangeNotification(DataRecord record, PropertyChangedEventArgs e)
		{
			if (!DataPresenter.CheckAccess()) DataPresenter.Dispatcher.BeginInvoke(new Action(() => OnCellValueChangeNotification(record, e)));
			else if (string.IsNullOrEmpty(e.PropertyName)) record.RefreshCellValues(false, true);
			else record.RefreshCellValue(e.PropertyName, true);
		}

		internal void OnDataChanged(DataChangeType changeType, DataRecord record, Field field) { }
		internal void SetActiveRecordFromCurrentItem() { }
		internal void SetCurrentItemFromActiveRecord() { }
		internal void VerifySort() { }
		internal void PrepareForNewCurrentAddRecord() { }
		internal void OnIsNestedDataDisplayEnabledChanged() { }
		internal void InitializeAddRecordCellValuesFromCache(DataRecord record) { }
		internal object GetAddRecordCellData(Field field) { return null; }
		internal void SetAddRecordCellData(Field field, object value) { }
		internal Record GetAssociatedRecordInternal(Record record) { return null; }
		internal object AddNew(int recordOnTopOffset) { return List is IBindingList ? ((IBindingList)List).AddNew() : null; }

		internal bool CommitRecord(DataRecord record)
		{
			IEditableObject item = record.DataItem as IEditableObject;
			if (item != null && record.WasBeginEditCalled) item.EndEdit();
			return true;
		}

		internal bool DeleteRecord(DataRecord record)
		{
			if (!DataSourceAllowsDelete) return false;
			List.Remove(record.DataItem);
			if (!(List is INotifyCollectionChanged)) LoadRecords();
			return true;
		}

		public void ResetDataValueHistory(bool recursive)
		{
			foreach (DataRecord r in _unsorted) r.ResetDataValueHistory(recursive);
		}

		internal void UpdateRecordsWithPendingChanges(bool discardChanges, bool recursive)
		{
			foreach (DataRecord r in _unsorted) r.ProcessPendingChanges(discardChanges, recursive);
		}

		internal class SortGroupVersionTracker { }
	}

	public class EditableCollectionViewProxy
	{
		readonly IEditableCollectionView _view;
		internal EditableCollectionViewProxy(IEditableCollectionView view) { _view = view; }
		internal bool IsAddingNew { get { return _view.IsAddingNew; } }
		internal object CurrentAddItem { get { return _view.CurrentAddItem; } }
		internal bool CanCancelEdit { get { return _view.CanCancelEdit; } }
		internal bool IsEditingItem { get { return _view.IsEditingItem; } }
		internal object CurrentEditItem { get { return _view.CurrentEditItem; } }
		internal void EditItem(object item) { _view.EditItem(item); }
		internal void CancelNew() { _view.CancelNew(); }
		internal void CancelEdit() { _view.CancelEdit(); }
	}

	public class SelectedRecordCollection : ObservableCollection<Record>
	{
		protected override void InsertItem(int index, Record item)
		{
			if (item == null || Contains(item)) return;
			base.InsertItem(index, item);
			Mark(item, true);
		}

		protected override void RemoveItem(int index)
		{
			Record r = this[index];
			base.RemoveItem(index);
			Mark(r, false);
		}

		protected override void ClearItems()
		{
			List<Record> old = new List<Record>(this);
			base.ClearItems();
			foreach (Record r in old) Mark(r, false);
		}

		static void Mark(Record r, bool selected)
		{
			r._isSelected = selected;
			r.RaisePropertyChangedEvent("IsSelected");
		}
	}

	public class SelectedItemHolder
	{
		internal SelectedItemHolder(DataPresenterBase dataPresenter) { Records = new SelectedRecordCollection(); }
		public SelectedRecordCollection Records { get; private set; }
		internal void InternalClearSelection(bool clearRecords, bool clearCells, bool clearFields) { if (clearRecords) Records.Clear(); }
	}

	public class DataItemsCollection : ObservableCollection<object>
	{
		internal DataItemsCollection(DataPresenterBase dataPresenter) { }
	}

	public class UndoHistory
	{
		readonly List<object> _actions = new List<object>();
		internal void Clear() { _actions.Clear(); }
		internal void AddUndoActionInternal(object action) { _actions.Add(action); }

		internal bool PerformAction(object action, object context)
		{
			SingleCellValueAction a = action as SingleCellValueAction;
			bool done = a == null || a.Perform();
			if (done) _actions.Add(action);
			return done;
		}
	}

	internal class SingleCellValueAction
	{
		readonly object _value, _undoValue;
		readonly bool _useConverter, _isCommittingEdit;
		readonly DataRecord _record;
		readonly Field _field;

		internal SingleCellValueAction(object value, bool useConverter, DataRecord record, Field field, object undoValue, bool isCommittingEdit)
		{
			_value = value; _useConverter = useConverter; _record = record; _field = field; _undoValue = undoValue; _isCommittingEdit = isCommittingEdit;
		}

		internal bool Perform() { return _record.SetCellValue(_field, _value, _useConverter, false, false, _undoValue, _isCommittingEdit); }
	}

	internal class DeleteRecordsAction
	{
		internal DeleteRecordsAction(DataPresenterBase dataPresenter, Record[] records, bool isUndo) { }
	}
}
