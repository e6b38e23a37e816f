/*
 * Turns a field's label style, line count and content alignment into a key that can be compared
 * and hashed, so labels that would look alike share one key. When the data presenter is a report
 * control, equality and hashing use only the field.
 */
using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	internal class LabelElementKey : IEquatable<LabelElementKey>
	{
		private Style _labelPresenterStyle;
		private bool _isPrinting;
		private Field _field;
		private int _lineCount;
		private int _hashCode;
		private CellContentAlignment _cellContentAlignment;

		internal LabelElementKey( Field field )
		{
			FieldLayout fieldLayout = field.Owner;

			_labelPresenterStyle = field.GetFieldSettingsStyleResolved( FieldSettings.LabelPresenterStyleProperty );
			_lineCount = field.LabelLineCount;
			_cellContentAlignment = field.CellContentAlignmentResolved;

			_isPrinting = fieldLayout.DataPresenter.IsReportControl;

			if ( _isPrinting )
			{
				_field = field;
				return;
			}

			// The hash sums the line count, the style hash (0 when there is no style) and the
			// alignment. Example: 2 lines, no style and alignment value 1 give 3.
			_hashCode = _lineCount.GetHashCode();
			_hashCode += _labelPresenterStyle != null ? _labelPresenterStyle.GetHashCode() : 0;
			_hashCode += _cellContentAlignment.GetHashCode();
		}

		public override int GetHashCode()
		{
			if ( _isPrinting )
				return _field.GetHashCode();

			return _hashCode;
		}

		public override bool Equals( object obj )
		{
			return obj is LabelElementKey
				&& Equals( (LabelElementKey)obj );
		}

		public bool Equals( LabelElementKey other )
		{
			if ( other == null )
				return false;

			// In report mode only the field reference is compared.
			if ( _isPrinting )
				return _field == other._field;

			return other != null
				&& other._labelPresenterStyle == this._labelPresenterStyle
				&& other._lineCount == this._lineCount
				&& other._cellContentAlignment == this._cellContentAlignment;
		}
	}
}
