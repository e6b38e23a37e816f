/*
 * Pairs a size with its sizing type. A NaN value means there is no size, as in Empty.
 * HasAutoModeSize and HasExplicitSize check the type and also check that the value is not NaN.
 */
using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	internal struct FieldSize : IEquatable<FieldSize>
	{
		public double Value;
		public ItemSizeType Type;

		public FieldSize( double value )
			: this( value, ItemSizeType.Explicit )
		{
		}

		public FieldSize( double value, ItemSizeType type )
		{
			this.Value = value;
			this.Type = type;
		}

		public override int GetHashCode()
		{
			// The value and type hashes are combined with a bitwise OR, so equal sizes always give
			// equal hashes.
			return this.Value.GetHashCode() | this.Type.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			return obj is FieldSize && this.Equals( (FieldSize)obj );
		}

		public override string ToString()
		{
			return string.Format( "{0}: {1}", this.Type, this.Value );
		}

		public bool HasAutoModeSize
		{
			get { return this.Type == ItemSizeType.AutoMode && !double.IsNaN( this.Value ); }
		}

		public bool HasExplicitSize
		{
			get { return this.Type != ItemSizeType.AutoMode && !double.IsNaN( this.Value ); }
		}

		public bool IsAuto
		{
			get
			{
				return this.Type == ItemSizeType.AutoMode
					|| this.Type == ItemSizeType.ExplicitAutoSize;
			}
		}

		public static FieldSize Empty
		{
			get { return new FieldSize( double.NaN ); }
		}

		public bool Equals( FieldSize other )
		{
			// double.Equals treats two NaN values as equal, so Empty equals Empty.
			return this.Type == other.Type
				&& this.Value.Equals( other.Value );
		}
	}
}
