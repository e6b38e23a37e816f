/*
 * Turns a field's resolved filter-cell settings into a key that can be compared and hashed, so
 * fields whose filter cells would look alike share one key. The constructor reads the settings
 * once and computes the hash up front. When the data presenter is a report control, equality and
 * hashing use only the field.
 */
using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	internal class FilterCellElementKey : IEquatable<FilterCellElementKey>
	{
		private Style _cellPresenterStyle;
		private Style _cellValuePresenterStyle;
		private Style _editorStyle;
		private Type _editAsType;
		private Type _editorType;
		private FilterOperandUIType _operandUIType;
		private Visibility _clearButtonVisibility;
		private Visibility _filterOperatorVisibility;
		private CellContentAlignment _cellContentAlignment;

		private bool _isPrinting;
		private Field _field;

		private int _hashCode;

		internal FilterCellElementKey(Field field)
		{
			FieldLayout fieldLayout = field.Owner;
			// With no owning layout, cell presenters are treated as unused and _cellPresenterStyle
			// stays null.
			bool useCellPresenters = fieldLayout != null ? fieldLayout.UseCellPresenters : false;

			_cellValuePresenterStyle = field.GetFieldSettingsStyleResolved(FieldSettings.FilterCellValuePresenterStyleProperty);

			if (useCellPresenters)
				_cellPresenterStyle = field.CellPresenterStyleResolved;

			_editorStyle = field.GetFieldSettingsStyleResolved(FieldSettings.FilterCellEditorStyleProperty);
			_clearButtonVisibility = field.FilterClearButtonVisibilityResolved;
			_operandUIType = field.FilterOperandUITypeResolved;
			_editorType = field.FilterEditorTypeResolved;
			_editAsType = field.FilterEditAsTypeResolved;
			_filterOperatorVisibility = field.FilterOperatorVisibilityResolved;
			_cellContentAlignment = field.CellContentAlignmentResolved;
			_isPrinting = fieldLayout != null && fieldLayout.DataPresenter.IsReportControl;
			// The field is stored in every mode, not only when printing, because ToString always
			// returns the field's text.
			_field = field;

			if (_isPrinting)
				return;

			// The hash covers only the operand UI type, the editor type and the edit-as type.
			// Every other member Equals compares is left out, so equal keys always hash alike.
			// Example: an operand type with value 3 and an editor type hashing to 100 give 103.
			_hashCode = _operandUIType.GetHashCode();

			if (_editorType != null)
				_hashCode += _editorType.GetHashCode();

			if (_editAsType != null)
				_hashCode += _editAsType.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			FilterCellElementKey key = obj as FilterCellElementKey;

			return Equals(key);
		}

		public override int GetHashCode()
		{
			if (_isPrinting)
				return _field.GetHashCode();

			return _hashCode;
		}

		public override string ToString()
		{
			return _field.ToString();
		}

		public bool Equals(FilterCellElementKey key)
		{
			if (key == null)
				return false;

			// In report mode only the field reference decides equality, which matches the
			// field-based hash.
			if (_isPrinting)
				return _field == key._field;

			return _cellPresenterStyle == key._cellPresenterStyle
				&& _cellValuePresenterStyle == key._cellValuePresenterStyle
				&& _editorStyle == key._editorStyle
				&& _editAsType == key._editAsType
				&& _editorType == key._editorType
				&& _operandUIType == key._operandUIType
				&& _clearButtonVisibility == key._clearButtonVisibility
				&& _filterOperatorVisibility == key._filterOperatorVisibility
				&& _cellContentAlignment == key._cellContentAlignment;
		}
	}
}
