using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
	#region UnboundField Class




	/// <summary>
	/// Field object that represents an unbound data item.
	/// </summary>
	public class UnboundField : Field
	{
		#region Member Variables

		private System.Windows.Data.BindingBase _binding;

		#endregion //Member Variables	

		#region Constructor

		/// <summary>
		/// Both BindingMode and BindingPath share one change callback, so changing either while a
		/// Binding is set re-runs validation. BindingRetentionMode has no callback and takes no
		/// part in it.
		/// </summary>
		static UnboundField()
		{
			// Statically create the binding related properties
			BindingModeProperty = DependencyProperty.Register( "BindingMode", typeof( BindingMode ), typeof( UnboundField ), new FrameworkPropertyMetadata( BindingMode.OneWay, OnBindingRelatedPropertyChanged ) );
			BindingPathProperty = DependencyProperty.Register( "BindingPath", typeof( PropertyPath ), typeof( UnboundField ), new FrameworkPropertyMetadata( null, OnBindingRelatedPropertyChanged ) );
			BindingRetentionModeProperty = DependencyProperty.Register( "BindingRetentionMode", typeof( BindingRetentionMode ), typeof( UnboundField ), new FrameworkPropertyMetadata( BindingRetentionMode.AutoRelease ) );

			// Now that we got the binding mode property updated, we can still override the default of other properties
			Field.DataTypeProperty.OverrideMetadata( typeof( UnboundField ),
				new FrameworkPropertyMetadata( typeof( string ) ) );

			// Used to identify an unbound field. When this is true, the field will not be used to load/save records
			// to the list object.
			Field.IsUnboundPropertyKey.OverrideMetadata( typeof( UnboundField ),
				new FrameworkPropertyMetadata( KnownBoxes.TrueBox ) );
		}

		/// <summary>
		/// Initializes a new <see cref="UnboundField"/>
		/// </summary>
		public UnboundField() { }
		#endregion //Constructor	
 
        #region InitializeFrom
		/// <summary>
		/// Copies the binding settings after the base state. BindingMode and BindingPath are
		/// assigned before Binding because the Binding setter validates against their current
		/// values.
		/// </summary>
		internal override void InitializeFrom( Field source )
		{
			UnboundField sourceField = source as UnboundField;

			// Make sure to call the base here. We want the dependency properties to be initialized and the
			// explicit field collections too.
			base.InitializeFrom( source );

			this.BindingMode = sourceField.BindingMode;
			this.BindingPath = sourceField.BindingPath;
			this.Binding = sourceField.Binding;
		}
		#endregion //InitializeFrom

		#region Properties

		#region IsUnbound

		/// <summary>
		/// Indicates this field is associated with an unbound field.
		/// </summary>
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public override bool IsUnbound
		{
			// Always true for this type, matching the IsUnbound key default overridden in the
			// static constructor.
			get { return true; }
		}
		#endregion //IsUnbound

		#region Binding

		/// <summary>
		/// Returns or sets the Binding which will be applied to the unbound field
		/// </summary>
		/// <value>
		/// <para class="body">
		/// Data-bound fields may be unbound or partially unbound in order to supply special handling for 
		/// string-based scenarios, such as merging data from multiple sources into a single field.
		/// </para>
		/// <para class="body">
		/// When you do not need to supply custom formatting via a converter, it is recommended that you use 
		/// the the BindingPath/BindingMode properties, as they are easier to use.</para>
		/// <para class="body">When you only want a field to display a value, but not be editable, so you 
		/// want to set Binding.Mode to <see cref="System.Windows.Data.BindingMode.OneWay" />. In addition,
		/// you may want to set <see cref="Field.AllowEditingResolved"/> to <b>False</b>, so that the field does not 
		/// become editable on the <see cref="Record"/>.
		/// </para>
		/// </value>
		/// <remarks>
		/// <para class="body">
		/// <b>Note:</b> This property is not affected by the CLR DefaultValueAttribute attribute. 
		/// </para>
		/// </remarks>
		/// <seealso cref="Field.AllowEditingResolved"/>
		/// <seealso cref="UnboundField.BindingRetentionMode"/>
		/// <seealso cref="Field.DataTypeResolved"/>
		/// <seealso cref="Record.IsKnown"/>
		[Bindable(false)]
        [DefaultValue(null)]
		public System.Windows.Data.BindingBase Binding
		{
			// Binding is a plain field rather than a dependency property, so it raises its own
			// change notification.
			get { return _binding; }
			set
			{
				// Assigning the same reference does nothing: no validation and no notification.
				if ( _binding != value )
				{
					// Validation runs before the assignment, so a rejected binding throws and
					// leaves the previous one in place.
					this.ValidateBindingSetting(value);

					_binding = value;

					this.RaisePropertyChangedEvent("Binding");
				}
			}
		}
		#endregion //Binding

		#region BindingMode

		/// <summary>
		/// Identifies the <see cref="BindingMode"/> dependency property.
		/// </summary>
		/// <seealso cref="BindingMode"/>
		public static readonly DependencyProperty BindingModeProperty;

		/// <summary>
		/// Returns or sets the <see cref="BindingMode"/> that will be applied to a column bound field or an unbound field with a <see cref="BindingPath"/> setting
		/// </summary>
		/// <value>
		/// <para class="body">
		/// Data-bound fields may be unbound or partially unbound in order to supply special handling for 
		/// string-based scenarios, such as merging data from multiple sources into a single field.
		/// </para>
		/// <para class="body">
		/// When you only want a field to display a value, but not be editable, so you 
		/// want to set Binding.Mode to <see cref="System.Windows.Data.BindingMode.OneWay" />. In addition,
		/// you may want to set <see cref="Field.AllowEditingResolved"/> to <b>False</b>, so that the field does not 
		/// become editable on the <see cref="Record"/>.
		/// </para>
		/// </value>
		/// <remarks>
		/// <para class="body">
		/// <b>Note:</b> This property is not affected by the CLR DefaultValueAttribute attribute. 
		/// </para>
		/// </remarks>
		/// <seealso cref="Field.AllowEditingResolved"/>
		/// <seealso cref="UnboundField.BindingRetentionMode"/>
		/// <seealso cref="Field.DataTypeResolved"/>
		/// <seealso cref="UnboundField.BindingPath"/>
		/// <seealso cref="Record.IsKnown"/>
		[DefaultValue(BindingMode.OneWay)]
		public BindingMode BindingMode
		{
			get { return (BindingMode)this.GetValue( UnboundField.BindingModeProperty ); }
			set { this.SetValue( UnboundField.BindingModeProperty, value ); }
		}
		#endregion //BindingMode

		#region BindingPath

		/// <summary>
		/// Identifies the <see cref="BindingPath"/> dependency property.
		/// </summary>
		/// <seealso cref="BindingPath"/>
		public static readonly DependencyProperty BindingPathProperty;

		/// <summary>
		/// Returns or sets a <see cref="PropertyPath"/> that is used to simply bind to the appropriate field value on the record's <see cref="Record.ListObject"/>
		/// </summary>
		/// <value>
		/// <para class="body">
		/// Data-bound fields may be unbound or partially unbound in order to supply special handling for 
		/// string-based scenarios, such as merging multiple values from multiple sources into a single field.
		/// </para>
		/// <para class="body">
		/// When you only want a field to display a value, but not be editable, you may want to set Binding.Mode to <see cref="System.Windows.Data.BindingMode.OneWay" />. 
		/// In addition, you may want to set <see cref="Field.AllowEditingResolved"/> to <b>False</b>, so that the field does not 
		/// become editable ont he <see cref="Record"/>.
		/// </para>
		/// </value>
		/// <remarks>
		/// <para class="body">
		/// <b>Note:</b> This property is not affected by the CLR DefaultValueAttribute attribute. 
		/// </para>
		/// </remarks>
		/// <seealso cref="Field.AllowEditingResolved"/>
		/// <seealso cref="UnboundField.BindingRetentionMode"/>
		/// <seealso cref="Field.DataTypeResolved"/>
		/// <seealso cref="UnboundField.BindingMode"/>
		/// <seealso cref="Record.IsKnown"/>
		[DefaultValue(null)]
		public PropertyPath BindingPath
		{
			get { return (PropertyPath)this.GetValue( UnboundField.BindingPathProperty ); }
			set { this.SetValue( UnboundField.BindingPathProperty, value ); }
		}
		#endregion //BindingPath

		#region BindingRetentionMode

		/// <summary>
		/// Identifies the <see cref="BindingRetentionMode"/> dependency property.
		/// </summary>
		/// <seealso cref="BindingRetentionMode"/>
		public static readonly DependencyProperty BindingRetentionModeProperty;

		/// <summary>
		/// Returns or sets whether a <see cref="System.Windows.Data.Binding"/> created for this field is retained or released after its <see cref="BindingMode"/> is changed.
		/// </summary>
		/// <value>
		/// <para class="body">
		/// Use this property if want you want hold onto a created Binding or if you are hooking binding events and want to continue to receive
		/// events even after the binding has been set. 
		/// </para>
		/// </value>
		/// <remarks>
		/// <para class="body">
		/// <b>Note:</b> This property is not affected by the CLR DefaultValueAttribute attribute. 
		/// </para>
		/// </remarks>
		/// <seealso cref="Field.DataTypeResolved"/>
		/// <seealso cref="Record.IsKnown"/>
		[Bindable(true), DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[Description("Specifies whether to auto-release binding objects or to retain them after they are created.")]
		[Category("Behavior")]
		public BindingRetentionMode BindingRetentionMode
		{
			get { return (BindingRetentionMode)this.GetValue( UnboundField.BindingRetentionModeProperty ); }
			set { this.SetValue( UnboundField.BindingRetentionModeProperty, value ); }
		}
		#endregion //BindingRetentionMode

		#endregion Properties

		#region Private Methods

		#region OnBindingRelatedPropertyChanged
		/// <summary>
		/// Runs after WPF has already stored the new BindingMode or BindingPath value. If a Binding
		/// is set, the conflict is reported by throwing, but the new property value stays stored.
		/// </summary>
		private static void OnBindingRelatedPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			UnboundField unboundField = target as UnboundField;

			System.Windows.Data.BindingBase binding = unboundField.Binding;

			if (null != binding)
				unboundField.ValidateBindingSetting(binding);
		}
		#endregion //OnBindingRelatedPropertyChanged

		#region ValidateBindingSetting
		/// <summary>
		/// Rule: an explicit Binding excludes both a non-null BindingPath and any BindingMode other
		/// than the registered default, OneWay. A null binding always passes. When both conflict,
		/// BindingPath is the one named in the message.
		/// </summary>
		private void ValidateBindingSetting(System.Windows.Data.BindingBase binding)
		{
			if (null != binding)
			{
				string propDesc = null;

				// Compared against the registered default rather than a literal, so changing the
				// default in the static constructor keeps this check in step.
				if (null != this.BindingPath)
					propDesc = "BindingPath";
				else if (!BindingMode.Equals(UnboundField.BindingModeProperty.DefaultMetadata.DefaultValue))
					propDesc = "BindingMode";

				if (null != propDesc)
					throw new InvalidOperationException(DataPresenterBase.GetString("LE_InvalidOperationException_26B", propDesc));
			}
		} 
		#endregion //ValidateBindingSetting

		#endregion //Private Methods
	}

	#endregion //UnboundField Class
}
