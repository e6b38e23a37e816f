using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// A specialized type of <see cref="Cell"/> which is associated with an <see cref="UnboundField"/>.
    /// </summary>
    /// <seealso cref="UnboundField"/>
    public class UnboundCell : Cell
    {
        #region IValueHolder interface

        /// <summary>
        /// Interface used abstract the two different types of classes used for binding.
        /// </summary>
        private interface IValueHolder
        {
            void ClearBinding();
            object Value { get; set; }
        }

        #endregion //IValueHolder interface

        #region ValueHolder class

        /// <summary>
        /// Used to house the <see cref="Cell.ValueInternal"/> property when a binding is needed
        /// because the <see cref="FrameworkElement"/> is required to handle data context or <see cref="Binding.RelativeSource"/>.
        /// </summary>
        private class ValueHolder : DependencyObject, IValueHolder
        {
            internal static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
                typeof(object), 
                typeof(ValueHolder),
                new FrameworkPropertyMetadata(null, OnValueChanged));

            private UnboundCell _cell;
            private bool _bypassNotifications;
            private Binding _binding;

            internal ValueHolder(UnboundCell cell, DataRecord dr, PropertyPath bindingPath, BindingMode mode)
            {
                _cell = cell;

                Binding binding = new Binding();

                binding.Path = bindingPath;
                binding.Mode = mode;

                Debug.Assert(dr != null && dr.DataItem != null);
                binding.Source = dr.DataItem;

                // Notifications are suppressed while the binding is attached, so the first
                // transfer of the source value into the holder is not reported as a cell value
                // change.
                _bypassNotifications = true;

                try
                {
                    BindingOperations.SetBinding(this, ValueProperty, binding);
                    _binding = binding;
                }
                catch (Exception ex)
                {
                    // Any failure to attach the binding surfaces as an InvalidOperationException
                    // naming the field, with the original exception kept as the inner exception.
                    throw new InvalidOperationException(DataPresenterBase.GetString("LE_InvalidOperationException_6", cell.Field.Name), ex);
                }
                finally
                {
                    _bypassNotifications = false;
                }
            }

            private static void OnValueChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
            {
                ValueHolder holder = target as ValueHolder;

                if ( holder != null && holder._bypassNotifications == false && holder._cell != null )
                {
                    holder._cell.InternalOnValueChanged(e.OldValue, e.NewValue);
                }
            }

            public object Value
            {
                get { return this.GetValue(ValueProperty); }
                set { this.SetValue(ValueProperty, value); }
            }

            internal bool IsSameBinding(UnboundCell cell, DataRecord dr, PropertyPath bindingPath, BindingMode mode)
            {
                if (_cell != cell)
                    return false;

                if (dr == null)
                    return false;

                Binding binding = _binding;

                // Since we'll only create this when one of these is specified it really shouldn't be null.
                if (binding == null)
                    return false;

                // Path and Source are compared with ==, so the same instances are needed; a new
                // but equal path counts as a different binding.
                return 
                    (binding.Path == bindingPath) && 
                    (binding.Mode == mode) && 
                    (binding.Source == dr.DataItem);
            }

            public void ClearBinding()
            {
                // The flag is left set on purpose: clearing the binding changes Value back to its
                // default, which must not be reported as a cell change. A cleared holder is
                // dropped by ClearValueHolder and never reused.
                _bypassNotifications = true;
                BindingOperations.ClearAllBindings(this);
            }
        }

        #endregion //ValueHolder class

        #region ValueHolderWithDataContext class

        /// <summary>
        /// Used to house the <see cref="Cell.ValueInternal"/> property when a binding is needed
        /// because the <see cref="FrameworkElement"/> is required to handle data context or <see cref="Binding.RelativeSource"/>.
        /// </summary>
		// Derived from FrameworkContentElement instead of DependencyObject so that it can provide a data context.
        //
        private class ValueHolderWithDataContext : FrameworkContentElement, IValueHolder
		{
			internal static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
				typeof(object),
				typeof(ValueHolderWithDataContext),
				new FrameworkPropertyMetadata(null, OnValueChanged));
			
            private UnboundCell _cell;
			private bool _bypassNotifications;
            private BindingBase _binding;

			internal ValueHolderWithDataContext(UnboundCell cell, DataRecord dr, BindingBase binding)
			{
				_cell = cell;

				_bypassNotifications = true;

				try
				{
					// DataContext is set before the binding is attached so that a binding with no
					// explicit source resolves against the record's data item right away.
					this.DataContext = dr.DataItem;
					BindingOperations.SetBinding(this, ValueProperty, binding);
                    _binding = binding;
				}
				catch (Exception ex)
				{
                    throw new InvalidOperationException(DataPresenterBase.GetString("LE_InvalidOperationException_6", cell.Field.Name), ex);
				}
				finally
				{
					_bypassNotifications = false;
				}
			}

			internal BindingBase Binding
			{
				get { return _binding; }
			}

			private static void OnValueChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
			{
				ValueHolderWithDataContext holder = target as ValueHolderWithDataContext;

				if ( holder != null && holder._bypassNotifications == false && holder._cell != null )
				{
					holder._cell.InternalOnValueChanged(e.OldValue, e.NewValue);
				}
			}

			public object Value
			{
				get { return this.GetValue(ValueProperty); }
				set { this.SetValue(ValueProperty, value); }
			}

            public void ClearBinding()
			{
				// Same as ValueHolder.ClearBinding: the flag stays set because the holder is
				// discarded after this.
				_bypassNotifications = true;
				BindingOperations.ClearBinding(this, ValueProperty);
			}
        }

        #endregion //ValueHolderWithDataContext class

        #region Private Members

        private object _unboundData;
        private IValueHolder _valueHolder;
        #endregion //Private Members

        #region Constructor

        internal UnboundCell(DataRecord record, Field field)
            : base(record, field)
        {
        }

        #endregion //Constructor

        #region Base Class Overrides

            #region CloneAssociatedCellSettings

        internal override void CloneAssociatedCellSettings(Cell associatedCell)
        {
            base.CloneAssociatedCellSettings(associatedCell);

            UnboundCell associatedUnboundCell = associatedCell as UnboundCell;

            if (associatedUnboundCell != null)
            {
                // Only the locally stored value is copied. A bound value comes from the data item,
                // so the holder is not shared.
                _unboundData = associatedUnboundCell._unboundData;
            }
        }
            #endregion //CloneAssociatedCellSettings

            #region HasCloneableSettings

        internal override bool HasCloneableSettings
        {
            get 
            { 
                // A cell counts as having something to clone when it holds its own unbound value,
                // even if the base class has nothing.
                return 
                    _unboundData != null || 
                    base.HasCloneableSettings;
            }
        }
            #endregion //HasCloneableSettings
            
            #region IsUnbound

        /// <summary>
        /// Indicates whether the cell is bound to a field or is part of a new record.
        /// </summary>
        public override bool IsUnbound
        {
            get { return true; }
        } 
            #endregion //IsUnbound
          
            #region OnHasListenersChanged
        /// <summary>
        /// Called when the <see cref="Cell.HasListeners"/> property is changed.
        /// </summary>
        protected override void OnHasListenersChanged()
        {
            base.OnHasListenersChanged();

            // Once listeners exist, a live binding is needed so that changes in the data item
            // raise notifications; when the last one goes and nothing else needs the binding, it
            // is released.
            if (this.MaintainBindings)
            {
                this.VerifyBindingStatus();
            }
            else
                this.ClearValueHolder();
        }
            #endregion //OnHasListenersChanged

        #endregion //Base Class Overrides

        #region Properties

            #region Internal Properties

                #region MaintainBindings
            /// <summary>
            /// Indicates whether a binding should be created and maintained for this instance.
            /// </summary>
            internal bool MaintainBindings
            {
                // The binding is kept only while something depends on live values: Retain mode, a
                // summary that depends on this cell when no property descriptor exists for it,
                // change listeners, or an attached cell value presenter. Otherwise a binding is
                // made on demand for each read or write and released afterwards.
                get
                {
                    UnboundField field = this.Field as UnboundField;

                    bool maintainBindings = false;
                    
                    if (field != null &&
                        field.BindingRetentionMode == BindingRetentionMode.Retain)
                    {
                        maintainBindings = true;
                    }
                    else if (FieldLayout.LayoutPropertyDescriptorProvider.HasPropertyDescriptorFor(this) == false &&
                        SummaryResultCollection.HasSummaryDependentOn(this, false))
                    {
                        maintainBindings = true;
                    }
                    else if (this.HasListeners)
                    {
                        maintainBindings = true;
                    }
                    else if (this.AssociatedCellValuePresenterInternal != null)
                    {
                        maintainBindings = true;
                    }

                    return maintainBindings;
                }
            }

                #endregion //MaintainBindings

                #region ValueInternal

        /// <summary>
        /// The value that the cell represents.
        /// </summary>
        internal new object ValueInternal 
        { 
            get 
            { 
                this.VerifyBindingStatus();   
 
                // The holder may have been created by VerifyBindingStatus just for this read; it
                // is released again unless MaintainBindings asks to keep it.
                if (_valueHolder != null) 
                { 
                    // this is operating against a Binding so retrieve the value of the binding 
                    object result = _valueHolder.Value; 
 
                    if (this.MaintainBindings == false) 
                        this.ClearValueHolder(); 
 
                    return result; 
                } 
                else 
                { 
                    return _unboundData; 
                } 
            } 
            set 
            { 
                object oldValue = this.Value; 
 
                this.VerifyBindingStatus(); 
 
                // With a holder, the change notification comes from the holder's OnValueChanged
                // callback once the new value is stored, so InternalOnValueChanged is not called
                // here as well; otherwise it would fire twice.
                if (_valueHolder != null) 
                { 
                    // We want to only call SetValueInternal on the associated cell presenter  
                    // which the cell calls if we aren't using a binding. 
                    _valueHolder.Value = value; 
 
                    // When nothing needs the binding kept alive, it exists only for this write and
                    // is released straight after.
                    if (this.MaintainBindings == false) 
                        this.ClearValueHolder(); 
                } 
                else 
                { 
                    _unboundData = value; 
                    this.InternalOnValueChanged(oldValue, value); 
                } 
            }
        }                
                #endregion //ValueInternal
        #endregion //Internal Properties
        
        #endregion //Properties

        #region Methods

        #region Internal Methods

            #region InternalOnValueChanged
        internal void InternalOnValueChanged(object oldValue, object newValue)
        {
            // Raise the automation value changed event
            this.RaiseAutomationValueChanged(oldValue, newValue);
            
            // Raise value changed notifications
            this.RaiseValueChangedNotifications();

            // The record is assumed to be non-null here.
            DataRecord record = this.Record;

            if ( this.IsUnbound )
                record.RefreshCellValueHelper(this.Field, newValue);

            RecordManager manager = record.RecordManager;
            if ( null != manager )
                manager.OnDataChanged(DataChangeType.CellDataChange, record, this.Field);

            // Be sure the record's cells are initialized again
            // after the data change completes.
            record.FireInitializeRecord(true);

            // force the cell presenter to update itself 
            CellValuePresenter valuePresenter = this.AssociatedCellValuePresenter;
            if (null != valuePresenter)
                valuePresenter.SetValueInternal(this.ConvertedValue, false);
        }
            #endregion //InternalOnValueChanged
            
            #region RefreshBindings
        internal void RefreshBindings()
        {
            // The holder is cleared first so VerifyBindingStatus cannot keep it as the same
            // binding; a fresh binding then reads the source again.
            this.ClearValueHolder();
            this.VerifyBindingStatus();
        }
            #endregion //RefreshBindings
            
            #region ClearValueHolder
        internal void ClearValueHolder()
        {
            // This can be called more than once; once the holder is gone, it does nothing.
            if (_valueHolder != null)
            {
                _valueHolder.ClearBinding();
                _valueHolder = null;
            }
        }
            #endregion //ClearValueHolder

        #endregion //Internal Methods

        #region Private Methods

            #region IsSameBinding
        private bool IsSameBinding(DataRecord dr, BindingBase binding, PropertyPath bindingPath, BindingMode mode)
        {
            if (binding != null)
            {
                ValueHolderWithDataContext holder = _valueHolder as ValueHolderWithDataContext;
                
                // A BindingBase holder is the same only for the same binding instance and the same
                // data item as its DataContext.
                return
                    null != holder &&
                    holder.Binding == binding &&
                    dr.DataItem == holder.DataContext;
            }
            
            ValueHolder valueHolder = _valueHolder as ValueHolder;

            return valueHolder != null && valueHolder.IsSameBinding(this, dr, bindingPath, mode);
        }
            #endregion //IsSameBinding

            #region VerifyBindingStatus
        private void VerifyBindingStatus()
        {
            // first make sure it is an unbound field
            UnboundField unboundField = this.Field as UnboundField;

            if (unboundField == null)
                return;

            PropertyPath bindingPath = unboundField.BindingPath;
            BindingBase binding = unboundField.Binding;

            DataRecord dr = this.Record;

            // The add-record template never gets a binding, so values entered there are kept in
            // _unboundData.
            if ((bindingPath == null && binding == null)
                || dr.IsAddRecordTemplate)
            {
                // remove current or cleared Binding
                ClearValueHolder();
            }
            else
            {
                BindingMode mode = unboundField.BindingMode;

                // If the existing holder matches, it is kept, so its current value survives and no
                // change notification is raised.
                if (_valueHolder != null)
                {
                    // if the binding is the same keep using the same binding
                    if (this.IsSameBinding(dr, binding, bindingPath, mode))
                        return;

                    ClearValueHolder();
                }

                Debug.Assert(dr != null);

                // set the new binding
                if (dr != null)
                {
                    // A Binding set on the field takes precedence over BindingPath.
                    if ( null != binding )
						_valueHolder = new ValueHolderWithDataContext(this, dr, binding);
					else
						_valueHolder = new ValueHolder(this, dr, bindingPath, mode);
                }
            }
        } 
            #endregion //VerifyBindingStatus

        #endregion //Private Methods

        #endregion //Methods

    }

	/// <summary>
	/// Abstract class that derives from <b>Control</b> and that is the base class of both the <see cref="CellValuePresenter"/>
	/// and <see cref="LabelPresenter"/> classes.
	/// </summary>
    public abstract class CellPresenterBase : Control
	{
		#region Member Variables

		private CellPresenterLayoutElementBase _layoutElement;

		#endregion Member Variables

		#region Constructors

			#region Static Constructor

		/// <summary>
		/// Static constructor for the CellPresenterBase class.
		/// </summary>
		static CellPresenterBase()
		{
			// The clip and visibility of every cell and label presenter are coerced by the panel
			// and field helpers, whatever value a style or template sets.
			UIElement.ClipProperty.OverrideMetadata(typeof(CellPresenterBase), new FrameworkPropertyMetadata(null, new CoerceValueCallback(VirtualizingDataRecordCellPanel.CoerceCellClip)));
			UIElement.VisibilityProperty.OverrideMetadata(typeof(CellPresenterBase), new FrameworkPropertyMetadata(null, new CoerceValueCallback(GridUtilities.CoerceFieldElementVisibility)));
		}

			#endregion Static Constructor

		#endregion Constructors

		#region Base class overrides

			#region OnApplyTemplate

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// This is null when the template has no layout element; the internal methods below
			// then do nothing or return null.
			_layoutElement = Utilities.GetTemplateChild<CellPresenterLayoutElementBase>(this);

			base.OnApplyTemplate();
		}

			#endregion OnApplyTemplate

		#endregion Base class overrides

		#region Properties

			#region Public properties

				#region Field

		/// <summary>
		/// Gets and sets the <see cref="Field"/> the presenter is associated with.
		/// </summary>
		public abstract Field Field
		{
			get;
			set;
		}

				#endregion Field

			#endregion Public properties

			#region Internal properties

				#region CellRect

		private Rect _labelRect = Rect.Empty;

		internal Rect CellRect
		{
			set { _cellRect = value; }
			get { return _cellRect; }
		}

				#endregion CellRect

				#region LabelRect

		private Rect _cellRect = Rect.Empty;

		internal Rect LabelRect
		{
			set { _labelRect = value; }
			get { return _labelRect; }
		}

				#endregion LabelRect

			#endregion Internal properties

		#endregion Properties

		#region Methods

			#region Internal methods

			internal void InvalidateLayoutElement()
			{
				if (null != _layoutElement)
					_layoutElement.InvalidateMeasure();
			}

			/// <summary>
			/// The label flag picks the label presenter when true and the cell value presenter when
			/// false.
			/// </summary>
			internal FrameworkElement GetChild(bool label)
			{
				if (null != _layoutElement)
				{
					return label ? (FrameworkElement)_layoutElement.LabelPresenter :
						_layoutElement.CellValuePresenter;
				}

				return null;
			}

			internal virtual void SynchronizeChildElements()
			{
			}

			internal void VerifyLayoutElements()
			{
				if (null != _layoutElement)
					_layoutElement.VerifyChildElements();
			}
			#endregion Internal methods

		#endregion Methods
	}
}
