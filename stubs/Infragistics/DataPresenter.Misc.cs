// Stand-in for the rest of the data presenter library that 002/003 reach: record/cell presenters and panels
// (plain elements built in code: the grid lists its records as rows of field values), view, group-by area,
// field chooser, filters, helpers, enums and interfaces.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Infragistics.Windows.Commands;

namespace Infragistics.Windows.DataPresenter
{
	public enum FieldAutoSizeOptions { }
	public enum FieldAutoSizeScope { }
	public enum FixedFieldLocation { }
	public enum ItemSizeType { Explicit, AutoMode, ExplicitAutoSize }
	public enum CellContentAlignment { }
	public enum CellContainerGenerationMode { Recycle }
	public enum CellClickAction { }
	public enum CellValueType { Raw, Converted, EditAsType }
	public enum DataSourceResetBehavior { ReuseRecordsViaEnumerator }
	public enum RecordLoadMode { LoadOnDemand }
	public enum ScrollingMode { Immediate }
	public enum FilterOperandUIType { }
	public enum BindingRetentionMode { AutoRelease, Retain }
	public enum GroupByAreaLocation { AboveDataArea }
	public enum GroupByAreaMode { Default }
	public enum SupportDataErrorInfo { None, RecordsOnly, RecordsAndCells }
	public enum DataValueChangedScope { OnlyRecordsInView }
	public enum LabelClickAction { Nothing }
	public enum DataErrorOperation { CellValueGet, CellValueSet, RecordUpdate }

	public interface IViewPanelInfo { }
	public interface IAutoResizeHost { }
	public interface IViewPanel { void OnSelectedItemsChanged(); }

	public abstract class RecordPresenter : Control
	{
		public static readonly DependencyProperty RecordProperty = DependencyProperty.Register("Record", typeof(Record), typeof(RecordPresenter), new FrameworkPropertyMetadata(null, OnRecordChangedCallback));
		public static readonly DependencyProperty TemplateGridViewProperty = DependencyProperty.Register("TemplateGridView", typeof(ControlTemplate), typeof(RecordPresenter));
		public static readonly DependencyProperty TemplateCardViewProperty = DependencyProperty.Register("TemplateCardView", typeof(ControlTemplate), typeof(RecordPresenter));

		public Record Record { get { return (Record)GetValue(RecordProperty); } set { SetValue(RecordProperty, value); } }
		public FieldLayout FieldLayout { get { return Record == null ? null : Record.FieldLayout; } }
		public DataPresenterBase DataPresenter { get { return Record == null ? null : Record.DataPresenter; } }
		public bool IsHeaderRecord { get { return Record is HeaderRecord; } }
		internal bool IsArrangedInView { get { return IsVisible; } }
		internal bool ShouldDisplayRecordContent { get { return true; } }
		internal bool ShouldDisplayGroupByRecordContent { get { return false; } }
		internal bool HasHeaderContent { get { return false; } }
		internal bool IsClearingBindings { get { return false; } }

		static void OnRecordChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((RecordPresenter)d).OnRecordChanged((Record)e.OldValue, (Record)e.NewValue);
		}

		protected virtual void OnRecordChanged(Record oldRecord, Record newRecord)
		{
			if (oldRecord != null)
			{
				oldRecord.PropertyChanged -= OnRecordNotifyPropertyChanged;
				if (oldRecord.AssociatedRecordPresenter == this) oldRecord.AssociatedRecordPresenter = null;
			}
			if (newRecord != null)
			{
				newRecord.PropertyChanged += OnRecordNotifyPropertyChanged;
				newRecord.AssociatedRecordPresenter = this;
			}
			BuildRow(newRecord);
		}

		void OnRecordNotifyPropertyChanged(object sender, PropertyChangedEventArgs e) { OnRecordPropertyChanged(e); }

		protected virtual void OnRecordPropertyChanged(PropertyChangedEventArgs e)
		{
			if (CheckAccess()) UpdateRow();
			else Dispatcher.BeginInvoke(new Action(UpdateRow));
		}

		// The plain row: an expander glyph, then the record's field values side by side.
		Border _row;
		TextBlock _expander;
		bool _narrowOnUp;

		protected override int VisualChildrenCount { get { return _row != null ? 1 : base.VisualChildrenCount; } }
		protected override Visual GetVisualChild(int index) { return _row ?? base.GetVisualChild(index); }

		void BuildRow(Record record)
		{
			if (_row != null) RemoveVisualChild(_row);
			_row = null;
			if (record != null)
			{
				StackPanel cells = new StackPanel { Orientation = Orientation.Horizontal };
				cells.Children.Add(_expander = new TextBlock { Width = 14 });
				DataRecord dr = record as DataRecord;
				if (dr != null && dr.FieldLayout != null)
					foreach (Field f in dr.FieldLayout.Fields)
					{
						if (f.IsExpandableResolved) continue;
						TextBlock cell = new TextBlock { Margin = new Thickness(0, 0, 8, 0) };
						cell.SetBinding(TextBlock.TextProperty, new Binding(f.Name) { Source = dr.DataItem, Mode = BindingMode.OneWay, Converter = f.Converter });
						cells.Children.Add(cell);
					}
				AddVisualChild(_row = new Border { Child = cells, BorderThickness = new Thickness(1), Padding = new Thickness(2, 1, 2, 1) });
				UpdateRow();
			}
			InvalidateMeasure();
		}

		internal void UpdateRow()
		{
			Record r = Record;
			if (_row == null || r == null) return;
			_expander.Text = r.HasChildren ? (r.IsExpanded ? "-" : "+") : null;
			_row.Background = r.IsSelected ? SystemColors.HighlightBrush : Brushes.Transparent;
			_row.BorderBrush = r.IsActive ? Brushes.Gray : null;
			SetValue(ForegroundProperty, r.IsSelected ? SystemColors.HighlightTextBrush : DependencyProperty.UnsetValue);
		}

		// Makes the record active and selected: alone, added to/removed from the selection (toggle),
		// or within the selection it is already in (keepSelection).
		void Select(bool toggle, bool keepSelection)
		{
			Record r = Record;
			DataPresenterBase dp = r == null ? null : r.DataPresenter;
			if (dp == null) return;
			SelectedRecordCollection selected = dp.SelectedItems.Records;
			if (toggle) r.IsSelected = !r.IsSelected;
			else if (!r.IsSelected || (!keepSelection && selected.Count > 1))
			{
				selected.Clear();
				r.IsSelected = true;
			}
			r.IsActive = true;
		}

		// A press keeps a multiple selection it falls in (so it can be dragged); the release narrows it.
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			Record r = Record;
			if (r == null) return;
			if (r.HasChildren && (e.OriginalSource == _expander ? e.ClickCount == 1 : e.ClickCount == 2))
				r.IsExpanded = !r.IsExpanded;
			bool toggle = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
			_narrowOnUp = !toggle;
			Select(toggle, true);
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			if (_narrowOnUp) Select(false, false);
			_narrowOnUp = false;
		}

		protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseRightButtonDown(e);
			Select(false, true);
		}

		internal virtual ControlTemplate GetDefaultTemplateProperty(DependencyProperty templateProperty) { return null; }
		internal virtual DataTemplate GetRecordContentAreaTemplate(FieldLayoutTemplateGenerator generator) { return null; }
		internal virtual Record GetRecordForMeasure() { return Record; }
		internal virtual void UpdateAutoFitProperties() { }
	}

	public class SummaryRecordPresenter : RecordPresenter { }
	public class RecordCellAreaBase : ContentControl { }
	public class DataRecordCellArea : RecordCellAreaBase { }
	public class SummaryRecordCellArea : RecordCellAreaBase { }
	public class HeaderLabelArea : Control { }
	public class LabelPresenter : Control { public Field Field { get; set; } }

	public class CellPresenter : CellPresenterBase
	{
		public override Field Field { get; set; }
		internal void OnRecordResized() { InvalidateMeasure(); }
	}

	public class CellValuePresenter : Control
	{
		internal static CellValuePresenter FromRecordAndField(DataRecord record, Field field) { return null; }
		internal static void SyncValueWithCellValue(DataRecord record, Field field) { }
		internal void SetValueInternal(object value, bool addToUndo) { }
		internal void UpdateDataError() { }
	}

	public class CellPresenterLayoutElementBase : FrameworkElement
	{
		internal LabelPresenter LabelPresenter { get { return null; } }
		internal CellValuePresenter CellValuePresenter { get { return null; } }
		internal void VerifyChildElements() { }
	}

	public class VirtualizingDataRecordCellPanel : Panel
	{
		internal static object CoerceCellClip(DependencyObject target, object value) { return value; }
	}

	// Lists the presenter's records one under another: each record, then the records of an expanded one
	// indented beneath it (an ExpandableFieldRecord's own records stand directly under its parent record).
	public class RecordListControl : ItemsControl
	{
		internal const string PartName = "PART_RecordListControl";
		internal static readonly ControlTemplate DataPresenterTemplate = CreateDataPresenterTemplate();
		bool _pending;

		internal IScrollInfo ScrollInfo { get { return null; } }

		static ControlTemplate CreateDataPresenterTemplate()
		{
			FrameworkElementFactory viewer = new FrameworkElementFactory(typeof(ScrollViewer));
			viewer.SetValue(FocusableProperty, false);
			viewer.SetValue(AllowDropProperty, true);
			viewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
			viewer.AppendChild(new FrameworkElementFactory(typeof(RecordListControl), PartName));
			return new ControlTemplate(typeof(DataPresenterBase)) { VisualTree = viewer };
		}

		internal void InvalidateRecords()
		{
			if (_pending) return;
			_pending = true;
			Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(Rebuild));
		}

		void Rebuild()
		{
			try
			{
				Items.Clear();
				DataPresenterBase dp = TemplatedParent as DataPresenterBase;
				if (dp != null) Add(dp.Records, 0);
			}
			finally { _pending = false; }
		}

		void Add(IEnumerable<Record> records, int level)
		{
			foreach (Record r in records)
			{
				if (r is ExpandableFieldRecord)
				{
					Add(r.ChildRecordsInternal, level);
					continue;
				}
				RecordPresenter rp = r.AssociatedRecordPresenter ?? r.CreateRecordPresenter();
				if (rp == null) continue;
				rp.Record = r;
				rp.Margin = new Thickness(16 * level, 0, 0, 0);
				rp.UpdateRow();
				Items.Add(rp);
				if (r.IsExpanded && r.HasChildren) Add(r.ChildRecordsInternal, level + 1);
			}
		}
	}

	public class ViewBase
	{
		internal bool DefaultAutoFit { get { return false; } }
		internal bool DefaultShouldCollapseEmptyCells { get { return false; } }
		internal bool DefaultShouldCollapseCards { get { return false; } }
		internal bool AutoFitToRecord { get { return false; } }
		internal Type RecordPresenterContainerType { get { return null; } }
		internal bool IsNestedPanelsSupported { get { return true; } }
	}

	public class FieldLayoutTemplateGenerator
	{
		internal GridFieldMap GridFieldMap { get { return null; } }
		internal DataTemplate TemplateDataRecordContentAreaTemplate { get { return null; } }
		internal DataTemplate GeneratedVirtualRecordContentAreaTemplate { get { return null; } }
	}

	public class GridFieldMap
	{
		internal Field GetFirstField() { return null; }
		internal Field GetLastField() { return null; }
	}

	public class TemplateDataRecordCache
	{
		internal double GetVirtPanelOffset(bool isWidth, bool includeIndent) { return 0; }
		internal double GetNestedContentChrome(Record record, bool isWidth) { return 0; }
	}

	public class GroupByArea : Control
	{
		internal GroupByArea(DataPresenterBase dataPresenter) { }
		internal void InitializeDataPresenter(DataPresenterBase dataPresenter) { }
	}

	public class GroupByAreaMulti : Control
	{
		internal void InitializeDataPresenter(DataPresenterBase dataPresenter) { }
	}

	public class FieldChooser : Control, ICommandHost { }

	public class DataPresenterCommands : CommandsBase
	{
		static DataPresenterCommands _instance;
		internal static DataPresenterCommands Instance { get { return _instance ?? (_instance = new DataPresenterCommands()); } }
	}

	internal class FieldDragManager
	{
		internal void OnDragEnd(MouseEventArgs e, bool cancel) { }
		internal void OnMouseMove(MouseEventArgs e) { }
	}

	public class RecordFilter { internal void Clear(bool raiseEvents) { } }

	public class ResolvedRecordFilterCollection
	{
		internal bool? MeetsCriteria(DataRecord record) { return null; }

		internal class FieldFilterInfo
		{
			internal RecordFilter RecordFilter { get; set; }
			internal Field Field { get; set; }
			internal RecordManager RecordManager { get; set; }
		}
	}

	public class SummaryResultCollection
	{
		internal static bool HasSummaryDependentOn(Cell cell, bool recursive) { return false; }
	}

	public class DataValueInfo { }

	public class DataErrorInfo
	{
		public DataErrorInfo(DataRecord record, Field field, Exception exception, DataErrorOperation operation, string message) { Message = message; }
		public string Message { get; private set; }
	}

	internal class CellTextConverterInfo
	{
		internal bool ShouldExportText { get { return false; } }
		internal static CellTextConverterInfo GetCachedConverter(Field field) { return null; }
		internal string ConvertCellValue(DataRecord record) { return null; }

		internal static string ConvertCellValue(DataRecord record, Field field)
		{
			object value = record.GetCellValue(field, true);
			return value == null ? null : value.ToString();
		}
	}

	internal static class GridUtilities
	{
		internal static object CoerceFieldElementVisibility(DependencyObject target, object value) { return value; }
		internal static bool IsNullOrEmpty(object value) { return value == null || value as string == string.Empty; }
		internal static FieldCollection GetFields(FieldLayout layout) { return layout == null ? null : layout.Fields; }

		// Guards a method against re-entry for the same object.
		internal static class Antirecursion
		{
			static readonly HashSet<KeyValuePair<object, string>> _active = new HashSet<KeyValuePair<object, string>>();
			internal static bool Enter(object item, string name, bool disallowMultipleEntries)
			{
				return _active.Add(new KeyValuePair<object, string>(item, name)) || !disallowMultipleEntries;
			}
			internal static void Exit(object item, string name) { _active.Remove(new KeyValuePair<object, string>(item, name)); }
		}
	}
}
