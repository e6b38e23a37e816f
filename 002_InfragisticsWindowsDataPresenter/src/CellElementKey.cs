/*
 * Turns a field's resolved cell settings into a key that can be compared and hashed, so fields
 * whose cells would look alike produce equal keys. The constructor reads every setting once.
 * Equals compares them, and GetHashCode returns a sum worked out in advance. When the data
 * presenter is a report control, the key stands for the field itself.
 */
using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	internal class CellElementKey : IEquatable<CellElementKey>
	{
		private bool _isExpandable;
		private bool _isVertical;

		private Style _cellPresenterStyle;
		private Style _cellValuePresenterStyle;
		private Style _editorStyle;

		private CellContentAlignment _cellContentAlignment;
		private Type _editAsType;
		private Type _editorType;

		private bool _isPrinting;
		private Field _field;

		private int _hashCode;
		private LabelElementKey _labelKey;

		internal CellElementKey( Field field )
		{
			FieldLayout fieldLayout = field.Owner;
			// A field with no owning layout counts as not using cell presenters, so the cell
			// presenter style and the label key stay null.
			bool useCellPresenters = fieldLayout != null
				? fieldLayout.UseCellPresenters
				: false;

			_isVertical = fieldLayout == null || !fieldLayout.IsHorizontal;
			_isExpandable = field.IsExpandableResolved;

			if ( useCellPresenters )
				_cellPresenterStyle = field.CellPresenterStyleResolved;

			_cellValuePresenterStyle = field.CellValuePresenterStyleResolved;
			_editorStyle = field.EditorStyleResolved;

			_cellContentAlignment = field.CellContentAlignmentResolved;
			_editAsType = field.EditAsTypeResolved;
			_editorType = field.EditorTypeResolved;

			if ( useCellPresenters )
				_labelKey = field.LabelElementKey;

			_isPrinting = fieldLayout != null && fieldLayout.DataPresenter.IsReportControl;

			if ( _isPrinting )
			{
				_field = field;
				return;
			}

			// The hash uses only part of what Equals compares, leaving out orientation and the
			// label key, so equal keys still hash alike. Example: an expandable field whose editor
			// type hashes to 400, with alignment value 2 and nothing else set, gives 1 + 400/20 +
			// 2 = 23.
			if ( _isExpandable )
				_hashCode = 1;

			if ( _cellPresenterStyle != null )
				_hashCode += _cellPresenterStyle.GetHashCode() / 20;

			if ( _cellValuePresenterStyle != null )
				_hashCode += _cellValuePresenterStyle.GetHashCode() / 20;

			if ( _editorStyle != null )
				_hashCode += _editorStyle.GetHashCode() / 20;

			
			_hashCode += (int)_cellContentAlignment;
			


			if ( _editAsType != null )
				_hashCode += _editAsType.GetHashCode() / 20;

			if ( _editorType != null )
				_hashCode += _editorType.GetHashCode() / 20;
		}

		public override bool Equals(object obj)
		{
			CellElementKey key = obj as CellElementKey;

			return this.Equals(key);
		}

		public override int GetHashCode()
		{
			if (_isPrinting)
				return _field.GetHashCode();

			return _hashCode;
		}

		public bool Equals( CellElementKey key )
		{
			if ( key == null )
				return false;

			// In report mode only the field reference is compared, which matches the field-based
			// hash.
			if ( this._isPrinting )
				return this._field == key._field;

			return _isVertical == key._isVertical
				&& _isExpandable == key._isExpandable
				&& _cellPresenterStyle == key._cellPresenterStyle
				&& _cellValuePresenterStyle == key._cellValuePresenterStyle
				&& _editorStyle == key._editorStyle
				&& _cellContentAlignment == key._cellContentAlignment
				&& _editAsType == key._editAsType
				&& _editorType == key._editorType
				&& Object.Equals( _labelKey, key._labelKey );
		}
	}
}
