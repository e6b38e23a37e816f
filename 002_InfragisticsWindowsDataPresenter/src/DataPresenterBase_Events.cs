using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Commands;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Controls;
using Infragistics.Shared;
using Infragistics.Windows.DataPresenter.Commanding;
using Infragistics.Windows.Helpers;
using System.Windows.Markup.Primitives;
using Infragistics.Windows.Licensing;
using Infragistics.Collections;
using Infragistics.AutomationPeers;
using Infragistics.Windows.UtilityClasses;
using System.Windows.Threading;
using Infragistics.Windows.Editors.Events;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.DataPresenter.ExcelLikeFiltering;
using Infragistics.Windows.Internal;


namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase Class

	/// <summary>
	/// A class that defines the core characteristics and behaviors of an UltraDataPresenter.
	/// </summary>
    public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IEmbeddedVisualPaginatorFactory
    {
        #region Instance Members

        #region FieldLayoutInitializing

		/// <summary>
		/// Occurs when the <see cref="FieldLayout"/> is about to initialize its <see cref="Field"/> collections and its <see cref="Infragistics.Windows.DataPresenter.FieldLayoutSettings"/> and <see cref="Infragistics.Windows.DataPresenter.FieldSettings"/> objects have been initialized with the effective values inherited from the owning <see cref="DataPresenterBase"/> and, if applicable, the parent <see cref="FieldLayout"/>.
		/// </summary>
		/// <seealso cref="FieldLayoutInitialized"/>
		public event EventHandler<FieldLayoutInitializingEventArgs> FieldLayoutInitializing
		{
			// Handlers are stored by the WPF routed-event system rather than in a delegate field,
			// so they fire for this control. Listeners higher in the element tree can also observe
			// the event via the routed event.
			add		{ base.AddHandler(FieldLayoutInitializingEvent, value); }
			remove	{ base.RemoveHandler(FieldLayoutInitializingEvent, value); }
		}

		/// <summary>
		/// Builds the arguments from the layout and then routes them through the overridable
		/// OnFieldLayoutInitialized. A subclass override can therefore intercept, or suppress, the
		/// event for every listener.
		/// </summary>
		internal void RaiseFieldLayoutInitializedEvent( FieldLayout layout )
		{
			Events.FieldLayoutInitializedEventArgs args = new Events.FieldLayoutInitializedEventArgs( layout );
			// RoutedEvent and Source must be set before RaiseEvent. WPF rejects arguments that
			// have no routed event, and Source set to this makes the control the origin of the
			// route, whatever element triggered the change internally.
			args.RoutedEvent = DataPresenterBase.FieldLayoutInitializedEvent;
			args.Source = this;
			this.OnFieldLayoutInitialized( args );
		}

		/// <summary>
		/// Raises the FieldLayoutInitialized event.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="FieldLayoutInitialized"/>
		protected virtual void OnFieldLayoutInitialized(FieldLayoutInitializedEventArgs args)
		{
			this.RaiseEvent( args );
		}

		/// <summary>
		/// Occurs after the <see cref="FieldLayout"/> initialized its <see cref="Field"/> collections and its <see cref="Infragistics.Windows.DataPresenter.FieldLayoutSettings"/> and <see cref="Infragistics.Windows.DataPresenter.FieldSettings"/> objects have been initialized with the effective values inherited from the owning <see cref="DataPresenterBase"/> and, if applicable, the parent <see cref="FieldLayout"/>.
		/// </summary>
		/// <seealso cref="FieldLayoutInitializing"/>
		public event EventHandler<FieldLayoutInitializedEventArgs> FieldLayoutInitialized
		{
			add		{ base.AddHandler(FieldLayoutInitializedEvent, value); }
			remove	{ base.RemoveHandler(FieldLayoutInitializedEvent, value); }
		}

		#endregion //FieldLayoutInitialized

		#region FieldPositionChanged

		/// <summary>
		/// Raises the FieldPositionChanged event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="FieldPositionChanged"/>
		protected virtual void OnFieldPositionChanged(FieldPositionChangedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// All of the internal Raise helpers in this file share one pattern: stamp the routed event
		/// and the source, then call the protected virtual On method. Internal callers should go
		/// through these helpers rather than calling RaiseEvent directly, so that overrides of the
		/// On methods are honored.
		/// </summary>
		internal void RaiseFieldPositionChanged(FieldPositionChangedEventArgs args)
		{
			// The helper overwrites whatever RoutedEvent and Source the caller put on the
			// arguments. The same args instance therefore always travels as this specific event
			// from this control.
			args.RoutedEvent = FieldPositionChangedEvent;
			args.Source = this;
			this.OnFieldPositionChanged(args);
		}

		/// <summary>
		/// Occurs after a field has been moved from one position to another.
		/// </summary>
		/// <remarks>
		/// <para class="body">The FieldPositionChanged event occurs after a field has been moved from one position to another, generally through a drag-and-drop operation. You can use this event, for example, to copy a field's value to another field after it has been moved to ensure that the original field's pre-move position is preserved in the corresponding record. The immediate position, that is, the position of the field as the record moves through a drag-and-drop operation, is not preserved in its original location.</para>
		/// </remarks>
		/// <seealso cref="FieldPositionChangingEventArgs"/>
		public event EventHandler<FieldPositionChangedEventArgs> FieldPositionChanged
		{
			add		{ base.AddHandler(FieldPositionChangedEvent, value); }
			remove	{ base.RemoveHandler(FieldPositionChangedEvent, value); }
		}

		#endregion //FieldPositionChanged

		#region FieldPositionChanging

		/// <summary>
		/// Raises the FieldPositionChanging event.
		/// </summary>
		/// <param name="args">Event arguments</param>
		/// <seealso cref="FieldPositionChanging"/>
		protected virtual void OnFieldPositionChanging(FieldPositionChangingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// This event comes before the change. Callers pass in an arguments instance they still
		/// hold, so they can read back whatever the handlers set on it after this returns; the
		/// arguments must not be recreated between raising the event and reading it.
		/// </summary>
		internal void RaiseFieldPositionChanging(FieldPositionChangingEventArgs args)
		{
			args.RoutedEvent = FieldPositionChangingEvent;
			args.Source = this;
			this.OnFieldPositionChanging(args);
		}

		/// <summary>
		/// Occurs as a field is being moved.
		/// </summary>
		/// <remarks>
		/// <para class="body">The FieldPositionChanging event occurs as a field is being moved through drag-and-drop functionality. By setting properties of the <see cref="FieldPositionChangingEventArgs"/> instance, you can display a confirmation dialog to users, or reject field position changes.</para>
		/// </remarks>
		/// <seealso cref="FieldPositionChangingEventArgs"/>
		public event EventHandler<FieldPositionChangingEventArgs> FieldPositionChanging
		{
			add		{ base.AddHandler(FieldPositionChangingEvent, value); }
			remove	{ base.RemoveHandler(FieldPositionChangingEvent, value); }
		}

		#endregion //FieldPositionChanging
		
		#region Grouping

		/// <summary>
		/// Raises the Grouping event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="Grouping"/>
		protected virtual void OnGrouping(GroupingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// The arguments come from the caller and are read back by it after the handlers run. A
		/// subclass overriding OnGrouping must still call the base implementation, or no handler
		/// will see the event.
		/// </summary>
		internal void RaiseGrouping(GroupingEventArgs args)
		{
			args.RoutedEvent = GroupingEvent;
			args.Source = this;
			this.OnGrouping(args);
		}

		/// <summary>
		/// Occurs before the view is grouped by additional fields.
		/// </summary>
		/// <seealso cref="GroupedEventArgs"/>
		public event EventHandler<GroupingEventArgs> Grouping
		{
			add		{ base.AddHandler(GroupingEvent, value); }
			remove	{ base.RemoveHandler(GroupingEvent, value); }
		}

		#endregion //Grouping

		#region Grouped

		/// <summary>
		/// Raises the Grouped event.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="Grouped"/>
		protected virtual void OnGrouped(GroupedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Grouped is the after-the-fact counterpart of Grouping and is dispatched the same way.
		/// </summary>
		internal void RaiseGrouped(GroupedEventArgs args)
		{
			args.RoutedEvent = GroupedEvent;
			args.Source = this;
			this.OnGrouped(args);
		}

		/// <summary>
		/// Occurs after the view has been grouped by additional fields.
		/// </summary>
		/// <seealso cref="GroupingEventArgs"/>
		public event EventHandler<GroupedEventArgs> Grouped
		{
			add		{ base.AddHandler(GroupedEvent, value); }
			remove	{ base.RemoveHandler(GroupedEvent, value); }
		}

		#endregion //Grouped
		
		#region InitializeCellValuePresenter

		/// <summary>
		/// Raised when a data cell presenter has been loaded and provides an opportunity to initialize the newly loaded data cell presenter.
		/// </summary>
		/// <seealso cref="Field.InitializeCellValuePresenter"/>
		public event EventHandler<InitializeCellValuePresenterEventArgs> InitializeCellValuePresenter
		{
			add		{ base.AddHandler(InitializeCellValuePresenterEvent, value); }
			remove	{ base.RemoveHandler(InitializeCellValuePresenterEvent, value); }
		}

		/// <summary>
		/// Raises the InitializeCellValuePresenter event.
		/// </summary>
		/// <param name="args">Arguments for the event.</param>
		/// <seealso cref="InitializeCellValuePresenter"/>
		protected virtual void OnInitializeCellValuePresenter(InitializeCellValuePresenterEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised for each cell value presenter as it loads. Handlers therefore run once per loaded
		/// presenter and should stay cheap.
		/// </summary>
		internal void RaiseInitializeCellValuePresenter(InitializeCellValuePresenterEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.InitializeCellValuePresenterEvent;
			args.Source = this;
			this.OnInitializeCellValuePresenter(args);
		}

		#endregion //InitializeCellValuePresenter	

		#region InitializeRecord

		/// <summary>
		/// Processes the InitializeRecord routed event and then calls the InitializeRecord event handler.
		/// </summary>
		/// <param name="args">Event-specific arguments.</param>
		/// <seealso cref="InitializeRecord"/>
		protected internal virtual void OnInitializeRecord(InitializeRecordEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Occurs when a record is initialized.
		/// </summary>
		/// <remarks>
		/// <para class="body">The InitializeRecord event occurs after a <see cref="FieldLayout"/> has <see cref="FieldLayout.InitializeRecordBase"/> initialized its <see cref="RecordBase"/> objects, after it nominally initializes any data-related elements, and before it associates those elements with the owning record objects. Thus, if you wanted to override the type of record being utilized by the control--<see cref="DataRecord"/> or <see cref="GroupByRecord"/> objects--you would do so prior to any resident data and data engine being associated with those records, and prior to those records being rendered within the user interface.</para>
		/// </remarks>
		public event EventHandler<InitializeRecordEventArgs> InitializeRecord
		{
			add		{ base.AddHandler(InitializeRecordEvent, value); }
			remove	{ base.RemoveHandler(InitializeRecordEvent, value); }
		}

		/// <summary>
		/// Raises InitializeRecord for a single record. HeaderRecord instances are filtered out,
		/// and so is a re-entrant request for a record whose initialization is already suspended.
		/// reInitialize is passed through to the event arguments unchanged.
		/// </summary>
		internal void RaiseInitializeRecord(Record record, bool reInitialize)
		{
			// Soon after createing a HeaderRecord in FieldLayout.OnRecordsCollectionChanged,
			// we call OnInitializeRecord by calling FieldLayout.InitializeRecordHelper. Even
			// though HeaderRecord.Initialize does nothing, a listener (such as the reporting
			// engine) may end up scrolling records in view which could end up calling
			// DataRecordPresenter.RegisterDescendantElement which could cause infintie recursion
			// since HeaderRecord collection hasn't been initailized yet. So skip over any
			// InitializeRecord calls on HeaderRecord.
			// 
			if ( record is HeaderRecord )
				return;

			// The suspend call returns true when InitializeRecord is already suspended for this
			// record, which is how a re-entrant request is recognized; in that case nothing is
			// raised and the matching resume below is deliberately not reached.
			bool suspended = this.SuspendInitializeRecordFor( record );
			if ( suspended )
				return;

			// Once this method has suspended the record, the resume in the finally block must run
			// even if a handler throws. Otherwise the record would stay suspended and later
			// InitializeRecord requests for it would be dropped without notice.
			try
			{
				Events.InitializeRecordEventArgs args = new Events.InitializeRecordEventArgs( record, reInitialize );
				args.RoutedEvent = DataPresenterBase.InitializeRecordEvent;
				args.Source = this;

				this.OnInitializeRecord( args );
			}
			finally
			{
				// This resume must pair exactly with the successful suspend above. Moving it
				// outside the finally, or calling it on the early-return paths, would leave the
				// suspend and resume calls out of balance for this record.
				this.ResumeInitializeRecordFor( record );
			}
		}

		#endregion //InitializeRecord

		#region InitializeTemplateAddRecord

		/// <summary>
		/// Raises the InitializeTemplateAddRecord event.
		/// </summary>
		/// <param name="args">Arguments for the event.</param>
		/// <seealso cref="InitializeTemplateAddRecord"/>
		protected internal virtual void OnInitializeTemplateAddRecord(InitializeTemplateAddRecordEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised when the active <see cref="GridView.TemplateAddRecord"/> is loaded and provides an opportunity to initialize the Template Add-Record.
		/// </summary>
		/// <seealso cref="GridView.InitializeTemplateAddRecord"/>
		public event EventHandler<InitializeTemplateAddRecordEventArgs> InitializeTemplateAddRecord
		{
			add		{ base.AddHandler(InitializeTemplateAddRecordEvent, value); }
			remove	{ base.RemoveHandler(InitializeTemplateAddRecordEvent, value); }
		}

		/// <summary>
		/// Unlike most helpers here, this one constructs its own arguments from the record. Callers
		/// get nothing back from handlers through it.
		/// </summary>
		internal void RaiseInitializeTemplateAddRecord( DataRecord record )
		{
			Events.InitializeTemplateAddRecordEventArgs args = new Events.InitializeTemplateAddRecordEventArgs( record );
			args.RoutedEvent = DataPresenterBase.InitializeTemplateAddRecordEvent;
			args.Source = this;

			this.OnInitializeTemplateAddRecord( args );
		}

		#endregion //InitializeTemplateAddRecord

		#region RecordActivated

		/// <summary>
		/// Raises the RecordActivated event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordActivated"/>
		protected virtual void OnRecordActivated(RecordActivatedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Activation and deactivation events depend on callers raising them in a consistent
		/// Deactivating, Activating, Activated order. This helper only dispatches and enforces no
		/// order.
		/// </summary>
		internal void RaiseRecordActivated(RecordActivatedEventArgs args)
		{
			args.RoutedEvent = RecordActivatedEvent;
			args.Source = this;
			this.OnRecordActivated(args);
		}

		/// <summary>
		/// Occurs when a record has been activated.
		/// </summary>
		/// <seealso cref="RecordActivatedEventArgs"/>
		public event EventHandler<RecordActivatedEventArgs> RecordActivated
		{
			add		{ base.AddHandler(RecordActivatedEvent, value); }
			remove	{ base.RemoveHandler(RecordActivatedEvent, value); }
		}

		#endregion //RecordActivated

		#region RecordActivating

		/// <summary>
		/// Raises the RecordActivating event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordActivating"/>
		protected virtual void OnRecordActivating(RecordActivatingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised before activation. The caller reads the arguments back afterwards.
		/// </summary>
		internal void RaiseRecordActivating(RecordActivatingEventArgs args)
		{
			args.RoutedEvent = RecordActivatingEvent;
			args.Source = this;
			this.OnRecordActivating(args);
		}

		/// <summary>
		/// Occurs when a record is about to be activated.
		/// </summary>
		public event EventHandler<RecordActivatingEventArgs> RecordActivating
		{
			add		{ base.AddHandler(RecordActivatingEvent, value); }
			remove	{ base.RemoveHandler(RecordActivatingEvent, value); }
		}

		#endregion //RecordActivating

		#region RecordAdding

		/// <summary>
		/// Raises the RecordAdding event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordAdding"/>
		protected virtual void OnRecordAdding(RecordAddingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Callers inspect the arguments after this returns, to learn whether a handler cancelled
		/// the add. The same instance must be kept across the call.
		/// </summary>
		internal void RaiseRecordAdding(RecordAddingEventArgs args)
		{
			args.RoutedEvent = RecordAddingEvent;
			args.Source = this;
			this.OnRecordAdding(args);
		}

		/// <summary>
		/// Occurs when a record is about to be added.
		/// </summary>
		/// <remarks>
		/// <para class="body">The RecordAdding event occurs after an add-record has been applied as a data record. You can set the value of the AddCanceled property to True to cancel the record addition operation. In addition, you can use this event to programatically commit a row. The event is fired both for add-records and for new rows within Data Entry Mode.</para>
		/// </remarks>
		public event EventHandler<RecordAddingEventArgs> RecordAdding
		{
			add		{ base.AddHandler(RecordAddingEvent, value); }
			remove	{ base.RemoveHandler(RecordAddingEvent, value); }
		}

		#endregion //RecordAdding

		#region RecordAdded

		/// <summary>
		/// Raises the RecordAdded event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordAdded"/>
		protected virtual void OnRecordAdded(RecordAddedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised after the add has completed.
		/// </summary>
		internal void RaiseRecordAdded(RecordAddedEventArgs args)
		{
			args.RoutedEvent = RecordAddedEvent;
			args.Source = this;
			this.OnRecordAdded(args);
		}

		/// <summary>
		/// Occurs after a record has been added.
		/// </summary>
		/// <remarks>
		/// <para class="body">The RecordAdded event occurs after add-record has been converted to a data record. The event will occur when a user tabs out of the add-record. You can use the event to programmatically add a new row to a data source.</para>
		/// </remarks>
		public event EventHandler<RecordAddedEventArgs> RecordAdded
		{
			add		{ base.AddHandler(RecordAddedEvent, value); }
			remove	{ base.RemoveHandler(RecordAddedEvent, value); }
		}

		#endregion //RecordAdded

		#region RecordCollapsed

		/// <summary>
		/// Raises the RecordCollapsed event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordCollapsed"/>
		protected virtual void OnRecordCollapsed(RecordCollapsedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised after the collapse has happened. Handlers cannot undo it through these arguments;
		/// the Collapsing event is the one that precedes the change.
		/// </summary>
		internal void RaiseRecordCollapsed(RecordCollapsedEventArgs args)
		{
			args.RoutedEvent = RecordCollapsedEvent;
			args.Source = this;
			this.OnRecordCollapsed(args);
		}

		/// <summary>
		/// Occurs after a record has been collapsed.
		/// </summary>
		/// <seealso cref="RecordCollapsedEventArgs"/>
		public event EventHandler<RecordCollapsedEventArgs> RecordCollapsed
		{
			add		{ base.AddHandler(RecordCollapsedEvent, value); }
			remove	{ base.RemoveHandler(RecordCollapsedEvent, value); }
		}

		#endregion //RecordCollapsed

		#region RecordCollapsing

		/// <summary>
		/// Raises the RecordCollapsing event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordCollapsing"/>
		protected virtual void OnRecordCollapsing(RecordCollapsingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised before the collapse. The caller consults the arguments afterwards.
		/// </summary>
		internal void RaiseRecordCollapsing(RecordCollapsingEventArgs args)
		{
			args.RoutedEvent = RecordCollapsingEvent;
			args.Source = this;
			this.OnRecordCollapsing(args);
		}

		/// <summary>
		/// Occurs before a record is collapsed.
		/// </summary>
		/// <seealso cref="RecordCollapsingEventArgs"/>
		public event EventHandler<RecordCollapsingEventArgs> RecordCollapsing
		{
			add		{ base.AddHandler(RecordCollapsingEvent, value); }
			remove	{ base.RemoveHandler(RecordCollapsingEvent, value); }
		}
		#endregion //RecordCollapsing

		#region RecordDeactivating

		/// <summary>
		/// Raises the RecordDeactivating event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordDeactivating"/>
		protected virtual void OnRecordDeactivating(RecordDeactivatingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised before deactivation. The caller consults the arguments afterwards.
		/// </summary>
		internal void RaiseRecordDeactivating(RecordDeactivatingEventArgs args)
		{
			args.RoutedEvent = RecordDeactivatingEvent;
			args.Source = this;
			this.OnRecordDeactivating(args);
		}

		/// <summary>
		/// Occurs when a record is about to be deactivated.
		/// </summary>
		/// <seealso cref="RecordDeactivatingEventArgs"/>
		public event EventHandler<RecordDeactivatingEventArgs> RecordDeactivating
		{
			add		{ base.AddHandler(RecordDeactivatingEvent, value); }
			remove	{ base.RemoveHandler(RecordDeactivatingEvent, value); }
		}

		#endregion //RecordDeactivating

		#region RecordFilterChanged

		/// <summary>
		/// Raises the RecordFilterChanged event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordFilterChanged"/>
		protected virtual void OnRecordFilterChanged(RecordFilterChangedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Dispatch only; whether the filter change actually happened is decided by the caller,
		/// which also decides when this is raised.
		/// </summary>
		internal void RaiseRecordFilterChanged(RecordFilterChangedEventArgs args)
		{
			args.RoutedEvent = RecordFilterChangedEvent;
			args.Source = this;
			this.OnRecordFilterChanged(args);
		}

		/// <summary>
		/// Occurs after a record filter has been changed.
		/// </summary>
		/// <seealso cref="RecordFilterChangedEventArgs"/>
		public event EventHandler<RecordFilterChangedEventArgs> RecordFilterChanged
		{
			// Adding and removing handlers through this, or through base, resolves to the same
			// inherited AddHandler and RemoveHandler unless this class overrides them, so the
			// stored handlers are the same.
			add { this.AddHandler( RecordFilterChangedEvent, value ); }
			remove { this.RemoveHandler( RecordFilterChangedEvent, value ); }
		}

		#endregion // RecordFilterChanged

		#region RecordFilterChanging

		/// <summary>
		/// Raises the RecordFilterChanging event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordFilterChanging"/>
		protected virtual void OnRecordFilterChanging(RecordFilterChangingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised before the filter changes. The caller consults the arguments afterwards.
		/// </summary>
		internal void RaiseRecordFilterChanging(RecordFilterChangingEventArgs args)
		{
			args.RoutedEvent = RecordFilterChangingEvent;
			args.Source = this;
			this.OnRecordFilterChanging(args);
		}

		/// <summary>
		/// Occurs before a record filter is changed.
		/// </summary>
		/// <seealso cref="RecordFilterChangingEventArgs"/>
		public event EventHandler<RecordFilterChangingEventArgs> RecordFilterChanging
		{
			add { base.AddHandler(RecordFilterChangingEvent, value); }
			remove { base.RemoveHandler(RecordFilterChangingEvent, value); }
		}

		#endregion //RecordFilterChanging

		#region RecordFilterDropDownOpening

		/// <summary>
		/// Occurs before the record filter drop-down is opened.
		/// </summary>
		/// <seealso cref="RecordFilterDropDownOpeningEventArgs"/>
		public event EventHandler<RecordFilterDropDownOpeningEventArgs> RecordFilterDropDownOpening
		{
			add { this.AddHandler( RecordFilterDropDownOpeningEvent, value ); }
			remove { this.RemoveHandler( RecordFilterDropDownOpeningEvent, value ); }
		}

		/// <summary>
		/// Raises the RecordFilterDropDownOpening event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordFilterDropDownOpening"/>
		protected virtual void OnRecordFilterDropDownOpening( RecordFilterDropDownOpeningEventArgs args ) { this.RaiseEvent( args ); }

		/// <summary>
		/// Callers raise this before showing the drop-down, and may read the arguments afterwards
		/// to decide whether to continue.
		/// </summary>
		internal void RaiseRecordFilterDropDownOpening( RecordFilterDropDownOpeningEventArgs args )
		{
			args.RoutedEvent = RecordFilterDropDownOpeningEvent;
			args.Source = this;
			this.OnRecordFilterDropDownOpening( args );
		}
		#endregion // RecordFilterDropDownOpening

		#region RecordFilterDropDownPopulating

		/// <summary>
		/// Occurs when the record filter drop-down is being populated with its items.
		/// </summary>
		/// <seealso cref="RecordFilterDropDownPopulatingEventArgs"/>
		public event EventHandler<RecordFilterDropDownPopulatingEventArgs> RecordFilterDropDownPopulating
		{
			add { this.AddHandler( RecordFilterDropDownPopulatingEvent, value ); }
			remove { this.RemoveHandler( RecordFilterDropDownPopulatingEvent, value ); }
		}

		/// <summary>
		/// Raises the RecordFilterDropDownPopulating event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordFilterDropDownPopulating"/>
		protected virtual void OnRecordFilterDropDownPopulating( RecordFilterDropDownPopulatingEventArgs args ) { this.RaiseEvent( args ); }

		/// <summary>
		/// Handlers may change the item list carried by the arguments. The caller uses that list
		/// after this returns, so it must not be copied before raising.
		/// </summary>
		internal void RaiseRecordFilterDropDownPopulating( RecordFilterDropDownPopulatingEventArgs args )
		{
			args.RoutedEvent = RecordFilterDropDownPopulatingEvent;
			args.Source = this;
			this.OnRecordFilterDropDownPopulating( args );
		}
		#endregion // RecordFilterDropDownPopulating

		#region RecordsDeleted

		/// <summary>
		/// Raises the RecordsDeleted event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordsDeleted"/>
		protected virtual void OnRecordsDeleted(RecordsDeletedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised after the deletion has completed, so handlers see the post-deletion state of the
		/// records.
		/// </summary>
		internal void RaiseRecordsDeleted(RecordsDeletedEventArgs args)
		{
			args.RoutedEvent = RecordsDeletedEvent;
			args.Source = this;
			this.OnRecordsDeleted(args);
		}

		/// <summary>
		/// Occurs after records have been deleted.
		/// </summary>
		/// <seealso cref="RecordsDeletedEventArgs"/>
		public event EventHandler<RecordsDeletedEventArgs> RecordsDeleted
		{
			add		{ base.AddHandler(RecordsDeletedEvent, value); }
			remove	{ base.RemoveHandler(RecordsDeletedEvent, value); }
		}

		#endregion //RecordsDeleted

		#region RecordsDeleting

		/// <summary>
		/// Raises the RecordsDeleting event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordsDeleting"/>
		protected virtual void OnRecordsDeleting(RecordsDeletingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// The caller checks the arguments after dispatch to decide whether the deletion proceeds.
		/// </summary>
		internal void RaiseRecordsDeleting(RecordsDeletingEventArgs args)
		{
			args.RoutedEvent = RecordsDeletingEvent;
			args.Source = this;
			this.OnRecordsDeleting(args);
		}

		/// <summary>
		/// Occurs before records are deleted.
		/// </summary>
		/// <seealso cref="RecordsDeletingEventArgs"/>
		public event EventHandler<RecordsDeletingEventArgs> RecordsDeleting
		{
			add		{ base.AddHandler(RecordsDeletingEvent, value); }
			remove	{ base.RemoveHandler(RecordsDeletingEvent, value); }
		}

		#endregion //RecordsDeleting

		#region RecordExpanded

		/// <summary>
		/// Raises the RecordExpanded event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordExpanded"/>
		protected virtual void OnRecordExpanded(RecordExpandedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Expanded and Expanding follow the same pattern as the collapse pair: this one is raised
		/// after the change, the other before it.
		/// </summary>
		internal void RaiseRecordExpanded(RecordExpandedEventArgs args)
		{
			args.RoutedEvent = RecordExpandedEvent;
			args.Source = this;
			this.OnRecordExpanded(args);
		}

		/// <summary>
		/// Occurs when after a record has been expanded.
		/// </summary>
		/// <seealso cref="RecordExpandedEventArgs"/>
		public event EventHandler<RecordExpandedEventArgs> RecordExpanded
		{
			add		{ base.AddHandler(RecordExpandedEvent, value); }
			remove	{ base.RemoveHandler(RecordExpandedEvent, value); }
		}

		#endregion //RecordExpanded

		#region RecordExpanding

		/// <summary>
		/// Raises the RecordExpanding event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordExpanding"/>
		protected virtual void OnRecordExpanding(RecordExpandingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised before expansion. The caller consults the arguments afterwards.
		/// </summary>
		internal void RaiseRecordExpanding(RecordExpandingEventArgs args)
		{
			args.RoutedEvent = RecordExpandingEvent;
			args.Source = this;
			this.OnRecordExpanding(args);
		}

		/// <summary>
		/// Occurs when before a record has been expanded.
		/// </summary>
		/// <seealso cref="RecordExpandingEventArgs"/>
		public event EventHandler<RecordExpandingEventArgs> RecordExpanding
		{
			add		{ base.AddHandler(RecordExpandingEvent, value); }
			remove	{ base.RemoveHandler(RecordExpandingEvent, value); }
		}



		#endregion //RecordExpanding

		#region RecordFixedLocationChanged

		/// <summary>
		/// Raises the RecordFixedLocationChanged event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordFixedLocationChanged"/>
		protected virtual void OnRecordFixedLocationChanged(RecordFixedLocationChangedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised after a record's fixed location has changed, whether by dragging or
		/// programmatically.
		/// </summary>
		internal void RaiseRecordFixedLocationChanged(RecordFixedLocationChangedEventArgs args)
		{
			args.RoutedEvent = RecordFixedLocationChangedEvent;
			args.Source = this;
			this.OnRecordFixedLocationChanged(args);
		}

		/// <summary>
		/// Occurs after the fixed location of a record has been changed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The RecordFixedLocationChanged event occurs after the fixed location of a data record has been changed. You cannot cancel the change through this event; to do so, utilize the <see cref="RecordFixedLocationChanging"/> event.</para>
		/// <para class="note"><b>Note:</b> The fixed location of a record can also be changed via dragging any visible area of the record.</para>
		/// </remarks>
		/// <seealso cref="RecordFixedLocationChangedEventArgs"/>
		public event EventHandler<RecordFixedLocationChangedEventArgs> RecordFixedLocationChanged
		{
			add		{ base.AddHandler(RecordFixedLocationChangedEvent, value); }
			remove	{ base.RemoveHandler(RecordFixedLocationChangedEvent, value); }
		}

		#endregion //RecordFixedLocationChanged

		#region RecordFixedLocationChanging

		/// <summary>
		/// Raises the RecordFixedLocationChanging event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordFixedLocationChanging"/>
		protected virtual void OnRecordFixedLocationChanging(RecordFixedLocationChangingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// This precedes the location change. The caller reads the arguments back to decide whether
		/// to apply it.
		/// </summary>
		internal void RaiseRecordFixedLocationChanging(RecordFixedLocationChangingEventArgs args)
		{
			args.RoutedEvent = RecordFixedLocationChangingEvent;
			args.Source = this;
			this.OnRecordFixedLocationChanging(args);
		}

		/// <summary>
		/// Occurs before the fixed location of a record has been changed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The RecordFixedLocationChanging event occurs before a record's fixed location has been changed via dragging or programmatically. By setting properties of the <see cref="RecordFixedLocationChangingEventArgs"/>, you can prompt the user for confirmation and cancel the change under certain conditions.</para>
		/// </remarks>
		/// <seealso cref="OnRecordFixedLocationChanged"/>
		/// <seealso cref="RecordFixedLocationChangingEventArgs"/>
		public event EventHandler<RecordFixedLocationChangingEventArgs> RecordFixedLocationChanging
		{
			add		{ base.AddHandler(RecordFixedLocationChangingEvent, value); }
			remove	{ base.RemoveHandler(RecordFixedLocationChangingEvent, value); }
		}

		#endregion //RecordFixedLocationChanging

		#region RecordsInViewChanged

		/// <summary>
		/// Raises the RecordsInViewChanged event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordsInViewChanged"/>
		protected virtual void OnRecordsInViewChanged(RecordsInViewChangedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Callback for a queued RecordsInViewChanged notification. The parameter carries the
		/// ScrollVersion captured when the notification was posted. The version is bumped only if
		/// nothing else changed it in the meantime, so one posted call advances it at most once.
		/// For example, a post made at version 7 moves it to 8 only if it is still 7 when the
		/// callback runs. A non-int parameter skips the version step but still raises the event.
		/// </summary>
		private object ProcessPostedRecordsInViewChanged( object param )
		{
			if ( param is int )
			{
				int version = (int)param;

				// A mismatch means the scroll version has already moved on since the post, so
				// incrementing again would double-count that change.
				if ( version == this.ScrollVersion )
					this.ScrollVersion++;
			}
			// The pending-operation field is cleared before the event is raised. A handler that
			// scrolls or resizes can then queue a fresh notification instead of having it absorbed
			// into this one, which is already in progress.
			_postRecordsInViewChangedOperation = null;

			this.RaiseRecordsInViewChanged( new RecordsInViewChangedEventArgs( ) );

			// The return value has no meaning here; null is returned only to satisfy the
			// callback's object-returning signature.
			return null;
		}

		/// <summary>
		/// Called directly by internal code, and also from the posted callback with new, empty
		/// arguments.
		/// </summary>
		internal void RaiseRecordsInViewChanged(RecordsInViewChangedEventArgs args)
		{
			args.RoutedEvent = RecordsInViewChangedEvent;
			args.Source = this;
			this.OnRecordsInViewChanged(args);
		}

		/// <summary>
		/// Occurs after the collection of records in view has changed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The RecordsInViewChanged event occurs after the collection of records in view for a field layout has changed. The collection is considered to have changed when there is a change to either the number of visible records, the actual record(s) currently visible, or the rectangle(s) that define the area(s) occupied by the visible records. This event is the equivalent of the ItemsInViewChanged event of the UltraWebGrid.</para>
		/// <para class="body">In essence, the RecordsInViewChanged event occurs each time records are scrolled in view, or when the size of one or more records has changed.</para>
		/// </remarks>
		/// <seealso cref="RecordsInViewChangedEventArgs"/>
		public event EventHandler<RecordsInViewChangedEventArgs> RecordsInViewChanged
		{
			add		{ base.AddHandler(RecordsInViewChangedEvent, value); }
			remove	{ base.RemoveHandler(RecordsInViewChangedEvent, value); }
		}

		#endregion //RecordsInViewChanged

		#region RecordUpdateCanceling

		/// <summary>
		/// Raises the RecordUpdateCanceling event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordUpdateCanceling"/>
		protected virtual void OnRecordUpdateCanceling(RecordUpdateCancelingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised before an update cancellation. The caller decides from the arguments whether to
		/// go ahead with the cancel.
		/// </summary>
		internal void RaiseRecordUpdateCanceling(RecordUpdateCancelingEventArgs args)
		{
			args.RoutedEvent = RecordUpdateCancelingEvent;
			args.Source = this;
			this.OnRecordUpdateCanceling(args);
		}

		/// <summary>
		/// Occurs before the cancellation of an update of a record.
		/// </summary>
		/// <seealso cref="RecordUpdateCancelingEventArgs"/>
		public event EventHandler<RecordUpdateCancelingEventArgs> RecordUpdateCanceling
		{
			add		{ base.AddHandler(RecordUpdateCancelingEvent, value); }
			remove	{ base.RemoveHandler(RecordUpdateCancelingEvent, value); }
		}

		#endregion //RecordUpdateCanceling

		#region RecordUpdateCancelled

		/// <summary>
		/// Raises the RecordUpdateCancelled event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordUpdateCanceled"/>
		protected virtual void OnRecordUpdateCanceled(RecordUpdateCanceledEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised after an update has been cancelled.
		/// </summary>
		internal void RaiseRecordUpdateCanceled(RecordUpdateCanceledEventArgs args)
		{
			args.RoutedEvent = RecordUpdateCanceledEvent;
			args.Source = this;
			this.OnRecordUpdateCanceled(args);
		}

		/// <summary>
		/// Occurs after an update of a record has been canceled.
		/// </summary>
		/// <seealso cref="RecordUpdateCanceledEventArgs"/>
		public event EventHandler<RecordUpdateCanceledEventArgs> RecordUpdateCanceled
		{
			add		{ base.AddHandler(RecordUpdateCanceledEvent, value); }
			remove	{ base.RemoveHandler(RecordUpdateCanceledEvent, value); }
		}

		#endregion // RecordUpdateCanceled

		#region RecordUpdating

		/// <summary>
		/// Raises the RecordUpdating event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordUpdating"/>
		protected virtual void OnRecordUpdating(RecordUpdatingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised before the record's changes are committed. The arguments are inspected afterwards
		/// by the caller.
		/// </summary>
		internal void RaiseRecordUpdating(RecordUpdatingEventArgs args)
		{
			args.RoutedEvent = RecordUpdatingEvent;
			args.Source = this;
			this.OnRecordUpdating(args);
		}

		/// <summary>
		/// Occurs before a record is updated.
		/// </summary>
		/// <seealso cref="RecordUpdatingEventArgs"/>
		public event EventHandler<RecordUpdatingEventArgs> RecordUpdating
		{
			add		{ base.AddHandler(RecordUpdatingEvent, value); }
			remove	{ base.RemoveHandler(RecordUpdatingEvent, value); }
		}

		#endregion //RecordUpdating

		#region RecordUpdated

		/// <summary>
		/// Raises the RecordUpdated event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="RecordUpdated"/>
		protected virtual void OnRecordUpdated(RecordUpdatedEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised after the commit.
		/// </summary>
		internal void RaiseRecordUpdated(RecordUpdatedEventArgs args)
		{
			args.RoutedEvent = RecordUpdatedEvent;
			args.Source = this;
			this.OnRecordUpdated(args);
		}

		/// <summary>
		/// Occurs after a record has been updated.
		/// </summary>
		/// <remarks>
		/// <para class="note"><b>Note:</b> The <see cref="DataRecord.IsUpdating"/> and <see cref="DataRecord.IsUpdatePending"/> method will return False when accessed within this event handler.</para>
		/// </remarks>
		/// <seealso cref="RecordUpdatedEventArgs"/>
		public event EventHandler<RecordUpdatedEventArgs> RecordUpdated
		{
			add { this.AddHandler( RecordUpdatedEvent, value ); }
			remove { this.RemoveHandler( RecordUpdatedEvent, value ); }
		}

		#endregion // RecordUpdated

		#region SelectedItemsChanging

		/// <summary>
		/// Raises the SelectedItemsChanging event.
		/// </summary>
		/// <param name="args">Arguments for the event.</param>
		/// <seealso cref="SelectedItemsChanging"/>
		protected virtual void OnSelectedItemsChanging(SelectedItemsChangingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Raised before the selection changes. Callers use the arguments afterwards to decide
		/// whether to apply the new selection.
		/// </summary>
		internal void RaiseSelectedItemsChanging(SelectedItemsChangingEventArgs args)
		{
			args.RoutedEvent = SelectedItemsChangingEvent;
			args.Source = this;
			this.OnSelectedItemsChanging(args);
		}

		/// <summary>
		/// Event occurs before selected items in the UltraDataPresenter are changed.
		/// </summary>
		/// <seealso cref="SelectedItemsChangedEventArgs"/>
		public event EventHandler<SelectedItemsChangingEventArgs> SelectedItemsChanging
		{
			add		{ this.AddHandler(SelectedItemsChangingEvent, value); }
			remove	{ this.RemoveHandler(SelectedItemsChangingEvent, value); }
		}

		#endregion //SelectedItemsChanging

		#region SelectedItemsChanged

		/// <summary>
		/// Raises the SelectedItemsChanged event.
		/// </summary>
		/// <param name="args">Arguments for the event.</param>
		/// <seealso cref="SelectedItemsChanged"/>
		protected virtual void OnSelectedItemsChanged(SelectedItemsChangedEventArgs args)
		{
			// Overrides that do not call the base implementation suppress the routed event. The
			// view-panel notification in the Raise helper still runs either way.
			this.RaiseEvent(args);
		}

		/// <summary>
		/// After routed handlers have seen the new selection, the current panel is told as well.
		/// The panel is notified last, so whatever it does runs after any handler changes.
		/// </summary>
		internal void RaiseSelectedItemsChanged(SelectedItemsChangedEventArgs args)
		{
			args.RoutedEvent = SelectedItemsChangedEvent;
			args.Source = this;
			this.OnSelectedItemsChanged(args);

			// CurrentPanel may be null, or may be a panel that does not implement IViewPanel; in
			// either case only the routed event is raised.
			IViewPanel viewPanel = this.CurrentPanel as IViewPanel;

			if (viewPanel != null)
				viewPanel.OnSelectedItemsChanged();
		}

		/// <summary>
		/// Event occurs after selected items in the UltraDataPresenter are changed.
		/// </summary>
		/// <seealso cref="SelectedItemsChangingEventArgs"/>
		public event EventHandler<SelectedItemsChangedEventArgs> SelectedItemsChanged
		{
			add		{ this.AddHandler(SelectedItemsChangedEvent, value); }
			remove	{ this.RemoveHandler(SelectedItemsChangedEvent, value); }
		}

		#endregion //SelectedItemsChanged

		#region Sorting

		/// <summary>
		/// Raises the Sorting event.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="Sorting"/>
		protected virtual void OnSorting(SortingEventArgs args) { this.RaiseEvent(args); }

		/// <summary>
		/// Sorting and Sorted both run through the overridable On methods, so a subclass override
		/// that skips the base call silences the event entirely.
		/// </summary>
		internal void RaiseSorting(SortingEventArgs args)
		{
			args.RoutedEvent = SortingEvent;
			args.Source = this;
			this.OnSorting(args);
		}

		/// <summary>
		/// Occurs before records are sorted in the control.
		/// </summary>
		/// <remarks>
		/// <para class="body">The Sorting event occurs before records are sorted, whether by a column heading interaction or programmatically by adjusting the <see cref="RecordSortInfo"/> objects within the <see cref="RecordSortInfoCollection"/> of a <see cref="FieldLayout"/>.</para>
		/// </remarks>
		/// <seealso cref="SortingEventArgs"/>
		public event EventHandler<SortingEventArgs> Sorting
		{
			add		{ base.AddHandler(SortingEvent, value); }
			remove	{ base.RemoveHandler(SortingEvent, value); }
		}

		#endregion //Sorting

		#region Sorted

		/// <summary>
		/// Raises the Sorted event.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="Sorted"/>
		protected virtual void OnSorted(SortedEventArgs args) { this.RaiseEvent(args); }
		
		/// <summary>
		/// The caller determines when this is raised relative to the sort. This helper adds no
		/// condition of its own.
		/// </summary>
		internal void RaiseSorted(SortedEventArgs args)
		{
			args.RoutedEvent = SortedEvent;
			args.Source = this;
			this.OnSorted(args);
		}

		/// <summary>
		/// Event occurs after records have been sorted.
		/// </summary>
		/// <remarks>
		/// <para class="body">The Sorted event occurs after records are sorted, whether by a column heading interaction or programmatically by adjusting the <see cref="RecordSortInfo"/> objects within the <see cref="RecordSortInfoCollection"/> of a <see cref="FieldLayout"/>. Note that this event will be invoked in the event that sorting is attempted, but unaffected by the value returned by the change.</para>
		/// </remarks>
		/// <seealso cref="SortedEventArgs"/>
		public event EventHandler<SortedEventArgs> Sorted
		{
			add		{ base.AddHandler(SortedEvent, value); }
			remove	{ base.RemoveHandler(SortedEvent, value); }
		}

		#endregion //Sorted

		#region SummaryResultChanged

		/// <summary>
		/// Raises the SummaryResultChanged event
		/// </summary>
		/// <param name="args">Event arguments.</param>
		/// <seealso cref="SummaryResultChanged"/>
		protected virtual void OnSummaryResultChanged(SummaryResultChangedEventArgs args) { this.RaiseEvent(args); }
		#endregion //SummaryResultChanged    
		#endregion //Instance Members
    }

	#endregion //DataPresenterBase Class
}
