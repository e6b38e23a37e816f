using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Infragistics.Shared;
using Infragistics.Windows.Automation.Peers.Primitives;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.Scrolling;
using System.ComponentModel;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.Automation.Peers.Editors;
using Infragistics.Windows.Automation.Peers;
using Infragistics.Windows.Reporting;


namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// A control for displaying organized tabular data.
    /// </summary>
    public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IEmbeddedVisualPaginatorFactory
    {
        #region Private/Internal Members
        private List<object> _logicalChildren = new List<object>();
        internal bool _cachedOverallScrollCountDirty = true;
        private int _allRecordsAutoSizeMaxDepth = -1;
        #endregion Private/Internal Members

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        protected DataPresenterBase()
        {
            // The defaults are cached from the property metadata at construction time. The cached
            // fields are then valid before any property change callback has run for these
            // properties.
            this._cachedAutoFit = (bool?)AutoFitProperty.GetMetadata(this).DefaultValue;
            this._cachedIsNestedDataDisplayEnabled = (bool)IsNestedDataDisplayEnabledProperty.GetMetadata(this).DefaultValue;
            this._cachedCellContainerGenerationMode = (CellContainerGenerationMode)CellContainerGenerationModeProperty.GetMetadata(this).DefaultValue;

            this.Unloaded += OnUnloaded;
            // The group-by area is created per instance and stored through SetValue, so each
            // presenter owns its own area.
            this.SetValue(GroupByAreaProperty, new GroupByArea(this));
        }
        #endregion //Constructors

        #region ICommandHost Implementation

        #region Commands

        /// <summary>
        /// Returns the CommandsBase-derived class that will be used to execute commands.
        /// </summary>
        /// <remarks>
        /// <para class="body">The control will call <see cref="CommandsBase.ProcessCommand"/>
        /// to execute any commands targeted for this <see cref="ICommandHost"/>.</para>
        /// </remarks>
        protected internal override CommandsBase Commands
        {
            get
            {
                // All presenters share a single commands instance.
                return DataPresenterCommands.Instance;
            }
        }

        #endregion //Commands

        #endregion // ICommandHost Implementation

        #region Base Class Overrides

        #region OnApplyTemplate


		/// <summary>
		/// Invoked whenever application code or internal processes calls <see cref="System.Windows.FrameworkElement.ApplyTemplate()"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

            // The content site is verified after the base template is applied, because the
            // template parts only exist at that point.
            this.VerifyContentSiteGrid();
		}

		#endregion //OnApplyTemplate	

        #region OnCreateAutomationPeer

		/// <summary>
		/// Called when <see cref="System.Windows.UIElement.OnCreateAutomationPeer"/> is invoked.
		/// </summary>
		/// <returns>The <see cref="DataPresenterBaseAutomationPeer"/> for this <see cref="DataPresenterBase"/>.</returns>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new DataPresenterBaseAutomationPeer( this );
		}

		#endregion //OnCreateAutomationPeer

        #region OnInitialized

		/// <summary>
		/// Called when initialization is complete.
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected override void OnInitialized( EventArgs e )
		{
            // The group-by area is created in the constructor but only added as a logical child
            // here, and only if nothing else has parented it yet. Adding it twice, or while it has
            // another parent, is avoided.
            if (_groupByArea != null && _groupByArea.Parent == null)
                this.InternalAddLogicalChild(_groupByArea);

			base.OnInitialized( e );

			// Coercion of the settings properties is skipped at design time. At runtime it
			// resolves values that were left unset.
			if ( false == System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) )
			{
				this.CoerceValue(DataPresenterBase.FieldLayoutSettingsProperty);
				this.CoerceValue(DataPresenterBase.FieldSettingsProperty);
			}

			// set the Records property after the intialization is complete
			// therefore if the grid has a default view the view
			// binding will cause this property to be bound to the DataPresenter.Records
			// property of the view. We'll do this here since we don't care
			// about the items/records collection until the presenter has finished
			// initializing and wired up the DataItems collection changed listeners.
			this.SetValue( DataPresenterBase.ViewableRecordsPropertyKey, this.RecordManager.ViewableRecords );

			// This must be done whenever a child view become current after initialization. This applies to when we set
			// the active record in the record manager.
			this.RecordManager.SetActiveRecordFromCurrentItem();
		}

        #endregion  // OnInitialized

        #region LogicalChildren

        /// <summary>
        /// Returns an enumerator for our logical children
        /// </summary>
        protected override System.Collections.IEnumerator LogicalChildren
        {
            get { return _logicalChildren.GetEnumerator(); }
        }

        #endregion  //LogicalChildren

        #region OnLostMouseCapture
		/// <summary>
		/// Called when the <see cref="System.Windows.UIElement.LostMouseCapture"/> event occurs.
		/// </summary>
		/// <param name="e">Event arguments</param>
		/// <seealso cref="System.Windows.UIElement.LostMouseCapture"/> 
		protected override void OnLostMouseCapture(MouseEventArgs e)
		{
			base.OnLostMouseCapture(e);

			// Losing capture ends any field drag with the cancel flag set. A drag interrupted by
			// another element, or by a window switch, does not apply a drop.
			if (this._fieldDragManager != null)
				this._fieldDragManager.OnDragEnd(e, true);
		}
		#endregion //OnLostMouseCapture	

        #region OnMouseMove
		/// <summary>
		/// Called when the <see cref="System.Windows.UIElement.MouseMove"/> event occurs.
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnMouseMove( MouseEventArgs e )
		{
			base.OnMouseMove( e );

			if ( this._fieldDragManager != null )
				this._fieldDragManager.OnMouseMove( e );
		}

		#endregion //OnMouseMove	
    
        #region OnMouseLeftButtonUp
		/// <summary>
		/// Called when the <see cref="UIElement.MouseLeftButtonUp"/> event occurs.
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnMouseLeftButtonUp( System.Windows.Input.MouseButtonEventArgs e )
		{
			// The drag manager is told the drag ended normally (false) before capture is released.
			// Releasing capture raises LostMouseCapture, which would otherwise end the drag as
			// cancelled.
			if ( this._fieldDragManager != null )
			{
				this._fieldDragManager.OnDragEnd( e, false );
				ReleaseMouseCapture();
			}

			base.OnMouseLeftButtonUp( e );
		}

		#endregion //OnMouseLeftButtonUp

		#region OnPreviewMouseLeftButtonDown
		/// <summary>
		/// Called when the <see cref="System.Windows.UIElement.PreviewMouseLeftButtonDown"/> event occurs.
		/// </summary>
		/// <param name="e">Event arguments</param>
		/// <seealso cref="UIElement.PreviewMouseLeftButtonDown"/> 
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			MouseButtonEventArgs prevArgs = _previewMouseDownArgs;
			// The previous args are saved and restored in the finally block. Nested or re-entrant
			// preview presses therefore see their own args, and an exception in the base call
			// cannot leave stale args behind.
			_previewMouseDownArgs = e;

			try
			{
				base.OnPreviewMouseLeftButtonDown(e);
			}
			finally
			{
				_previewMouseDownArgs = prevArgs;
			}
		}
		#endregion //OnPreviewMouseLeftButtonDown	
    
        #region OnRenderSizeChanged
        /// <summary>
        /// Responds to the render size changing
        /// </summary>
        /// <param name="info">The <see cref="SizeChangedInfo"/></param>
        protected override void OnRenderSizeChanged(SizeChangedInfo info)
        {
            // The version is incremented before SetValue. Listeners reacting to the property
            // change will then read a value that already matches this layout pass.
            base.OnRenderSizeChanged(info);

            // Need to bump this before calling SetValue.
            //
            _renderVersion++;

            // set the RenderVersion to our version number so that consumers can
            // be notified when it changes and know that the scrollinfo being
            // provided is up to date with the last measurement/arrange performed
            // in the last pass.
            this.SetValue(RenderVersionPropertyKey, _renderVersion);
        }
        #endregion //OnRenderSizeChanged

        #region OnPropertyChanged
        /// <summary>
        /// Invoked whenevert the effective value of any dependency property on this <see cref="DataPresenterBase"/> has been updated. The specific dependency property that changed is reported in the event data. 
        /// </summary>
        /// <param name="e">Event data that will contain the dependency property identifier of interest, the property metadata for the type, and old and new values.</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            #region Base

            base.OnPropertyChanged(e);

            #endregion //Base	
            
            #region Switch

            DependencyProperty prop = e.Property;

            if (prop == DataPresenterBase.SortRecordsByDataTypeProperty)
            {
                this.BumpSortVersion();
            }

            else
            if (prop == DataPresenterBase.DataSourceProperty)
            {
				this.SetValue( DataSourceInternalPropertyKey, e.NewValue);
            }

            else
            if (prop == DataPresenterBase.DataSourceInternalProperty)
            {
				// A data source change during an export throws unless suppression is on, because
				// the export is working from the records of the old source.
				if ( this.IsExporting && false == this.SuppressExportingDataSourceException )
				{
					//	We're exporting, yet the DataPresenter's DataSource has been
					//	changed behind the scenes. Give the user a chance to discover
					//	this programmer error early during development.
					throw new InvalidOperationException( GetString( "LE_SetDataSourceDuringExport" ) );
				}

				// A data source can only be set while the internal items collection is empty or
				// when the new value is that same collection. If items were already added
				// directly, assigning any other source throws instead of silently dropping them.
				if ( e.NewValue != null
					&& _dataItems != null
					&& _dataItems.Count > 0
					&& e.NewValue != _dataItems )
					throw new InvalidOperationException( GetString( "LE_InvalidOperationException_7" ) );

                FieldLayout defLayout = null;

				// The default layout flag and the cleared marker are only touched when a previous
				// source existed. The first assignment after construction has nothing to reset.
				if ( null != e.OldValue )
				{
					defLayout = this.DefaultFieldLayout;

					// Always reset these flags since can't detect if the DataSource changes to 
					// another value of the same type.
					if ( null != defLayout )
					{
						defLayout.IsDefault = false;
					}

					// This flag makes the block below mark a new default layout once records are
					// available. It stays set until a later source change finds at least one
					// record.
					this._dataSourceHasBeenCleared = true;
				}

				this.ClearUndoHistory();

                this.FieldLayouts.OnDataSourceChanged();

                // Auto-size bookkeeping is tied to the old records. Both counters are reset before
                // the record manager is given the new source, so the next measure recomputes them.
                // A depth of -1 means not yet computed.
                this._fieldLayoutAutoSizeViewableCount = 0;

                this._allRecordsAutoSizeMaxDepth = -1;
                this.ResetAllRecordsAutoSizeMaxDepth();

                // Initialize the record manager.
                this.InitializeRecordManagerDataSource();

                // Ensure that a field layout has been marked as the default.
                if (this._dataSourceHasBeenCleared && this.RecordManager.Unsorted.Count > 0)
                {
                    DataRecord firstRecord = this.RecordManager.Unsorted[0];
                    // There may not be a record at this position so we need to guard against this.
                    //
                    if (null != firstRecord)
                        firstRecord.FieldLayout.IsDefault = true;
                    
                    // We need to go through all the level layouts since one of them may have
                    // defined the group by field styling.
                    //
                    this.BumpGroupByAreaStyleVersion();

                    this._dataSourceHasBeenCleared = false;
                }

                // Need to verify the sorting.
                if (null != this.DefaultFieldLayout)
                    this.OnProcessSortCriteria(this.DefaultFieldLayout);

                // We need to forcibly null out the item wrapper collection since we may
                // be wanting to share this list of item wrappers with another view when using
                // the autogenerated implementation.
                //
                if (null != this._dataSourceRootChildListWrappers && e.NewValue != this._dataSourceRootChildListWrappers)
                    this._dataSourceRootChildListWrappers = null;

                // Selection and the active record are cleared only when replacing an existing
                // source. Both refer to records of that old source.
                if ( null != e.OldValue /* DataSource */ )
					this.SelectedItems.InternalClearSelection( true, true, true );

				if ( null != e.OldValue )
					this.ClearActiveRecord( true );
            }

            else
            if (prop == DataPresenterBase.GroupByAreaLocationProperty)
            {
                this.VerifyGroupByAreaLocation();
            }

            else
            if (prop == DataPresenterBase.GroupByAreaStyleProperty)
            {
                this.SetGroupByAreaStyle();
            }

            else
            if (prop == DataPresenterBase.GroupByAreaFieldLabelStyleProperty ||
                prop == DataPresenterBase.GroupByAreaFieldLabelStyleSelectorProperty)
            {
                this.BumpGroupByAreaStyleVersion();
            }

            else if(prop == DataPresenterBase.FieldSettingsProperty)
            {
                // The handler is detached from the old settings object before the field is
                // replaced. Otherwise the old object would keep raising change notifications into
                // this presenter.
                if(null != this._x_FieldSettings)
                    this._x_FieldSettings.PropertyChanged -= OnFieldSettingsPropertyChanged;

                this._x_FieldSettings = e.NewValue as FieldSettings;
            
                if (null != this._x_FieldSettings)
                {
                    this._x_FieldSettings.PropertyChanged += OnFieldSettingsPropertyChanged;
                }
                else
                {
                    // since the call that set our value had e.FBI == None we need to call
                    // CoerceValue to have the system resolve the value if possible.
                    this.CoerceValue(e.Property);
                }

                // Generated styles depend on these settings. They are rebuilt asynchronously, so
                // several setting changes in a row cause one rebuild.
                this.InvalidateGeneratedStylesAsync();
			}

			else if (prop == DataPresenterBase.FieldLayoutSettingsProperty)
			{
				// The same detach, attach and coerce sequence is used as for field settings,
				// applied here to the layout-level settings object.
				if (null != this._x_FieldLayoutSettings)
					this._x_FieldLayoutSettings.PropertyChanged -= OnFieldLayoutSettingsPropertyChanged;

				this._x_FieldLayoutSettings = e.NewValue as FieldLayoutSettings;

				if (null != this._x_FieldLayoutSettings)
				{
					this._x_FieldLayoutSettings.PropertyChanged += OnFieldLayoutSettingsPropertyChanged;
				}
				else
				{
					// since the call that set our value had e.FBI == None we need to call
					// CoerceValue to have the system resolve the value if possible.
					this.CoerceValue(e.Property);
				}

				this.InvalidateGeneratedStylesAsync();
			}

            else if (prop == DataPresenterBase.CurrentViewProperty)
            {
                // call AutomationPeer.InvalidatePeer for the 
                // RecordListControl so the view can be serialized
                // 
                if (null != this._rootRecordListControl)
                {
                    AutomationPeer peer = UIElementAutomationPeer.FromElement(this._rootRecordListControl);

                    if (null != peer)
                        peer.InvalidatePeer();
                }
            }

            else if (e.Property == Helpers.FocusWithinManager.IsFocusWithinProperty)
            {
                this.OnIsFocusWithinChanged((bool)e.NewValue);
            }
            else if (e.Property == FrameworkElement.LanguageProperty)
            {
                // clear our cached accessor
                this._defaultConverterCulture = null;

                // Clear the cached culture for the fields as well.
                if (this.IsInitialized)
                {
                    // Fields are only visited once the presenter, and each layout, is initialized
                    // and has loaded its first record. A field is only handled by the layout that
                    // owns it, so fields shared with another layout are skipped.
                    foreach (FieldLayout fl in this.FieldLayouts)
                    {
                        if (fl.IsInitialized && fl.IsInitialRecordLoaded)
                        {
                            foreach (Field field in fl.Fields)
                            {
                                if (field.Owner == fl)
                                {
                                    object resolvedCulture = field.ConverterCultureResolved;
                                }
                            }
                        }
                    }
                }

                FieldLayout defaultLayout = this.DefaultFieldLayout;
                // Sorting depends on the culture, so sort versions are bumped and the sort
                // re-verified. This is done only when a default layout exists, because without one
                // there are no sorted records.
                if (null != defaultLayout)
                {
                    this.FieldLayouts.BumpSortVersions();

                    // verify the sorting
                    this.RecordManager.VerifySort();

                    // and measure/arrange to update the culture and sort used by the
                    // records
                    this.InvalidateMeasure();

                    if (null != this.CurrentPanel)
                    {
                        this.CurrentPanel.InvalidateMeasure();
                    }
                }
            }
            // When the grid goes from hidden to visible the panel has to be measured, arranged
            // and laid out again so the records are re-initialized and their values resynced.
            else if (e.Property == UIElement.VisibilityProperty)
            {
                // Only the Hidden to Visible transition forces a synchronous layout. Collapsed to
                // Visible already triggers a measure through normal layout.
                if (this.CurrentPanel != null &&            // Verify Pane exists
                    (Visibility)e.OldValue == Visibility.Hidden &&      // We were previously hidden -> Visible now
                    (Visibility)e.NewValue == Visibility.Visible)
                {
                    CurrentPanel.InvalidateMeasure();
                    CurrentPanel.InvalidateArrange();
                    CurrentPanel.UpdateLayout();
                }
            }
            // generated styles that were waiting for a template are processed once it is set
            else if (e.Property == Control.TemplateProperty && this._invalidateGeneratedStylesPending)
            {
                this.OnInvalidateGeneratedStyles();
            }

            #endregion //Switch
        }
        #endregion  // OnPropertyChanged

        #endregion //Base Class Overrides	
    
		#region Events

        #region AssigningFieldLayoutToItemEvent

        /// <summary>
        /// Occurs when a field layout is about to be assigned a data record.
        /// </summary>
        /// <seealso cref="AssigningFieldLayoutToItemEventArgs"/>
        public event EventHandler<AssigningFieldLayoutToItemEventArgs> AssigningFieldLayoutToItem
        {
            add { AddHandler(DataPresenterBase.AssigningFieldLayoutToItemEvent, value); }
            remove { RemoveHandler(DataPresenterBase.AssigningFieldLayoutToItemEvent, value); }
        }

        #region OnAssigningFieldLayoutToItem

        /// <summary>
        /// Invoked when the <see cref="DataPresenterBase.AssigningFieldLayoutToItemEvent"/> routed event is about to be raised on this object.
        /// </summary>
        /// <param name="args">An <see cref="AssigningFieldLayoutToItemEventArgs"/> that contains the event data.</param>
        protected virtual void OnAssigningFieldLayoutToItem(AssigningFieldLayoutToItemEventArgs args)
        {
            this.RaiseEvent(args);
        }

        #endregion //OnAssigningFieldLayoutToItem

        #region RaiseAssigningFieldLayoutToItem
        // Internal so FieldLayout.PrepareForRecord can call this when the
        // field layout is given to a new record.
        // 
        internal void RaiseAssigningFieldLayoutToItem(AssigningFieldLayoutToItemEventArgs args)
        {
            // Every Raise method below sets RoutedEvent and Source before calling the virtual On
            // method. An override of On can then call RaiseEvent without preparing the args
            // itself.
            args.RoutedEvent = DataPresenterBase.AssigningFieldLayoutToItemEvent;
            args.Source = this;
            OnAssigningFieldLayoutToItem( args );
        }
        #endregion //RaiseAssigningFieldLayoutToItem

        #endregion // AssigningFieldLayoutToItemEvent

        #region CellActivatedEvent

        /// <summary>
		/// Occurs when a cell becomes the <see cref="UltraDataGrid.ActiveCell"/>
		/// </summary>
		public event EventHandler<CellActivatedEventArgs> CellActivated
		{
			add { AddHandler( DataPresenterBase.CellActivatedEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.CellActivatedEvent, value ); }
		}

		#region OnCellActivated

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.CellActivatedEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="CellActivatedEventArgs"/> that contains the event data.</param>
		protected virtual void OnCellActivated( CellActivatedEventArgs args )
		{
			this.RaiseEvent( args );
		}
		#endregion //OnCellActivated	
    
        #region RaiseCellActivated
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.CellActivated"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseCellActivated(CellActivatedEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.CellActivatedEvent;
            args.Source = this;
            this.OnCellActivated(args);
        }
        #endregion //RaiseCellActivated

        #endregion //CellActivatedEvent

        #region CellActivatingEvent

        /// <summary>
        /// Occurs before a cell becomes the <see cref="DataPresenterBase.ActiveCell"/>
        /// </summary>
        public event EventHandler<CellActivatingEventArgs> CellActivating
        {
        	add { this.AddHandler( DataPresenterBase.CellActivatingEvent, value ); }
			remove { this.RemoveHandler( DataPresenterBase.CellActivatingEvent, value ); }
        }

        #region OnCellActivating

        /// <summary>
        /// Invoked when the <see cref="DataPresenterBase.CellActivatingEvent"/> routed event is about to be raised on this object.
        /// </summary>
        /// <param name="args">An <see cref="CellActivatingEventArgs"/> that contains the event data.</param>
        protected virtual void OnCellActivating( CellActivatingEventArgs args )
        {
            this.RaiseEvent( args );
        }
        #endregion //OnCellActivating
        
        #region RaiseCellActivating
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.CellActivating"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseCellActivating(CellActivatingEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.CellActivatingEvent;
            args.Source = this;
            this.OnCellActivating(args);
        }
        #endregion //RaiseCellActivating

        #endregion //CellActivatingEvent

        #region CellChangedEvent

        /// <summary>
        /// Occurs when the <see cref="UltraDataGrid.ActiveCell"/> changes
        /// </summary>
        public event EventHandler<CellChangedEventArgs> CellChanged
        {
            add { this.AddHandler(DataPresenterBase.CellChangedEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.CellChangedEvent, value); }
        }

        #region OnCellChanged

        /// <summary>
        /// Invoked when the <see cref="DataPresenterBase.CellChangedEvent"/> routed event is about to be raised on this object.
        /// </summary>
        /// <param name="args">An <see cref="CellChangedEventArgs"/> that contains the event data.</param>
        protected virtual void OnCellChanged( CellChangedEventArgs args )
        {
            this.RaiseEvent(args);
        }

        #endregion //OnCellChanged
        
        #region RaiseCellChanged
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.CellChanged"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseCellChanged(CellChangedEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.CellChangedEvent;
            args.Source = this;
            this.OnCellChanged(args);
        }
        #endregion //RaiseCellChanged

        #endregion //CellChangedEvent

		#region CellDeactivatingEvent

        /// <summary>
        /// Occurs before a cell ceases to be the <see cref="UltraDataGrid.ActiveCell"/>
        /// </summary>
        public event EventHandler<CellDeactivatingEventArgs> CellDeactivating
        {
            add { this.AddHandler(DataPresenterBase.CellDeactivatingEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.CellDeactivatingEvent, value); }
        }

        #region OnCellDeactivating

        /// <summary>
        /// Invoked when the <see cref="DataPresenterBase.CellDeactivatingEvent"/> routed event is about to be raised on this object.
        /// </summary>
        /// <param name="args">An <see cref="CellDeactivatingEventArgs"/> that contains the event data.</param>
        protected virtual void OnCellDeactivating( CellDeactivatingEventArgs args )
        {
            this.RaiseEvent(args);
        }

        #endregion //OnCellDeactivating

        #region RaiseCellDeactivating
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.CellDeactivating"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseCellDeactivating(CellDeactivatingEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.CellDeactivatingEvent;
            args.Source = this;
            this.OnCellDeactivating(args);
        }
        #endregion //RaiseCellDeactivating

		#endregion //CellDeactivatingEvent

        #region CellsInViewChangedEvent

        /// <summary>
        /// Occurs when the cells currently visible in the grid's RecordListAreas have changed.
        /// </summary>
        public event EventHandler<CellsInViewChangedEventArgs> CellsInViewChanged
        {
            add { this._cellsInViewChangedEventHandler += value; }
            remove { this._cellsInViewChangedEventHandler -= value; }
        }

        #region RaiseCellsInViewChanged
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.CellsInViewChanged"/> notification
        /// </summary>
        /// <param name="eventArgs">The event args</param>
        internal void RaiseCellsInViewChanged(CellsInViewChangedEventArgs eventArgs)
        {
            // The delegate is copied to a local before the null check. A handler removed on
            // another path between the check and the call then cannot cause a null invocation.
            EventHandler<CellsInViewChangedEventArgs> eh = this._cellsInViewChangedEventHandler;

            if (null != eh)
                eh(this, eventArgs);
        }
        #endregion //RaiseCellsInViewChanged

        #endregion // CellsInViewChangedEvent

        #region CellUpdatingEvent

        /// <summary>
        /// Occurs when a cell's value is about to be updated.
        ///  </summary> 
        ///  <seealso cref="UltraDataGrid.ActiveCell"/> 
        public event EventHandler<CellUpdatingEventArgs> CellUpdating
        {
           add { AddHandler(DataPresenterBase.CellUpdatingEvent, value); }
			remove { RemoveHandler(DataPresenterBase.CellUpdatingEvent, value); }
        }

        #region OnCellUpdating

        /// <summary>
        /// Invoked when the <see cref="DataPresenterBase.CellUpdatingEvent"/> routed event is about to be raised on this object.
        /// </summary>
        /// <param name="args">An <see cref="CellUpdatingEventArgs"/> that contains the event data.</param>
        protected virtual void OnCellUpdating( CellUpdatingEventArgs args )
        {
            this.RaiseEvent( args );
        }

        #endregion //OnCellUpdating

        #region RaiseCellUpdating
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.CellUpdating"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseCellUpdating(CellUpdatingEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.CellUpdatingEvent;
            args.Source = this;
            this.OnCellUpdating(args);
        }
        #endregion //RaiseCellUpdating

        #endregion //CellUpdatingEvent
        
        #region CellUpdatedEvent

        /// <summary>
        /// Occurs when a cell's value has been updated.
		/// </summary> 
		/// <seealso cref="UltraDataGrid.ActiveCell"/> 
		public event EventHandler<CellUpdatedEventArgs> CellUpdated
		{
			add { AddHandler( DataPresenterBase.CellUpdatedEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.CellUpdatedEvent, value ); }
		}

		#region OnCellUpdated

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.CellUpdatedEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="CellUpdatedEventArgs"/> that contains the event data.</param>
		protected virtual void OnCellUpdated( CellUpdatedEventArgs args )
		{
			this.RaiseEvent( args );
		}

        #endregion //OnCellUpdated
        
        #region RaiseCellUpdated
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.CellUpdated"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseCellUpdated(CellUpdatedEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.CellUpdatedEvent;
            args.Source = this;
            this.OnCellUpdated(args);
        }
        #endregion //RaiseCellUpdated

        #endregion //CellUpdatedEvent
        
		#region ClipboardCopyingEvent

		/// <summary>
		/// Occurs when the contents of a cell or a range of cells are copied to the clipboard. The event is raised before the data is copied to the clipboard.
		/// </summary>
		/// <seealso cref="ClipboardCopyingEventArgs"/> 
		/// <seealso cref="IClipboardOperationInfoProvider"/> 
		public event EventHandler<ClipboardCopyingEventArgs> ClipboardCopying
		{
			add { this.AddHandler( DataPresenterBase.ClipboardCopyingEvent, value ); }			
			remove { this.RemoveHandler( DataPresenterBase.ClipboardCopyingEvent, value ); }
		}

		#region OnClipboardCopying

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.ClipboardCopyingEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="ClipboardCopyingEventArgs"/> that contains the event data.</param>
		protected virtual void OnClipboardCopying( ClipboardCopyingEventArgs args )
		{
			this.RaiseEvent( args );
		}
        #endregion //OnClipboardCopying
        
        #region RaiseClipboardCopying
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.ClipboardCopying"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseClipboardCopying(ClipboardCopyingEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.ClipboardCopyingEvent;
            args.Source = this;
            this.OnClipboardCopying(args);
        }
        #endregion //RaiseClipboardCopying

        #endregion //ClipboardCopyingEvent
        
		#region ClipboardOperationErrorEvent

		/// <summary>
		/// Occurs when the contents of a cell or a range of cells are updated with data on the clipboard. The event is raised if cell or range update causes any data error.
		/// </summary>
		/// <seealso cref="ClipboardOperationErrorEventArgs"/> 
		public event EventHandler<ClipboardOperationErrorEventArgs> ClipboardOperationError
		{
			add { AddHandler( DataPresenterBase.ClipboardOperationErrorEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.ClipboardOperationErrorEvent, value ); }
		}

		#region OnClipboardOperationError

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.ClipboardOperationErrorEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="ClipboardOperationErrorEventArgs"/> that contains the event data.</param>
		protected virtual void OnClipboardOperationError( ClipboardOperationErrorEventArgs args )
		{
			this.RaiseEvent( args );
		}
        #endregion //OnClipboardOperationError
        
        #region RaiseClipboardOperationError
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.ClipboardOperationError"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseClipboardOperationError(ClipboardOperationErrorEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.ClipboardOperationErrorEvent;
            args.Source = this;
            OnClipboardOperationError(args);
        }
        #endregion //RaiseClipboardOperationError

        #endregion //ClipboardOperationErrorEvent
        
		#region ClipboardPastingEvent

		/// <summary>
		/// Occurs when clipboard data is about to be applied to the selected cells. The paste operation continues only if the handler for the event does not set <see cref="ClipboardPastingEventArgs.Handled"/> to <b>true</b>.
		/// </summary>
		/// <seealso cref="ClipboardPastingEventArgs"/> 
		public event EventHandler<ClipboardPastingEventArgs> ClipboardPasting
		{
			add { AddHandler( DataPresenterBase.ClipboardPastingEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.ClipboardPastingEvent, value ); }
		}
        #region OnClipboardPasting

        /// <summary>
        /// Invoked when the <see cref="DataPresenterBase.ClipboardPastingEvent"/> routed event is about to be raised on this object.
        /// </summary>
        /// <param name="args">An <see cref="ClipboardPastingEventArgs"/> that contains the event data.</param>
        protected virtual void OnClipboardPasting( ClipboardPastingEventArgs args )
        {
            this.RaiseEvent( args );
        }
        #endregion //OnClipboardPasting

        #region RaiseClipboardPasting
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.ClipboardPasting"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseClipboardPasting(ClipboardPastingEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.ClipboardPastingEvent;
            args.Source = this;
            OnClipboardPasting(args);
        }
        #endregion //RaiseClipboardPasting

        #endregion //ClipboardPastingEvent
		
		#region CustomFilterSelectionControlOpeningEvent

        /// <summary>
        /// Occurs when the user clicks a Custom link in the <see cref="FilterSelectionControl"/> 
        /// </summary>
        public event EventHandler<CustomFilterSelectionControlOpeningEventArgs> CustomFilterSelectionControlOpening
		{
			add { AddHandler( DataPresenterBase.CustomFilterSelectionControlOpeningEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.CustomFilterSelectionControlOpeningEvent, value ); }
		}
		/// <summary>
		/// Invoked when a CustomFilterSelectionControlOpening event is about to be raised on this object.
		/// </summary>
		/// <param name="args">A CustomFilterSelectionControlOpeningEventArgs that contains the event data.</param>
		protected virtual void OnCustomFilterSelectionControlOpening( CustomFilterSelectionControlOpeningEventArgs args )
		{
			this.RaiseEvent( args );
		}
        internal void RaiseCustomFilterSelectionControlOpening(CustomFilterSelectionControlOpeningEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.CustomFilterSelectionControlOpeningEvent;
            args.Source = this;
            OnCustomFilterSelectionControlOpening(args);
        }
        #endregion //CustomFilterSelectionControlOpeningEvent

        #region DataErrorEvent

		/// <summary>
		/// Occurs when some error has occured as a direct result of some operation.
		/// </summary>
		/// <seealso cref="DataErrorEventArgs"/> 
		public event EventHandler<DataErrorEventArgs> DataError
		{
			add { AddHandler( DataPresenterBase.DataErrorEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.DataErrorEvent, value ); }
		}

		#region OnDataError

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.DataErrorEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="DataErrorEventArgs"/> that contains the event data.</param>
		protected virtual void OnDataError( DataErrorEventArgs args )
		{
			this.RaiseEvent( args );
		}
		#endregion //OnDataError	

		#region RaiseDataError
    
        /// <summary>
		/// Raises the DataError routed event.
		/// </summary>
		/// <param name="record">The current <see cref="DataRecord"/> that relates to the error</param>
		/// <param name="field">The <see cref="Field"/> that relates to the error</param>
		/// <param name="exception">The exception that generated the error</param>
		/// <param name="operation">Determines what operation caused the error</param>
		/// <param name="message">A message that describes the error</param>
		internal void RaiseDataError(
			DataRecord record, 
			Field field, 
			Exception exception, 
			DataErrorOperation operation, 
			string message )
		{
			// Without an explicit default, Cancel starts false, so the message is shown unless a
			// handler cancels.
			this.RaiseDataError( record, field, exception, operation, message, false );
		}

		/// <summary>
		/// Raises the DataError routed event.
		/// </summary>
		/// <param name="record">The current <see cref="DataRecord"/> that relates to the error</param>
		/// <param name="field">The <see cref="Field"/> that relates to the error</param>
		/// <param name="exception">The exception that generated the error</param>
		/// <param name="operation">Determines what operation caused the error</param>
		/// <param name="message">A message that describes the error</param>
		/// <param name="defaultCancelValue">The initial value that the Cancel property should have</param>
		internal void RaiseDataError(
			DataRecord record,
			Field field,
			Exception exception,
			DataErrorOperation operation,
			string message,
			bool defaultCancelValue)
		{
			DataErrorInfo info = new DataErrorInfo( record, field, exception, operation, message );

			this.RaiseDataError( info, defaultCancelValue );
		}

		internal void RaiseDataError( DataErrorInfo info )
		{
			this.RaiseDataError( info, false );
		}

		internal void RaiseDataError( DataErrorInfo info, bool defaultCancelValue )
		{
			DataErrorEventArgs e = new DataErrorEventArgs( info );
			// The caller's default for Cancel is applied before handlers run. Passing true
			// suppresses the message box unless a handler clears Cancel.
			e.Cancel = defaultCancelValue;

			// initialize and invoke the routed event
			e.RoutedEvent = DataPresenterBase.DataErrorEvent;
			e.Source = this;
			this.OnDataError( e );

			// A cancelled error is considered handled by the application, and no message is shown.
			if ( e.Cancel )
				return;

			this.DisplayDataError( e.Message, GetString( "DataErrorMessageTitle" ), MessageBoxButton.OK, MessageBoxImage.Asterisk, true );
		}

		private void DisplayDataError( string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool processAsyncOnException )
		{
			try
			{
				// Showing the message box can throw, for example once dispatcher shutdown has
				// begun. The catch below decides whether to retry.
				Utilities.ShowMessageBox( this, message, title, buttons, image );
			}
			catch ( Exception )
			{
				//	Message boxes can fail to display once shutdown has been initiated.
				//	Test to see if shutdown has begun. If not, assume a temporary problem and 
				//	post the operation to a lower priority to allow the dispatcher to come back
				//	around to it later.
				//	If shutdown HAS begun, there's not much we can do anyway and we might even
				//	be being called in response to the dispatcher's UnhandledException event, 
				//	so recursing into an async situation seems inadviseable.
				if ( processAsyncOnException && this.Dispatcher.HasShutdownStarted == false )
					this.Dispatcher.BeginInvoke( DispatcherPriority.Render, new DataErrorMessageDelegate( this.DisplayDataError ), message, title, buttons, image, false );
			}
		}

		#endregion //RaiseDataError	

        #endregion //DataErrorEvent
        
        #region DataValueChangedEvent

		/// <summary>
		/// Occurs after a cell's value has been updated and after any CellUpdated and EditModeEnded notifications have been generated.
		/// </summary>
		/// <seealso cref="DataValueChangedEventArgs"/> 
		public event EventHandler<DataValueChangedEventArgs> DataValueChanged
		{
			add { AddHandler( DataPresenterBase.DataValueChangedEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.DataValueChangedEvent, value ); }
		}

		#region OnDataValueChanged

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.DataValueChangedEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="DataValueChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnDataValueChanged( DataValueChangedEventArgs args )
		{
			this.RaiseEvent( args );
		}
		#endregion //OnDataValueChanged	
    
        #region RaiseDataValueChanged
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.DataValueChanged"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseDataValueChanged(DataValueChangedEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.DataValueChangedEvent;
            args.Source = this;
            this.OnDataValueChanged(args);
        }
        #endregion //RaiseDataValueChanged

        #endregion //DataValueChangedEvent
        
        #region EditModeEndedEvent

		/// <summary>
		/// Occurs when a cell in the grid is no longer in edit mode.
		/// </summary>
		/// <seealso cref="EditModeEndedEventArgs"/> 
		/// <seealso cref="UltraDataGrid.IsInEditMode"/>
		public event EventHandler<EditModeEndedEventArgs> EditModeEnded
		{
			add { AddHandler( DataPresenterBase.EditModeEndedEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.EditModeEndedEvent, value ); }
		}

		#region OnEditModeEnded

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.EditModeEndedEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="EditModeEndedEventArgs"/> that contains the event data.</param>
		protected virtual void OnEditModeEnded( EditModeEndedEventArgs args )
		{
			this.RaiseEvent( args );
		}
		#endregion //OnEditModeEnded	
    
        #region RaiseEditModeEnded
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.EditModeEnded"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseEditModeEnded(EditModeEndedEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.EditModeEndedEvent;
            args.Source = this;
            this.OnEditModeEnded(args);
        }
        #endregion //RaiseEditModeEnded

        #endregion //EditModeEndedEvent
        
		#region EditModeEndingEvent

		/// <summary>
		/// Occurs when a cell in the grid is about to come out of edit mode.
		/// </summary>
		/// <seealso cref="EditModeEndedEventArgs"/> 
		/// <seealso cref="UltraDataGrid.IsInEditMode"/>
		public event EventHandler<EditModeEndingEventArgs> EditModeEnding
		{
			add { AddHandler( DataPresenterBase.EditModeEndingEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.EditModeEndingEvent, value ); }
		}

		#region OnEditModeEnding

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.EditModeEndingEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="EditModeEndingEventArgs"/> that contains the event data.</param>
		protected virtual void OnEditModeEnding( EditModeEndingEventArgs args )
		{
			this.RaiseEvent( args );
		}
		#endregion //OnEditModeEnding	
    
        #region RaiseEditModeEnding
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.EditModeEnding"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseEditModeEnding(EditModeEndingEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.EditModeEndingEvent;
            args.Source = this;
            this.OnEditModeEnding(args);
        }
        #endregion //RaiseEditModeEnding

        #endregion //EditModeEndingEvent
        
		#region EditModeStartedEvent

		/// <summary>
		/// Occurs when a cell in the grid begins edit mode.
		/// </summary>
		/// <seealso cref="EditModeStartedEventArgs"/> 
		/// <seealso cref="UltraDataGrid.IsInEditMode"/>
		public event EventHandler<EditModeStartedEventArgs> EditModeStarted
		{
			add { AddHandler( DataPresenterBase.EditModeStartedEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.EditModeStartedEvent, value ); }
		}

		#region OnEditModeStarted

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.EditModeStartedEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="EditModeStartedEventArgs"/> that contains the event data.</param>
		protected virtual void OnEditModeStarted( EditModeStartedEventArgs args )
		{
			this.RaiseEvent( args );
		}
		#endregion //OnEditModeStarted	
    
        #region RaiseEditModeStarted
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.EditModeStarted"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseEditModeStarted(EditModeStartedEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.EditModeStartedEvent;
            args.Source = this;
            this.OnEditModeStarted(args);
        }
        #endregion //RaiseEditModeStarted

        #endregion //EditModeStartedEvent
        
		#region EditModeStartingEvent

		/// <summary>
		/// Occurs before a cell in the grid begins edit mode.
		/// </summary> 
		/// <seealso cref="EditModeStartingEventArgs"/>
		/// <seealso cref="UltraDataGrid.IsInEditMode"/>
		public event EventHandler<EditModeStartingEventArgs> EditModeStarting
		{
			add { AddHandler( DataPresenterBase.EditModeStartingEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.EditModeStartingEvent, value ); }
		}

		#region OnEditModeStarting

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.EditModeStartingEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="EditModeStartingEventArgs"/> that contains the event data.</param>
		protected virtual void OnEditModeStarting( EditModeStartingEventArgs args )
		{
			this.RaiseEvent( args );
		}
		#endregion //OnEditModeStarting	
    
        #region RaiseEditModeStarting
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.EditModeStarting"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseEditModeStarting(EditModeStartingEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.EditModeStartingEvent;
            args.Source = this;
            this.OnEditModeStarting(args);
        }
        #endregion //RaiseEditModeStarting

        #endregion //EditModeStartingEvent
        
        #region EditModeValidationErrorEvent

		/// <summary>
		/// Occurs when the new value for a cell fails validation. The event must mark the args as handled and the EditModeValidationResult properties in order for the grid to take any action.
		/// </summary> 
		/// <seealso cref="EditModeValidationErrorEventArgs"/> 
		public event EventHandler<EditModeValidationErrorEventArgs> EditModeValidationError
		{
			add { AddHandler( DataPresenterBase.EditModeValidationErrorEvent, value ); }
			remove { RemoveHandler( DataPresenterBase.EditModeValidationErrorEvent, value ); }
		}

		#region OnEditModeValidationError

		/// <summary>
		/// Invoked when the <see cref="DataPresenterBase.EditModeValidationErrorEvent"/> routed event is about to be raised on this object.
		/// </summary>
		/// <param name="args">An <see cref="EditModeValidationErrorEventArgs"/> that contains the event data.</param>
		protected virtual void OnEditModeValidationError( EditModeValidationErrorEventArgs args )
		{
			this.RaiseEvent( args );
		}
		#endregion //OnEditModeValidationError	
    
        #region RaiseEditModeValidationError
        /// <summary>
        /// Raises the <see cref="DataPresenterBase.EditModeValidationError"/> notification
        /// </summary>
        /// <param name="args">The event args</param>
        internal void RaiseEditModeValidationError(EditModeValidationErrorEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.EditModeValidationErrorEvent;
            args.Source = this;
            this.OnEditModeValidationError(args);
        }
        #endregion //RaiseEditModeValidationError

        #endregion //EditModeValidationErrorEvent

        #region ExecutingCommandEvent

        /// <summary>
        /// Occurs before a command is executed.
        /// </summary>
        public event EventHandler<ExecutingCommandEventArgs> ExecutingCommand
        {
            add { this.AddHandler(DataPresenterBase.ExecutingCommandEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.ExecutingCommandEvent, value); }
        }

        /// <summary>
        /// Invoked when an ExecutingCommand event is about to be raised on this object.
        /// </summary>
        /// <param name="args">An ExecutingCommandEventArgs that contains the event data.</param>
        protected virtual void OnExecutingCommand(ExecutingCommandEventArgs args)
        {
            this.RaiseEvent(args);
        }

        internal bool RaiseExecutingCommand(ExecutingCommandEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.ExecutingCommandEvent;
            args.Source = this;

            this.OnExecutingCommand(args);

            // Returns true when the command may proceed, which is when no handler set Cancel.
            return (false == args.Cancel);
        }

        #endregion //ExecutingCommandEvent

        #region ExecutedCommandEvent

        /// <summary>
        /// Occurs when an Command was executed. 
        /// </summary>
        public event EventHandler<ExecutedCommandEventArgs> ExecutedCommand
        {
            add { this.AddHandler(DataPresenterBase.ExecutedCommandEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.ExecutedCommandEvent, value); }
        }

        /// <summary>
        /// Invoked when an ExecutedCommand event is about to be raised on this object.
        /// </summary>
        /// <param name="args">An ExecutedCommandEventArgs that contains the event data.</param>
        protected virtual void OnExecutedCommand(ExecutedCommandEventArgs args)
        {
            this.RaiseEvent(args);

        }
        internal void RaiseExecutedCommand(ExecutedCommandEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.ExecutedCommandEvent;
            args.Source = this;
            this.OnExecutedCommand(args);
        }

        #endregion //ExecutedCommandEvent

        #region FieldChooserOpening Event

        /// <summary>
        /// Occurs when the FieldChooser is about to be opened.
        /// </summary>
        public event EventHandler<FieldChooserOpeningEventArgs> FieldChooserOpening
        {
            add { this.AddHandler(DataPresenterBase.FieldChooserOpeningEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.FieldChooserOpeningEvent, value); }
        }

        /// <summary>
        /// Invoked when an FieldChooserOpening event is about to be raised on this object.
        /// </summary>
        /// <param name="args">An FieldChooserOpeningEventArgs that contains the event data.</param>
        protected virtual void OnFieldChooserOpening(FieldChooserOpeningEventArgs args)
        {
            this.RaiseEvent(args);
        }

        internal void RaiseFieldChooserOpening(FieldChooserOpeningEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.FieldChooserOpeningEvent;
            args.Source = this;
            this.OnFieldChooserOpening(args);
        }

        #endregion //FieldChooserOpening Event

        #region FieldLayoutInitializingEvent

        /// <summary>
        /// Raised before the RecordManager synchronizes with the item sources
        /// </summary>
        /// <param name="layout">The field layout about to be initialized.</param>
        internal void RaiseFieldLayoutInitializingEvent(FieldLayout layout)
        {
            // The args are built here for the given layout. Source is always this presenter.
            FieldLayoutInitializingEventArgs e = new FieldLayoutInitializingEventArgs(layout);
            e.RoutedEvent = DataPresenterBase.FieldLayoutInitializingEvent;
            e.Source = this;

            this.OnFieldLayoutInitializing(e);
        }

        #region OnFieldLayoutInitializing

        /// <summary>
        /// Invoked when the <see cref="DataPresenterBase.FieldLayoutInitializingEvent"/> routed event is about to be raised on this object.
        /// </summary>
        /// <param name="args">An <see cref="FieldLayoutInitializingEventArgs"/> that contains the event data.</param>
        protected virtual void OnFieldLayoutInitializing(FieldLayoutInitializingEventArgs args)
        {
            this.RaiseEvent(args);
        }
        #endregion //OnFieldLayoutInitializing	
    
        #endregion //FieldLayoutInitializingEvent

        #endregion //Events

    }
}
