using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.ComponentModel;
using Infragistics.Windows.Controls;
using Infragistics.Collections;
using System.Xml.Serialization;
using System.Windows.Markup;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design.Serialization;
using System.Windows.Input;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Themes;

namespace Infragistics.Windows.DataPresenter
{
	// AS 10/27/09 - TFS25158 - Provide fast designer support
	[DesignTimeVisible(false)]
    public class DataRecordPresenter : RecordPresenter
    {
		#region Member Variables

		private WeakReference _headerRecordCollection;

		#endregion Member Variables

        #region Construction / Destruction

		#region Static Constructor

		static DataRecordPresenter()
		{

			// NaN is the default, meaning no autofit extent has been computed.
			AutoFitCellAreaHeightPropertyKey = DependencyProperty.RegisterReadOnly("AutoFitCellAreaHeight", typeof(double), typeof(DataRecordPresenter), new FrameworkPropertyMetadata(double.NaN));
			AutoFitCellAreaHeightProperty = AutoFitCellAreaHeightPropertyKey.DependencyProperty;

			AutoFitCellAreaWidthPropertyKey = DependencyProperty.RegisterReadOnly("AutoFitCellAreaWidth", typeof(double), typeof(DataRecordPresenter), new FrameworkPropertyMetadata(double.NaN));
			AutoFitCellAreaWidthProperty = AutoFitCellAreaWidthPropertyKey.DependencyProperty;
			
			DataErrorPropertyKey = DependencyProperty.RegisterReadOnly("DataError",
				typeof(object),
				typeof(DataRecordPresenter),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));

			DataErrorProperty = DataErrorPropertyKey.DependencyProperty;

			DataRecordPropertyKey = DependencyProperty.RegisterReadOnly("DataRecord",
				typeof(DataRecord),
				typeof(DataRecordPresenter),
				new FrameworkPropertyMetadata());

			DataRecordProperty = DataRecordPropertyKey.DependencyProperty;

			HasDataErrorPropertyKey = DependencyProperty.RegisterReadOnly("HasDataError",
				typeof(bool),
				typeof(DataRecordPresenter),
				new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

			HasDataErrorProperty = HasDataErrorPropertyKey.DependencyProperty;

			IsAddRecordPropertyKey = DependencyProperty.RegisterReadOnly("IsAddRecord",
				typeof(bool),
				typeof(DataRecordPresenter),
				new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

			IsAddRecordProperty = IsAddRecordPropertyKey.DependencyProperty;

			IsDataChangedPropertyKey = DependencyProperty.RegisterReadOnly("IsDataChanged",
				typeof(bool),
				typeof(DataRecordPresenter),
				new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

			IsDataChangedProperty = IsDataChangedPropertyKey.DependencyProperty;

			HeaderAreaBackgroundProperty = DependencyProperty.Register("HeaderAreaBackground", typeof(Brush), typeof(DataRecordPresenter),
				new FrameworkPropertyMetadata(null));

			// Points the default style lookup at this type rather than the base presenter's style.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataRecordPresenter), new FrameworkPropertyMetadata(typeof(DataRecordPresenter)));
		} 
		#endregion // Static Constructor

        #endregion Construction / Destruction

		#region Base Class Overrides

		// JJD 11/13/07 - BR27131
		// Migrated from XamDataPresenter
		#region GetDefaultTemplateProperty

		internal override ControlTemplate GetDefaultTemplateProperty(DependencyProperty templateProperty)
		{
			// Double-checked lock, so the style lookup runs once per type and every later call
			// skips the lock. The templates are read from the style without cloning, so parts in a
			// default template are shared by all instances.
			if (!s_DefaultTemplatesCached)
			{
				lock (typeof(DataRecordPresenter))
				{
					if (!s_DefaultTemplatesCached)
					{
						// The cached flag is set after the lookup, even for a null style, so a null
						// style is not looked up again; the templates then stay null.
						// AS 2/8/08 BR28106
						// We originally were cloning the templates here but the problem is 
						// that this method is not called from the thread that owns the 
						// instance but rather called from DeferStyle and thus we end up trying 
						// to clone templates from the DeferStyle thread (since its the only thread 
						// that accesses the default styles) which may have some xaml classes that 
						// the control does not. We also cannot clone from any other thread letting the 
						// accessing thread do the work since it would need to have a lock specific to the 
						// class as well which we're trying to avoid.
						// To avoid this we'll simply not clone. This means that any parts in the default template 
						// will be shared amongst instances of this class.
						//
						Style s = DataPresenterResourceSet<DataPresenterGeneric.Locator>.DataRecordPresenter;

						if (s != null)
						{
							s_DefaultTemplate = Utilities.GetPropertyValueFromStyle(s, Control.TemplateProperty, true, false) 
								as ControlTemplate;

							s_DefaultTemplateTabular = Utilities.GetPropertyValueFromStyle(s, RecordPresenter.TemplateGridViewProperty, true, false) 
								as ControlTemplate;

							s_DefaultTemplateCardView = Utilities.GetPropertyValueFromStyle(s, RecordPresenter.TemplateCardViewProperty, true, false) 
								as ControlTemplate;
						}

						s_DefaultTemplatesCached = true;
					}
				}
			}

			// Only these three template properties have defaults; any other property yields null.
			if (templateProperty == Control.TemplateProperty)
				return s_DefaultTemplate;

			if (templateProperty == RecordPresenter.TemplateGridViewProperty)
				return s_DefaultTemplateTabular;

			if (templateProperty == RecordPresenter.TemplateCardViewProperty)
				return s_DefaultTemplateCardView;

			return null;
		}
		#endregion // GetDefaultTemplateProperty

		// JJD 11/13/07 - BR27131
		// Migrated from XamDataPresenter
		#region GetRecordContentAreaTemplate

		internal override DataTemplate GetRecordContentAreaTemplate(FieldLayoutTemplateGenerator generator)
		{
			// Template records use the layout's template-record content area; all other records
			// use the generated virtual one.
			return this.Record is TemplateDataRecord
				? generator.TemplateDataRecordContentAreaTemplate
				: generator.GeneratedVirtualRecordContentAreaTemplate;
		} 
		#endregion // GetRecordContentAreaTemplate	
    
		// AS 11/27/07 - BR24983
		// Even if the header is virtualized we need to use the first header record in the collection.
		//
		#region GetRecordForMeasure
		internal override Record GetRecordForMeasure()
		{
			// The header collection is held weakly. If it has been collected or is empty,
			// measuring falls back to this presenter's own record.
			if (null != _headerRecordCollection)
			{
				ViewableRecordCollection headerRecords = CoreUtilities.GetWeakReferenceTargetSafe(_headerRecordCollection) as ViewableRecordCollection;

				if (null != headerRecords && headerRecords.Count > 0)
				{
					return headerRecords[0];
				}
			}

			return this.Record;

		}
		#endregion //GetRecordForMeasure

		#region OnApplyTemplate

		/// <summary>
		/// Invoked whenever application code or internal processes (such as a rebuilding layout pass) call ApplyTemplate. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "0#")]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

		} 
		#endregion //OnApplyTemplate

		#region OnMouseLeftButtonDown
		/// <summary>
		/// Invoked when an unhandled MouseDown attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
		/// </summary>
		/// <param name="e">The MouseButtonEventArgs that contains the event data. This event data reports details about the mouse button that was pressed and the handled state.</param>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			// AS 4/30/07 BR22749
			// Changed the logic so we only do the default handling if the template did not handle it and 
			// we're over a part of the ui that does not permit the record to be selected.
			//
			if (e.Handled == false && this.IsHeaderRecord && this.ShouldDisplayRecordContent == false && this.ShouldDisplayGroupByRecordContent == false)
			{
				// JJD 5/9/07
				// In a spy harness the source element can be a static text element (such as a border)
				// so we have to move up the visual tree until we find a DP element
				DependencyObject depObj = e.OriginalSource as DependencyObject;

				if (null != depObj)
				{
					// JM 09-16-08 BR35839
					LabelPresenter lp = depObj as LabelPresenter;
					if (null == lp)
						lp = Utilities.GetAncestorFromType(depObj, typeof(LabelPresenter), true, this) as LabelPresenter;
                    
					// Clicks on a label whose field has a click action are left unhandled, so the
					// label can act on them.
					if (null != lp && null != lp.Field && lp.Field.LabelClickActionResolved != LabelClickAction.Nothing)
						return;
				}

				// making the event handled when the f.ile does not permit selection will 
				// prevent leftbuttondown from bubbling up the visual tree into an unsuspecting 
				// parent. this was causing a problem in SL with reseting the scrollbar position
				// when they are disconnected.
				//
				e.Handled = true;
			}
			
		}
		#endregion //OnMouseLeftButtonDown	
    
		
		#region OnPropertyChanged
		/// <summary>
		/// Invoked when a dependency property has changed.
		/// </summary>
		
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			// Changes raised while bindings are being cleared are ignored, so no state is pushed
			// from a presenter that is being torn down.
			if (this.IsClearingBindings)
				return;

			if (e.Property == DataRecordPresenter.RecordProperty)
			{
				DataRecord dr = e.NewValue as DataRecord;

				this.SetValue(DataRecordPropertyKey,	dr);

				// JJD 1/17/07 - BR02896
				// only do the following if the record isn't the header record
				if (dr != null && !this.IsHeaderRecord)
				{
					this.SetValue(IsAddRecordPropertyKey,		
						KnownBoxes.FromValue(dr.IsAddRecord));
					this.SetValue(IsDataChangedPropertyKey,		
						KnownBoxes.FromValue(dr.IsDataChanged));
				}
			}
			// AS 5/10/07 AutoFit Refactoring
			else if (e.Property == FrameworkElement.ActualHeightProperty || e.Property == FrameworkElement.ActualWidthProperty)
			{
				FieldLayout fl = this.FieldLayout;

				if (fl != null)
				{
					// Each size change recomputes autofit values only for the direction the layout
					// fits in.
					if (e.Property == FrameworkElement.ActualHeightProperty && fl.IsAutoFitHeight)
						this.UpdateAutoFitProperties();

					if (e.Property == FrameworkElement.ActualWidthProperty && fl.IsAutoFitWidth)
						this.UpdateAutoFitProperties();
				}
			}		
		} 
		#endregion //OnPropertyChanged

		#region OnRecordChanged
		/// <summary>
		/// Called when the nested <see cref="RecordPresenter"/>'s Record property is changed.
		/// </summary>
		/// <param name="oldRecord">The old value of the nested <see cref="RecordPresenter"/>'s Record property.</param>
		/// <param name="newRecord">The new value of the nested <see cref="RecordPresenter"/>'s Record property.</param>
		protected override void OnRecordChanged(Record oldRecord, Record newRecord)
		{
            // MD 2/17/09 - Groups by TableView or PivotGrid
            // We should call the base class so it can be sure to do the right thing if we 
            // do happen to get a new record type
			base.OnRecordChanged(oldRecord, newRecord);

			// AS 5/10/07 AutoFit Refactoring
			// Refactored into a separate method so in the future we could hook into the Record
			// object directly and listen for those changes rather than depending on this being 
			// called.
			//
			this.UpdateDataError();
		}
		#endregion OnRecordChanged

		// JJD 11/13/07 - BR27131
		// Migrated from XamDataPresenter
		#region OnRecordPropertyChanged

		/// <summary>
		/// Called by the owning <see cref="RecordPresenter"/> when its associated <see cref="Record"/> property is changed.
		/// </summary>
		/// <param name="e">The arguments used for the PropertyChanged event.</param>
		protected override void OnRecordPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.OnRecordPropertyChanged(e);

            switch ( e.PropertyName )
			{
				case "IsAddRecord":
                    // The cast assumes the record is a DataRecord whenever it raises these
                    // property names.
                    this.SetValue(IsAddRecordPropertyKey, KnownBoxes.FromValue(((DataRecord)this.Record).IsAddRecord));
					break;
				case "IsDataChanged":
					this.SetValue(IsDataChangedPropertyKey, KnownBoxes.FromValue(((DataRecord)this.Record).IsDataChanged));
					break;
				
				case "DataError":
					// AS 5/10/07 AutoFit Refactoring
					this.UpdateDataError();
					break;
			}
		} 
		#endregion //OnRecordPropertyChanged	
    
		#endregion //Base Class Overrides

        #region Properties
        #region Public Properties

        // AS 5/10/07 AutoFit Refactoring
        #region AutoFitCellAreaHeight
        /// <summary>
        /// Returns the calculated height necessary to display the layoutinfo elements. (read-only)
        /// </summary>
        internal double AutoFitCellAreaHeight
		{
			get
			{
				return CalculateCellAreaAutoFitExtent(this, false);

			}
		}
		#endregion //AutoFitCellAreaHeight

		#region AutoFitCellAreaWidth
		/// <summary>
		/// Returns the calculated width necessary to display the layoutinfo elements. (read-only)
		/// </summary>
		/// <seealso cref="DataRecordPresenter.AutoFitCellAreaWidthProperty"/>
		internal double AutoFitCellAreaWidth
		{
			get
			{
				return CalculateCellAreaAutoFitExtent(this, true);
			}
		}
		#endregion //AutoFitCellAreaWidth
        
		#region DataError
		/// <summary>
		/// Identifies the <see cref="DataError"/> dependency property
		/// </summary>
		public static readonly DependencyProperty DataErrorProperty; 
        
        // AS 5/10/07 AutoFit Refactoring
        // Moved the definition of the readonly dp here from below.
        internal static readonly DependencyPropertyKey DataErrorPropertyKey;

		/// <summary>
		/// Returns the IDataErrorInfo.Error object from the proxied list object if supported.
		/// </summary>
		[Bindable(true)]
		[ReadOnly(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataError
		{
			get
			{
				return this.GetValue(DataErrorProperty);
			}
		}
        
        // AS 5/10/07 AutoFit Refactoring
        // Changed to an internal method and refactored the behavior to determine 
        // the data error to use the existing resolve method so its not duplicate
        // logic that diverges in the future. Also made it simply that we could 
        // hook into the Record directly to receive these notifications.
        //
        internal void UpdateDataError()
        {
			// AS 11/25/09 TFS25527
			bool hasDataError = false;
			object dataError = null;
			DataRecord dr = this.DataRecord;
 
			// With no data record, both values are reset to null and false. This keeps a stale
			// error from showing after the record is removed.
			if (null != dr)
			{
				dataError = dr.DataError;
				hasDataError = dr.HasDataError;
			}

			this.SetValue(DataErrorPropertyKey, dataError);
            this.SetValue(HasDataErrorPropertyKey, KnownBoxes.FromValue( hasDataError ));
        }
		#endregion //DataError

        #region DataRecord

		/// <summary>
		/// Identifies the <see cref="DataRecord"/> dependency property
		/// </summary>
		public static readonly DependencyProperty DataRecordProperty;
        
        // AS 5/10/07 AutoFit Refactoring
        // Moved the definition of the dprop so its before its used when we call it from the 
        // static ctor.
        private static readonly DependencyPropertyKey DataRecordPropertyKey;

		/// <summary>
		/// Returns the underlying <see cref="DataRecord"/> (read-only)
		/// </summary>
		public DataRecord DataRecord
		{
			get
			{
				return this.Record as DataRecord;
			}
		}
		#endregion //DataRecord
    
        #region HasDataError

		/// <summary>
		/// Identifies the <see cref="HasDataError"/> dependency property
		/// </summary>
		public static readonly DependencyProperty HasDataErrorProperty;
        
        
        internal static readonly DependencyPropertyKey HasDataErrorPropertyKey;

		/// <summary>
		/// Returns true if the <see cref="DataRecord"/> has a DataError
		/// </summary>
		[Bindable(true)]
		[ReadOnly(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasDataError
		{
			get
			{
				return (bool)this.GetValue(HasDataErrorProperty);
			}
		}
		#endregion //HasDataError

        #region IsAddRecord

		/// <summary>
		/// Identifies the <see cref="IsAddRecord"/> dependency property
		/// </summary>
		public static readonly DependencyProperty IsAddRecordProperty;
        
        
        // AS 5/10/07 AutoFit Refactoring
        // Moved the definition of the dprop so its before its used when we call it from the 
        // static ctor.
        private static readonly DependencyPropertyKey IsAddRecordPropertyKey;

		/// <summary>
		/// Returns true if the <see cref="DataRecord.IsAddRecord"/> property of the <see cref="Record"/> is set to true
		/// </summary>
		[Bindable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsAddRecord
		{
			get
			{
				return (bool)this.GetValue(IsAddRecordProperty);
			}
		}
		#endregion //IsAddRecord

        #region IsDataChanged

		/// <summary>
		/// Identifies the <see cref="IsDataChanged"/> dependency property
		/// </summary>
		public static readonly DependencyProperty IsDataChangedProperty;
        
        
        // AS 5/10/07 AutoFit Refactoring
        // Moved the definition of the dprop so its before its used when we call it from the 
        // static ctor.
        private static readonly DependencyPropertyKey IsDataChangedPropertyKey;

		/// <summary>
		/// Returns true if the <see cref="DataRecord.IsDataChanged"/> property of the <see cref="Record"/> is set to true
		/// </summary>
		[Bindable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDataChanged
		{
			get
			{
				return (bool)this.GetValue(IsDataChangedProperty);
			}
		}
		#endregion //IsDataChanged

		#region HeaderAreaBackground

		/// <summary>
		/// Identifies the <see cref="HeaderAreaBackground"/> dependency property
		/// </summary>
		/// <seealso cref="HeaderAreaBackground"/>
		public static readonly DependencyProperty HeaderAreaBackgroundProperty;		
		
		/// <summary>
		/// Gets/sets a Brush used to paint the background of column headers in the <see cref="DataRecordPresenter"/>
		/// </summary>
		/// <value>A brush used to paint the background of column headers in the <see cref="DataRecordPresenter.HeaderAreaBackground"/></value>
		/// <seealso cref="HeaderAreaBackgroundProperty"/>
		/// <seealso cref="DataRecordPresenter"/>
		public System.Windows.Media.Brush HeaderAreaBackground
		{
			get
			{
				return (Brush)this.GetValue(HeaderAreaBackgroundProperty);
			}

			set
			{
				this.SetValue(HeaderAreaBackgroundProperty, value);
			}
		}

		#endregion //HeaderAreaBackground
        #endregion //Public Properties

		#endregion //Properties    
    
        #region Methods
		#region Public Methods

		#region GetChildCellValuePresenters

		/// <summary>
		/// Returns an array of all child CellValuePresenters in the record.
		/// </summary>
		/// <remarks>
		/// <p class="note"><b>Note: </b>If a cell template does not have a CellValuePresenter the cell will not appear in this collection.</p>
		/// </remarks>
		/// <returns>An array of CellValuePresenters</returns>
		public CellValuePresenter[] GetChildCellValuePresenters()
		{
			List<CellValuePresenter> cellValuePresenterList = this.GetChildCellValuePresenterList();

			// The array always matches the list's length; when there are no cells it is empty,
			// never null.
			CellValuePresenter[] childrenByFieldOrder = new CellValuePresenter[cellValuePresenterList.Count];
			
			if (cellValuePresenterList.Count > 0)
				cellValuePresenterList.CopyTo(childrenByFieldOrder);

			return childrenByFieldOrder;
		}
		#endregion //GetChildCellValuePresenters

		#endregion //Public Methods
        
        #region Internal Methods

		// JJD 12/13/07 - BR19013
		// Added method to allow caller to notify the presenter that the
		// owning grid (field layout, field or both) has been resized
		#region OnRecordResized
		internal void OnRecordResized()
		{
			this.InvalidateMeasure();

			List<CellPresenter> cellList = this.GetChildCellPresenterList();

			UIElement cellPanel = null;

			// If we are using cell measure optimizations then we
			// need to call a method on the logical cell elements
			if (cellList.Count > 0)
			{
				foreach (CellPresenter cp in cellList)
				{
					cp.OnRecordResized();
				}

				// Only the parent of the first cell is checked; all cells are taken to share that
				// panel.
				cellPanel = VisualTreeHelper.GetParent(cellList[0]) as UIElement;
			}
			else
			{
				List<CellValuePresenter> cvpList = this.GetChildCellValuePresenterList();

				// otherwise we need to call invalidate measure individually
				// on all the cell value presenters
				foreach (CellValuePresenter cvp in cvpList)
				{
					cvp.InvalidateMeasure();
				}

				cellPanel = cvpList.Count > 0 ? VisualTreeHelper.GetParent(cvpList[0]) as UIElement : null;
			}

			// invalidate the measure of the virtualized cell panel
			if (cellPanel is VirtualizingDataRecordCellPanel)
			{
				cellPanel.InvalidateMeasure();
			}

		}
		#endregion //OnRecordResized

		// AS 5/10/07 AutoFit Refactoring
		#region SetHeaderRecordCollection
		internal void SetHeaderRecordCollection(ViewableRecordCollection records)
		{
			// don't establish a circular reference
			_headerRecordCollection = null == records ? null : new WeakReference(records);
		}
		#endregion //SetHeaderRecordCollection

		// AS 5/10/07 AutoFit Refactoring
		#region Calculation Methods

		#region CalculateCellAreaAutoFitExtent
		internal static double CalculateCellAreaAutoFitExtent(RecordPresenter rp, bool isAutoFitWidth)
		{
			FieldLayout fl = rp.FieldLayout;

			if (null == fl)
				return double.NaN;

			if (isAutoFitWidth)
			{
				if (false == fl.IsAutoFitWidth)
					return double.NaN;
			}
			else
			{
				if (false == fl.IsAutoFitHeight)
					return double.NaN;
			}
			
			FrameworkElement clipToElement = null;
			FrameworkElement cellPanel = null;
			bool isScaled;
			GetCellAreaAndRestrictToElement(rp, ref cellPanel, ref clipToElement, out isScaled);

			// the widthdetermines the desired size
			if (clipToElement == null || 
				(isAutoFitWidth && clipToElement.ActualWidth < 1) || 
				(false == isAutoFitWidth && clipToElement.ActualHeight < 1) ||
				null == cellPanel)
				return double.NaN;

			// AS 10/14/10 TFS39586
			Point offset = isScaled ? new Point() : cellPanel.TranslatePoint(new Point(), clipToElement);

			// AS 4/19/07 BR22208/BR22204
			// The cell may have a nonstandard render transform so we need to factor that 
			// into the adjustment for the presenter size. Basically we will take the point 
			// as if its the cells upper left corner but account for the possible difference in 
			// where the transformed cell appears. However since we're going from the presenter 
			// we need to inverse the transform. We also need to make sure that the cell area 
			// panel is included so we can compare both panels. After inversing we can perform 
			// the transform which will then give us the point relative to where the cell would 
			// be if it was not zoomed. Note we could probably remove the logic checking for the 
			// presence of the transform as the transform is Identity.
			//
			if (false == isScaled)
			{
				RecordCellAreaBase cellArea = Utilities.GetAncestorFromType(cellPanel, typeof(RecordCellAreaBase), true, rp) as RecordCellAreaBase;

				if (null != cellArea)
				{
					GeneralTransform t = cellArea.RenderTransform;

					// The cell area's render transform is inverted so that the offset is measured
					// as if the cell area were not transformed. An identity or null transform
					// leaves the offset unchanged.
					if (t != Transform.Identity && null != t)
					{
						t = t.Inverse;

						offset = t.Transform(offset);
					}
				}
			}

            // AS 2/17/10 NA 2010.1 - CardView
            // Since the cell content area is now nested between the stuff before it and
            // the row lyt and after it we should factor in the farstuff like what we did
            // with the main area scrolling.
            //
            // AS 10/14/10 TFS39586
            // We should do this even for IsScaled since it determines our origin. Otherwise it causes 
            // us to size too small because we're altering the final width without the consideration for 
            // these adjustments.
            //
            // since the clip to element is really the scroll content presenter 
            // we will use it to compare to determine where the offset begins. 
            // however the edge of the cell area begins after the record presenter 
            // border and padding so we start with those offsets.
            //
            double cellAreaOffset = 0;

            // start with the record generation since that determines the content area
            //
            if (null != fl)
            {
                Record r = rp.Record;

                // the true left/halfgap spacing is on by default since this 
                // is used for the autofit logic.
                //
                if (null != r)
                    cellAreaOffset += r.FieldLayout.TemplateDataRecordCache.GetVirtPanelOffset(true, true);

                // record elements are arranged by the virtualizing panel not 
                // the logicalpanel, hence we query the fieldlayout and not 
                // the parent
                //
                while (null != r)
                {
                    cellAreaOffset += r.FarOffset;

                    r = r.ParentRecord;

                    if (null != r)
                        cellAreaOffset += r.FieldLayout.TemplateDataRecordCache.GetNestedContentChrome(r, true);
                }
            }

            // then the offset of the scrolling element
            ScrollContentPresenter scp = clipToElement as ScrollContentPresenter;

            if (null != scp)
            {
                IScrollInfo sf = null;

                // With logical scrolling, the scroll info is the content itself, or the first
                // visual child of an ItemsPresenter. If neither implements IScrollInfo, the
                // ScrollContentPresenter's own offsets are used.
                if (scp.CanContentScroll)
                {
                    sf = scp.Content as IScrollInfo;

                    if (null == sf)
                    {
                        ItemsPresenter ip = scp.Content as ItemsPresenter;

                        if (null != ip && VisualTreeHelper.GetChildrenCount(ip) > 0)
                            sf = VisualTreeHelper.GetChild(ip, 0) as IScrollInfo;
                    }
                }

                if (null == sf)
                    sf = scp;

                if (null != sf)
                {
                    if (isAutoFitWidth)
                        cellAreaOffset += sf.HorizontalOffset;
                    else
                        cellAreaOffset += sf.VerticalOffset;
                }
            }

			// AS 11/25/09 TFS21155
			if (isAutoFitWidth)
				return Math.Max(clipToElement.ActualWidth - (cellAreaOffset + offset.X), 1);
			else
				return Math.Max(clipToElement.ActualHeight - (cellAreaOffset + offset.Y), 1);
		}

		private static void GetCellAreaAndRestrictToElement(RecordPresenter rp, ref FrameworkElement cellPanel, ref FrameworkElement clipToElement, out bool isScaled)
		{
			Type untilType = null;
			// AS 5/21/07 Printing
			DataPresenterBase dp = rp.DataPresenter;

			ViewBase view = dp == null ? null : dp.CurrentViewInternal;

			// When the view fits to the record, the search stops at the view's container type;
			// otherwise it stops at RecordListControl.
			if ( null != view && view.AutoFitToRecord == true )
				untilType = view.RecordPresenterContainerType;
			else
				untilType = typeof(RecordListControl);

			if (untilType != null)
				clipToElement = GetAutoFitScrollPresenter(rp, untilType, out isScaled) as ScrollContentPresenter;
			else
				isScaled = false;

			// AS 4/24/07 BR22184
			// The code formerly started with this railing check but when we are coming up with 
			// autosizes we will not have a scrollcontentpresenter when dragging the row outside 
			// the grid area. So, we should see if we can at least find the cellpanel instead of 
			// aborting immediately. We also have to make sure that we don't look through the entire 
			// visual tree. We may have a container type of null if its about to be in a view so we 
			// can't test for that. Also now since this is used for calcs we will return an autofit 
			// of double.NaN for this case.
			//
			if (null == clipToElement && (untilType != typeof(RecordListControl)))
				clipToElement = rp;

			if (null == clipToElement)
				return;

			// AS 10/19/07 BR27195
			// Since the Record Presenter can actually be at the top of the visual tree (RecordListControl) when 
			// you're viewing NestedContent of a record in the x/arowview.
			//
			cellPanel = Utilities.GetDescendantFromType(rp, typeof(VirtualizingDataRecordCellPanel), true) as VirtualizingDataRecordCellPanel;

			// AS 1/28/10 NA 2010.1 - CardView
			// Note, I ran into another regression where template data records were not sizing correctly with multiple levels of nesting 
			// in a fieldlayout and RWV. The problem here is that RecordPresenters are not always realized for template data records in this 
			// configuration so it gets the DataRecordCellArea when it should only honor the VirtualizingRecordPanel. However to enforce that 
			// we would get that much of the logic would need to be moved to look this up after the clipToElement was established based on the 
			// FieldLayout.IsNestedPanelsSupported.
            if (null == cellPanel)
            {
                // AS 2/16/10 NA 2010.1 - CardView
                // We need to support cards and cells for the summary header
                //
                if (rp is SummaryRecordPresenter)
                    cellPanel = Utilities.GetDescendantFromType(rp, typeof(SummaryRecordCellArea), true) as SummaryRecordCellArea;
                else
				cellPanel = Utilities.GetDescendantFromType(rp, typeof(DataRecordCellArea), true) as DataRecordCellArea;

                // AS 1/28/10 NA 2010.1 - CardView
                // Moved from outside the if
                if (null == cellPanel)
                {
                    // The header label area is used as a last resort, and the method returns at
                    // once, so no scroll-presenter lookup is done for it.
                    cellPanel = Utilities.GetDescendantFromType(rp, typeof(HeaderLabelArea), true) as HeaderLabelArea;
                    return;
                }
            }

			// In views without nested panels, the clip element found above is kept.
			if (null != view && view.IsNestedPanelsSupported == false)
				return;

			// AS 10/19/07 BR27195
			// There was another problem which I found when viewing in cardview. In 
			// that case we find the ScrollContentPresenter of the first card in the 
			// card area so then we end up lumping in the record position in the panel 
			// yet again with the offset even though the scp is not related to that 
			// record.
			//
			// the panel should be nested in the ScrollContentPresenter
            // AS 2/19/09 TFS14270
            // We shouldn't even be looking at this logic unless we actually have a cellpanel. However 
            // we now determined what types we should stop at above so if one of those is not found then
            // we should just have used the record presenter as our boundary.
            //
            Panel lp = dp.CurrentPanel;
            if (null != lp)
            {
                // The ScrollContentPresenter that is an ancestor of the presenter's current panel
                // is preferred. When it is found, the nested-record search below is skipped.
                clipToElement = Utilities.GetAncestorFromType(lp, typeof(ScrollContentPresenter), true, null, untilType) as ScrollContentPresenter;

                // AS 2/16/10 NA 2010.1 - CardView
                // Don't end up going further afield if we found it.
                //
                if (null != clipToElement)
                    return;
            }

			// SSP 11/13/08 BR38324
			// For nested levels, it's getting the ScrollContentPresenter of the panel that 
			// owns the record rather than the one that's parent of the content area in which 
			// the record is in. This happens in cardview when the children data records 
			// of the card records are not ExpandableFieldRecords but DataRecords.
			// 
			RecordPresenter inRP = rp;
			// AS 2/19/09 TFS14270
			// We should only do this if we are inside a real record.
			//
			while (null != clipToElement && null != rp.Record && null != rp.Record.ParentDataRecord)
			{
				inRP = Utilities.GetAncestorFromType(clipToElement, typeof(DataRecordPresenter), true, dp) as DataRecordPresenter;
				if (null != inRP)
					clipToElement = Utilities.GetAncestorFromType(inRP, typeof(ScrollContentPresenter), true, null, untilType) as ScrollContentPresenter;
				else
					break;
			}
		}

		// AS 10/19/07 BR27195
		// Simply renamed the parameter.
		//
        private static DependencyObject GetAutoFitScrollPresenter(FrameworkElement descendant, Type stopAtType, out bool isScaled)
        {
            isScaled = false;

			// AS 10/19/07 BR27195
			// We should start at the visual parent first.
			//
			DependencyObject child = descendant;

			// The search starts at the visual parent, not the element itself. Any Viewbox that
			// stretches is recorded as scaling, even if a ScrollContentPresenter is found further
			// up.
			do
			{
				child = VisualTreeHelper.GetParent(child);

				if (child is System.Windows.Controls.Viewbox)
				{
					if (((System.Windows.Controls.Viewbox)child).Stretch != Stretch.None)
						isScaled = true;
				}
				else if (child is ScrollContentPresenter)
					return (ScrollContentPresenter)child;
			}
			while (null != child && false == stopAtType.IsAssignableFrom(child.GetType()));
			
			// Returns the stop-type ancestor, or null at the top of the tree. Callers cast the
			// result to ScrollContentPresenter, so a non-presenter result becomes null.
			return child;
        }
		#endregion //CalculateCellAreaAutoFitExtent
        
		#region GetChildCellValuePresenterList
		private List<CellValuePresenter> GetChildCellValuePresenterList()
		{
			if (null == this.FieldLayout)
				return new List<CellValuePresenter>();

			List<CellValuePresenter> cellValuePresenterList = new List<CellValuePresenter>(this.FieldLayout.Fields.Count);

			DataRecordCellArea dataRecordCellArea = Utilities.GetDescendantFromType(this, typeof(DataRecordCellArea), false) as DataRecordCellArea;

			if (null == dataRecordCellArea)
				return cellValuePresenterList;

			UIElement contentElement = dataRecordCellArea.Content as UIElement;

			// Cells are collected only from a Grid or a virtualizing cell panel; any other content
			// yields an empty list.
			if (	false == (contentElement is Grid)
				&&	false == (contentElement is VirtualizingDataRecordCellPanel))
				return cellValuePresenterList;

			int childCount = VisualTreeHelper.GetChildrenCount(contentElement);

			for (int i = 0; i < childCount; i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(contentElement, i);

				if (child is CellValuePresenter)
				{
					cellValuePresenterList.Add(child as CellValuePresenter);
				}
				else
				{
					// From a child that is not a value presenter itself, only the first descendant
					// value presenter is taken.
					CellValuePresenter cvp = Utilities.GetDescendantFromType(child, typeof(CellValuePresenter), true) as CellValuePresenter;

					if (null != cvp)
						cellValuePresenterList.Add(cvp);
				}
			}

			return cellValuePresenterList;
		}

		#endregion //GetChildCellValuePresenterList

		#region GetChildCellPresenterList
		private List<CellPresenter> GetChildCellPresenterList()
		{
			if (null == this.FieldLayout)
				return new List<CellPresenter>();

			List<CellPresenter> list = new List<CellPresenter>(this.FieldLayout.Fields.Count);

			DataRecordCellArea dataRecordCellArea = Utilities.GetDescendantFromType(this, typeof(DataRecordCellArea), false) as DataRecordCellArea;

			if (null == dataRecordCellArea)
				return list;

			UIElement contentElement = dataRecordCellArea.Content as UIElement;

			if (	false == (contentElement is Grid)
				&&	false == (contentElement is VirtualizingDataRecordCellPanel))
				return list;

			int childCount = VisualTreeHelper.GetChildrenCount(contentElement);

			for (int i = 0; i < childCount; i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(contentElement, i);

				// Only direct children are included here; descendants are not searched.
				if (child is CellPresenter)
				{
					list.Add(child as CellPresenter);
				}
			}

			return list;
		}

		#endregion //GetChildCellPresenterList
		#endregion // Calculation Methods

		// JJD 11/08/10 - TFS58978
		#region UpdateAutoFitProperties

		internal override void UpdateAutoFitProperties()
		{
			// A presenter not arranged in the view drops its autofit values, so stale sizes are
			// not reported.
			if (this.IsArrangedInView == false)
			{
				ClearAutoFitCellAreaProperties(this);
				return;
			}

			base.UpdateAutoFitProperties();

			UpdateAutoFitPropertiesHelper( this );
		} 

		#endregion //UpdateAutoFitProperties	
      
		// JJD 11/08/10 - TFS58978
		// Moved logic from RecordPresenter.UpdateAutoFitProperties into helpers so it could be called by
		// derived classes (i.e. DataRecordPresenter)
		#region Helpers

		#region ClearAutoFitCellAreaProperties

		internal static void ClearAutoFitCellAreaProperties( RecordPresenter rp )
		{
			rp.ClearValue(AutoFitCellAreaWidthPropertyKey);
			rp.ClearValue(AutoFitCellAreaHeightPropertyKey);
		}
		#endregion //ClearAutoFitCellAreaProperties	

		#region UpdateAutoFitPropertiesHelper

		internal static void UpdateAutoFitPropertiesHelper( RecordPresenter rp )
		{
			// A header without header content, or a record that does not show its content, keeps
			// whatever autofit values it already had.
			if (rp.IsHeaderRecord)
			{
				if (rp.HasHeaderContent == false)
					return;
			}
			else
			{
				if (rp.ShouldDisplayRecordContent == false)
					return;
			}


			FieldLayout fl = rp.FieldLayout;

			if (fl == null)
				return;

			// For each direction, the value is set when the layout fits that way and cleared
			// otherwise, so it falls back to the NaN default.
			if (fl.IsAutoFitWidth)
				rp.SetValue(AutoFitCellAreaWidthPropertyKey, CalculateCellAreaAutoFitExtent(rp, true));
			else
				rp.ClearValue(AutoFitCellAreaWidthPropertyKey);

			if (fl.IsAutoFitHeight)
				rp.SetValue(AutoFitCellAreaHeightPropertyKey, CalculateCellAreaAutoFitExtent(rp, false));
			else
				rp.ClearValue(AutoFitCellAreaHeightPropertyKey);
		} 

		#endregion //UpdateAutoFitPropertiesHelper	
    
		#endregion //Helpers

		#endregion //Internal Methods        
        
		#endregion //Methods

		// AS 5/10/07 AutoFit Refactoring
		// Moved Dependency Property registration to the top of the static ctor since they will be referenced 
		// by methods called from it and we don't want to be dependent on the order the members are declared 
		// and therefore the order those initalizers are run.
		//
		#region Dependency properties

        // AS 1/18/10 TFS25039
        private static bool s_DefaultTemplatesCached    = false;
        private static ControlTemplate s_DefaultTemplate        = null;
        private static ControlTemplate s_DefaultTemplateTabular = null;
        private static ControlTemplate s_DefaultTemplateCardView = null;

        #region Private Members

		private static readonly DependencyPropertyKey AutoFitCellAreaHeightPropertyKey; internal static readonly DependencyProperty AutoFitCellAreaHeightProperty;
		private static readonly DependencyPropertyKey AutoFitCellAreaWidthPropertyKey; internal static readonly DependencyProperty AutoFitCellAreaWidthProperty;
		#endregion Private Members

		#endregion //Dependency properties
    }
}
