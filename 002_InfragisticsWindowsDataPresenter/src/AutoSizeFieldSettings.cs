/*
 * Holds a field's auto-size options and scope together as one small value, taken either from the
 * field's resolved settings or from values the caller passes in.
 */
namespace Infragistics.Windows.DataPresenter
{
	#region AutoSizeFieldSettings structure

	internal struct AutoSizeFieldSettings
	{
		internal FieldAutoSizeOptions Options;
		internal FieldAutoSizeScope Scope;

		internal AutoSizeFieldSettings(Field field)
		{
			this.Options = field.AutoSizeOptionsResolved;
			this.Scope = field.AutoSizeScopeResolved;
		}

		/// <summary>
		/// Lets a caller build settings directly, without a Field to read them from.
		/// </summary>
		internal AutoSizeFieldSettings(FieldAutoSizeOptions options, FieldAutoSizeScope scope)
		{
			this.Options = options;
			this.Scope = scope;
		} 
	}

	#endregion // AutoSizeFieldSettings structure

}
