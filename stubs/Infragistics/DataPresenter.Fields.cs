// Stand-in for the data presenter's field model: Field, FieldLayout (with the property descriptors that read
// and write cell values), their collections and settings, and Cell/CellCollection. Only what 002 and 003 use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	public class Field : DependencyObject, INotifyPropertyChanged
	{
		public static readonly DependencyProperty DataTypeProperty = DependencyProperty.Register("DataType", typeof(Type), typeof(Field), new FrameworkPropertyMetadata(typeof(object)));
		internal static readonly DependencyPropertyKey IsUnboundPropertyKey = DependencyProperty.RegisterReadOnly("IsUnbound", typeof(bool), typeof(Field), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		object _label;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Name { get; set; }
		public object Label { get { return _label ?? Name; } set { _label = value; } }
		public Type DataType { get { return (Type)GetValue(DataTypeProperty); } set { SetValue(DataTypeProperty, value); } }
		public IValueConverter Converter { get; set; }
		public FieldLayout Owner { get; internal set; }
		public int Index { get { return Owner == null ? -1 : Owner.Fields.IndexOf(this); } }
		public virtual bool IsUnbound { get { return false; } }

		internal Type DataTypeUnderlying { get { return Nullable.GetUnderlyingType(DataType) ?? DataType; } }
		internal Type EditAsTypeResolved { get { return DataType; } }
		internal Type EditAsTypeResolvedUnderlying { get { return DataTypeUnderlying; } }
		internal Type EditorTypeResolved { get { return null; } }
		internal Type FilterEditorTypeResolved { get { return null; } }
		internal Type FilterEditAsTypeResolved { get { return DataType; } }
		internal bool IsExpandableByDefault { get { return DataType != typeof(string) && DataType != typeof(byte[]) && typeof(IEnumerable).IsAssignableFrom(DataType); } }
		internal bool IsExpandableResolved { get { return !IsUnbound && IsExpandableByDefault; } }
		internal CultureInfo ConverterCultureResolved { get { return CultureInfo.CurrentCulture; } }
		internal bool AllowEditResolved { get { return true; } }
		internal bool SupportDataErrorInfoResolved { get { return false; } }
		internal bool DataValueChangedNotificationsActiveResolved { get { return false; } }
		internal DataValueChangedScope DataValueChangedScopeResolved { get { return DataValueChangedScope.OnlyRecordsInView; } }
		internal bool CollapseWhenEmptyResolved { get { return false; } }
		internal Visibility VisibilityResolved { get { return Visibility.Visible; } }
		internal Visibility FilterClearButtonVisibilityResolved { get { return Visibility.Visible; } }
		internal Visibility FilterOperatorVisibilityResolved { get { return Visibility.Visible; } }
		internal FilterOperandUIType FilterOperandUITypeResolved { get { return default(FilterOperandUIType); } }
		internal CellClickAction CellClickActionResolved { get { return default(CellClickAction); } }
		internal LabelClickAction LabelClickActionResolved { get { return LabelClickAction.Nothing; } }
		internal CellContentAlignment CellContentAlignmentResolved { get { return default(CellContentAlignment); } }
		internal FieldAutoSizeOptions AutoSizeOptionsResolved { get { return default(FieldAutoSizeOptions); } }
		internal FieldAutoSizeScope AutoSizeScopeResolved { get { return default(FieldAutoSizeScope); } }
		internal Style CellPresenterStyleResolved { get { return null; } }
		internal Style CellValuePresenterStyleResolved { get { return null; } }
		internal Style EditorStyleResolved { get { return null; } }
		internal int LabelLineCount { get { return 1; } }
		internal LabelElementKey LabelElementKey { get { return new LabelElementKey(this); } }
		internal Style GetFieldSettingsStyleResolved(DependencyProperty property) { return null; }
		internal object GetConverterParameterResolved(DataRecord record) { return null; }

		internal object ConvertValue(object value, DataRecord record)
		{
			return Converter == null ? value : Converter.Convert(value, typeof(object), GetConverterParameterResolved(record), ConverterCultureResolved);
		}

		internal virtual void InitializeFrom(Field source)
		{
			Name = source.Name;
			_label = source._label;
			DataType = source.DataType;
			Converter = source.Converter;
		}

		internal static void ProcessFieldSettingsPropertyChanged(PropertyChangedEventArgs e, FieldSettings settings, DataPresenterBase dataPresenter,
			bool isDataPresenterLevel, bool isFieldLayoutLevel, Field field, FieldLayout fieldLayout, DataPresenterBase owner) { }

		internal void RaisePropertyChangedEvent(string name)
		{
			PropertyChangedEventHandler h = PropertyChanged;
			if (h != null) h(this, new PropertyChangedEventArgs(name));
		}
	}

	public class FieldCollection : ObservableCollection<Field>
	{
		readonly FieldLayout _owner;
		internal FieldCollection(FieldLayout owner) { _owner = owner; }

		public Field this[string name] { get { int i = IndexOf(name); return i < 0 ? null : this[i]; } }
		internal int ExpandableFieldsCount { get { return System.Linq.Enumerable.Count(this, f => f.IsExpandableResolved); } }
		internal int UnboundFieldsCount { get { return System.Linq.Enumerable.Count(this, f => f.IsUnbound); } }

		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Name == name) return i;
			return -1;
		}

		protected override void InsertItem(int index, Field item)
		{
			base.InsertItem(index, item);
			item.Owner = _owner;
		}

		protected override void RemoveItem(int index)
		{
			this[index].Owner = null;
			base.RemoveItem(index);
		}
	}

	[ContentProperty("Fields")]
	public class FieldLayout
	{
		readonly Dictionary<PropertyDescriptorProvider, LayoutPropertyDescriptorProvider> _providers = new Dictionary<PropertyDescriptorProvider, LayoutPropertyDescriptorProvider>();
		FieldCollection _fields;

		public FieldCollection Fields { get { return _fields ?? (_fields = new FieldCollection(this)); } }
		public FieldLayoutSettings Settings { get; set; }
		public DataPresenterBase DataPresenter { get; internal set; }
		public bool IsDefault { get; internal set; }
		public Field PrimaryField { get { return Fields.Count > 0 ? Fields[0] : null; } }
		internal FieldCollection FieldsIfAllocated { get { return _fields; } }
		internal bool IsInitialized { get; private set; }
		internal bool IsInitialRecordLoaded { get; private set; }
		internal bool AreFieldsInitialized { get; private set; }
		internal bool HasProviders { get { return _providers.Count > 0; } }
		internal bool UseCellPresenters { get { return false; } }
		internal bool IsHorizontal { get { return false; } }
		internal bool AllowDeleteResolved { get { return true; } }
		internal SupportDataErrorInfo SupportDataErrorInfoResolved { get { return SupportDataErrorInfo.None; } }
		internal bool IsAutoFitWidth { get { return false; } }
		internal bool IsAutoFitHeight { get { return false; } }
		internal bool IsEmptyCellCollapsingSupportedByView { get { return false; } }
		internal FieldLayoutTemplateGenerator StyleGenerator { get { return null; } }
		internal TemplateDataRecordCache TemplateDataRecordCache { get { return new TemplateDataRecordCache(); } }

		bool AutoGenerateFieldsResolved
		{
			get
			{
				FieldLayoutSettings s = Settings ?? (DataPresenter == null ? null : DataPresenter.FieldLayoutSettingsIfAllocated);
				return s == null || s.AutoGenerateFields != false;
			}
		}

		// Adds a field for each property of the items (when fields are auto-generated) and types the declared ones.
		internal void InitializeFields(object listObject, IEnumerable dataSource, RecordCollectionBase parentCollection, PropertyDescriptorProvider provider)
		{
			if (DataPresenter != null) DataPresenter.RaiseFieldLayoutInitializingEvent(this);
			if (AutoGenerateFieldsResolved)
				foreach (PropertyDescriptor pd in provider.Properties)
					if (Fields.IndexOf(pd.Name) < 0) Fields.Add(new Field { Name = pd.Name, DataType = pd.PropertyType });
			foreach (Field f in Fields)
			{
				PropertyDescriptor pd = f.IsUnbound ? null : provider.Properties.Find(f.Name, false);
				if (pd != null && f.ReadLocalValue(Field.DataTypeProperty) == DependencyProperty.UnsetValue) f.DataType = pd.PropertyType;
			}
			AreFieldsInitialized = IsInitialized = true;
			if (DataPresenter != null) DataPresenter.RaiseFieldLayoutInitializedEvent(this);
		}

		internal LayoutPropertyDescriptorProvider GetProvider(PropertyDescriptorProvider provider)
		{
			LayoutPropertyDescriptorProvider p;
			if (!_providers.TryGetValue(provider, out p)) _providers[provider] = p = new LayoutPropertyDescriptorProvider(provider);
			return p;
		}

		internal bool IsProviderCached(PropertyDescriptorProvider provider) { return _providers.ContainsKey(provider); }

		internal bool IsListObjectCompatible(object listObject, IEnumerable dataSource, bool exact, PropertyDescriptorProvider provider)
		{
			foreach (Field f in Fields)
				if (!f.IsUnbound && provider.Properties.Find(f.Name, false) == null) return false;
			return true;
		}

		internal void OnDataRecordLoaded() { IsInitialRecordLoaded = true; }
		internal void ShowCustomFilterSelectionControl(RecordFilter filter, RecordManager recordManager) { }
		internal static void ProcessFieldLayoutSettingsPropertyChanged(PropertyChangedEventArgs e, FieldLayoutSettings settings, DataPresenterBase dataPresenter,
			bool isDataPresenterLevel, FieldLayout fieldLayout, DataPresenterBase owner) { }

		// Maps the layout's fields onto the property descriptors of one kind of item.
		public class LayoutPropertyDescriptorProvider
		{
			readonly Dictionary<Field, FieldDescriptor> _descriptors = new Dictionary<Field, FieldDescriptor>();
			internal LayoutPropertyDescriptorProvider(PropertyDescriptorProvider provider) { Provider = provider; }
			internal PropertyDescriptorProvider Provider { get; private set; }

			internal FieldDescriptor GetFieldDescriptor(Field field)
			{
				FieldDescriptor d;
				if (!_descriptors.TryGetValue(field, out d))
				{
					PropertyDescriptor pd = field.IsUnbound ? null : Provider.Properties.Find(field.Name, false);
					_descriptors[field] = d = pd == null ? null : new FieldDescriptor(pd);
				}
				return d;
			}

			internal static bool HasPropertyDescriptorFor(Cell cell)
			{
				LayoutPropertyDescriptorProvider p = cell.Record.PropertyDescriptorProvider;
				return p != null && p.GetFieldDescriptor(cell.Field) != null;
			}

			internal static bool HasUnboundFieldWithPropertyDescriptor(DataRecord record) { return false; }
			internal static Field GetUnboundFieldWithPropertyDescriptor(DataRecord record, string propertyName) { return null; }
		}

		public class FieldDescriptor
		{
			internal FieldDescriptor(PropertyDescriptor pd) { PropertyDescriptor = pd; }
			internal PropertyDescriptor PropertyDescriptor { get; private set; }
			internal DataColumn DataColumn { get { return null; } }
		}
	}

	public class FieldLayoutCollection : ObservableCollection<FieldLayout>
	{
		readonly DataPresenterBase _dataPresenter;
		readonly Dictionary<Type, PropertyDescriptorProvider> _providers = new Dictionary<Type, PropertyDescriptorProvider>();
		RecordCollectionBase _templateDataRecords;

		internal FieldLayoutCollection(DataPresenterBase dataPresenter) { _dataPresenter = dataPresenter; }

		internal RecordCollectionBase TemplateDataRecords
		{
			get { return _templateDataRecords ?? (_templateDataRecords = new RecordCollectionBase(null, new RecordManager(_dataPresenter, null, null), null)); }
		}

		protected override void InsertItem(int index, FieldLayout item)
		{
			base.InsertItem(index, item);
			item.DataPresenter = _dataPresenter;
		}

		internal PropertyDescriptorProvider GetPropertyDescriptorProvider(object item, IEnumerable dataSource)
		{
			ITypedList typedList = item == null ? dataSource as ITypedList : null;
			Type key = item != null ? item.GetType() : typedList != null ? dataSource.GetType() : null;
			if (key == null) return null;
			PropertyDescriptorProvider p;
			if (!_providers.TryGetValue(key, out p))
				_providers[key] = p = new PropertyDescriptorProvider(item != null ? TypeDescriptor.GetProperties(item) : typedList.GetItemProperties(null));
			return p;
		}

		// The layout already used for this kind of item, else a declared layout whose fields it has, else a new one.
		internal FieldLayout GetDefaultLayoutForItem(object item, IEnumerable dataSource, RecordCollectionBase parentCollection, PropertyDescriptorProvider provider)
		{
			foreach (FieldLayout fl in this)
				if (fl.IsProviderCached(provider)) return fl;
			foreach (FieldLayout fl in this)
				if (!fl.HasProviders && fl.Fields.Count > 0 && fl.IsListObjectCompatible(item, dataSource, false, provider)) return fl;
			FieldLayout layout = new FieldLayout();
			Add(layout);
			return layout;
		}

		internal FieldLayout GetDefaultFieldLayout()
		{
			foreach (FieldLayout fl in this)
				if (fl.IsDefault) return fl;
			return Count > 0 ? this[0] : null;
		}

		internal bool ShouldSerialize() { return Count > 0; }
		internal void OnDataSourceChanged() { }
		internal void BumpSortVersions() { }
	}

	public class FieldSettings : DependencyObject, INotifyPropertyChanged
	{
		public static readonly DependencyProperty LabelPresenterStyleProperty = DependencyProperty.Register("LabelPresenterStyle", typeof(Style), typeof(FieldSettings));
		public static readonly DependencyProperty FilterCellValuePresenterStyleProperty = DependencyProperty.Register("FilterCellValuePresenterStyle", typeof(Style), typeof(FieldSettings));
		public static readonly DependencyProperty FilterCellEditorStyleProperty = DependencyProperty.Register("FilterCellEditorStyle", typeof(Style), typeof(FieldSettings));

		public event PropertyChangedEventHandler PropertyChanged;
		internal bool ShouldSerialize() { return GetLocalValueEnumerator().Count > 0; }

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			PropertyChangedEventHandler h = PropertyChanged;
			if (h != null) h(this, new PropertyChangedEventArgs(e.Property.Name));
		}
	}

	public class FieldLayoutSettings : INotifyPropertyChanged
	{
		bool? _autoGenerateFields;
		public event PropertyChangedEventHandler PropertyChanged;

		public bool? AutoGenerateFields
		{
			get { return _autoGenerateFields; }
			set
			{
				_autoGenerateFields = value;
				PropertyChangedEventHandler h = PropertyChanged;
				if (h != null) h(this, new PropertyChangedEventArgs("AutoGenerateFields"));
			}
		}

		internal bool ShouldSerialize() { return _autoGenerateFields.HasValue; }
	}

	public class Cell : INotifyPropertyChanged
	{
		PropertyChangedEventHandler _propertyChanged;
		List<DataValueInfo> _valueHistory;

		internal Cell(DataRecord record, Field field)
		{
			Record = record;
			Field = field;
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			add { bool had = HasListeners; _propertyChanged += value; if (!had) OnHasListenersChanged(); }
			remove { _propertyChanged -= value; if (!HasListeners) OnHasListenersChanged(); }
		}

		public DataRecord Record { get; private set; }
		public Field Field { get; private set; }
		public virtual bool IsUnbound { get { return false; } }
		public object Value { get { return Record.GetCellValue(Field, false); } set { Record.SetCellValue(Field, value); } }
		public object ConvertedValue { get { return Record.GetCellValue(Field, true); } }
		public bool IsDataChanged { get; private set; }
		public bool IsInEditMode { get { return false; } }
		public CellValuePresenter AssociatedCellValuePresenter { get { return CellValuePresenter.FromRecordAndField(Record, Field); } }
		internal CellValuePresenter AssociatedCellValuePresenterInternal { get { return null; } }
		internal bool HasListeners { get { return _propertyChanged != null; } }
		internal Type EditAsTypeResolved { get { return Field.EditAsTypeResolved; } }
		internal Type EditorTypeResolved { get { return Field.EditorTypeResolved; } }
		internal IList<DataValueInfo> DataValueInfoHistoryCache { get { return _valueHistory ?? (_valueHistory = new List<DataValueInfo>()); } }
		internal virtual bool HasCloneableSettings { get { return false; } }

		internal virtual void CloneAssociatedCellSettings(Cell associatedCell) { }
		protected virtual void OnHasListenersChanged() { }
		internal void RaiseAutomationValueChanged(object oldValue, object newValue) { }
		internal void EndEditMode(bool acceptChanges, bool force) { }
		internal void AddDataValueChangedHistoryEntryForCurrentValue() { }
		internal void ClearDataValueChangedHistory(bool clearAll) { _valueHistory = null; }

		internal void InternalSetDataChanged(bool value)
		{
			IsDataChanged = value;
			if (value) Record.InternalSetDataChanged(true);
		}

		internal void RaiseValueChangedNotifications() { Raise("Value"); Raise("ConvertedValue"); }
		internal void RaiseDataErrorNotifications() { Raise("DataError"); }

		void Raise(string name)
		{
			PropertyChangedEventHandler h = _propertyChanged;
			if (h != null) h(this, new PropertyChangedEventArgs(name));
		}
	}

	public class FilterCell : Cell
	{
		internal FilterCell(DataRecord record, Field field) : base(record, field) { }
	}

	public class CellCollection
	{
		readonly Dictionary<Field, Cell> _cells = new Dictionary<Field, Cell>();

		internal CellCollection(DataRecord record) { Record = record; }

		public DataRecord Record { get; private set; }
		FieldCollection Fields { get { return Record.FieldLayout.Fields; } }
		public int Count { get { return Fields.Count; } }
		public Cell this[int index] { get { return this[Fields[index]]; } }
		public Cell this[string fieldName] { get { Field f = Fields[fieldName]; return f == null ? null : this[f]; } }

		public Cell this[Field field]
		{
			get
			{
				Cell c;
				if (!_cells.TryGetValue(field, out c)) _cells[field] = c = CreateCell(field);
				return c;
			}
		}

		internal virtual Cell CreateCell(Field field) { return field.IsUnbound ? new UnboundCell(Record, field) : new Cell(Record, field); }

		public Cell GetCellIfAllocated(Field field)
		{
			Cell c;
			_cells.TryGetValue(field, out c);
			return c;
		}

		public Cell GetCellIfAllocated(int index) { return GetCellIfAllocated(Fields[index]); }
		public bool IsCellAllocated(Field field) { return _cells.ContainsKey(field); }
		public bool IsCellAllocated(int index) { return IsCellAllocated(Fields[index]); }

		internal void CloneAssociatedCellSettings(CellCollection source)
		{
			foreach (KeyValuePair<Field, Cell> p in source._cells)
				if (p.Value.HasCloneableSettings) this[p.Key].CloneAssociatedCellSettings(p.Value);
		}
	}
}
