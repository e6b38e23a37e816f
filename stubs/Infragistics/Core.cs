// Stand-in for the control vendor's shared WPF core library (utilities, helpers, command/selection/scroll host
// contracts, control base class) that the data presenter builds on. Only what 002/003 call; no rendering.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace Infragistics
{
	public static class CoreUtilities
	{
		public static object ConvertDataValue(object value, Type type, CultureInfo culture, string format)
		{
			if (value == null || value is DBNull || type == null || type.IsInstanceOfType(value)) return value is DBNull ? null : value;
			Type t = Nullable.GetUnderlyingType(type) ?? type;
			try
			{
				if (t.IsEnum) return value is string s ? Enum.Parse(t, s) : Enum.ToObject(t, value);
				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(value, t, culture ?? CultureInfo.CurrentCulture);
				TypeConverter tc = TypeDescriptor.GetConverter(t);
				return tc.CanConvertFrom(value.GetType()) ? tc.ConvertFrom(null, culture, value) : null;
			}
			catch (Exception) { return null; }
		}

		public static object GetWeakReferenceTargetSafe(WeakReference wr)
		{
			try { return wr == null ? null : wr.Target; }
			catch (InvalidOperationException) { return null; }
		}
	}
}

namespace Infragistics.Shared { }
namespace Infragistics.Collections { }
namespace Infragistics.AutomationPeers { }
namespace Infragistics.Windows.Internal { }
namespace Infragistics.Windows.Licensing { }
namespace Infragistics.Windows.Editors { }
namespace Infragistics.Windows.Editors.Events { }
namespace Infragistics.Windows.UtilityClasses { }
namespace Infragistics.Windows.Support { }
namespace Infragistics.Windows.Automation.Peers { }
namespace Infragistics.Windows.Automation.Peers.Primitives { }
namespace Infragistics.Windows.Automation.Peers.Editors { }
namespace Infragistics.Windows.DataPresenter.Internal { }
namespace Infragistics.Windows.DataPresenter.Commanding { }
namespace Infragistics.Windows.DataPresenter.ExcelLikeFiltering { }
namespace Infragistics.Windows.Selection { public interface ISelectionHost { } }
namespace Infragistics.Windows.Resizing { public interface IResizeHost { } }
namespace Infragistics.Windows.Scrolling { public interface IDeferredScrollHost { } }
namespace Infragistics.Windows.Reporting
{
	public interface IEmbeddedVisualPaginatorFactory { }
	public class ReportViewBase { }
}

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	public class DataPresenterBaseAutomationPeer : FrameworkElementAutomationPeer
	{
		public DataPresenterBaseAutomationPeer(FrameworkElement owner) : base(owner) { }
	}
}

namespace Infragistics.Windows.Themes
{
	public static class DataPresenterGeneric { public class Locator { } }
	public static class DataPresenterResourceSet<T> { public static Style DataRecordPresenter { get { return null; } } }
}

namespace Infragistics.Windows
{
	public static class KnownBoxes
	{
		public static readonly object TrueBox = true, FalseBox = false;
		public static object FromValue(bool value) { return value ? TrueBox : FalseBox; }
	}

	public static class Utilities
	{
		// Walks up the visual (or, for content elements, logical) tree to the first element of the given type.
		public static DependencyObject GetAncestorFromType(DependencyObject descendant, Type type, bool allowSubclass, DependencyObject stopAt = null, Type stopAtType = null)
		{
			for (DependencyObject d = Parent(descendant); d != null && d != stopAt; d = Parent(d))
			{
				if (allowSubclass ? type.IsInstanceOfType(d) : d.GetType() == type) return d;
				if (stopAtType != null && stopAtType.IsInstanceOfType(d)) break;
			}
			return null;
		}

		static DependencyObject Parent(DependencyObject d)
		{
			return d is Visual || d is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
		}

		public static DependencyObject GetDescendantFromType(DependencyObject ancestor, Type type, bool allowSubclass)
		{
			int n = ancestor is Visual ? VisualTreeHelper.GetChildrenCount(ancestor) : 0;
			for (int i = 0; i < n; i++)
			{
				DependencyObject c = VisualTreeHelper.GetChild(ancestor, i);
				if (allowSubclass ? type.IsInstanceOfType(c) : c.GetType() == type) return c;
				c = GetDescendantFromType(c, type, allowSubclass);
				if (c != null) return c;
			}
			return null;
		}

		public static T GetTemplateChild<T>(Control control) where T : DependencyObject
		{
			return GetDescendantFromType(control, typeof(T), true) as T;
		}

		public static object GetPropertyValueFromStyle(Style style, DependencyProperty dp, bool checkBasedOn, bool resolveResources)
		{
			for (; style != null; style = checkBasedOn ? style.BasedOn : null)
				foreach (SetterBase sb in style.Setters)
					if (sb is Setter s && s.Property == dp) return s.Value;
			return null;
		}

		public static bool IsNumericType(Type type)
		{
			switch (Type.GetTypeCode(Nullable.GetUnderlyingType(type) ?? type))
			{
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: case TypeCode.UInt32:
				case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: return true;
				default: return false;
			}
		}

		public static MessageBoxResult ShowMessageBox(DependencyObject owner, string message, string title, MessageBoxButton buttons, MessageBoxImage image)
		{
			Window w = owner == null ? null : Window.GetWindow(owner);
			return w != null ? MessageBox.Show(w, message, title, buttons, image) : MessageBox.Show(message, title, buttons, image);
		}
	}
}

namespace Infragistics.Windows.Helpers
{
	public class NullableConverter<T> : System.ComponentModel.NullableConverter where T : struct
	{
		public NullableConverter() : base(typeof(T?)) { }
	}

	public static class DataBindingUtilities
	{
		static readonly ArrayList _sampleData = new ArrayList();
		public static object GetObjectForComparison(object item) { return item is System.Data.DataRowView v ? v.Row : item; }
		public static IEnumerable GetSampleData() { return _sampleData; }
		public static bool GetDataSourceNullValue(PropertyDescriptor pd, out object value) { value = null; return false; }
	}

	public class EnumerableObjectWrapper
	{
		public EnumerableObjectWrapper(IEnumerable items) { Items = items; }
		public IEnumerable Items { get; private set; }
	}

	// The properties that describe the items of one type in a data source.
	public class PropertyDescriptorProvider
	{
		public PropertyDescriptorProvider(PropertyDescriptorCollection properties) { Properties = properties; }
		public PropertyDescriptorCollection Properties { get; private set; }
	}

	public class XmlNodePropertyDescriptorProvider : PropertyDescriptorProvider
	{
		public XmlNodePropertyDescriptorProvider(PropertyDescriptorCollection properties) : base(properties) { }
		public void MergePropertiesFromNode(XmlNode node) { }
	}

	public abstract class ValuePropertyDescriptor : PropertyDescriptor
	{
		protected ValuePropertyDescriptor(string name) : base(name, null) { }
		public bool IsReadOnlyList(IList list) { return list == null || list.IsReadOnly; }
	}

	public static class FocusWithinManager
	{
		public static readonly DependencyProperty IsFocusWithinProperty = DependencyProperty.RegisterAttached("IsFocusWithin", typeof(bool), typeof(FocusWithinManager), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
	}
}

namespace Infragistics.Windows.Commands
{
	public interface ICommandHost { }
	public class CommandsBase { }

	public class IGRoutedCommand : RoutedCommand
	{
		public IGRoutedCommand(string name, Type ownerType, long minimumState, long requiredState) : base(name, ownerType) { }
	}

	public class CommandWrapper
	{
		public CommandWrapper(RoutedCommand command, long minimumState, long requiredState, InputGestureCollection gestures) { }
	}

	public class Commands<T> : CommandsBase
	{
		protected static void Initialize(CommandWrapper[] wrappers) { }
		public virtual bool ProcessKeyboardInput(KeyEventArgs e, ICommandHost commandHost) { return false; }
	}
}

namespace Infragistics.Windows.Controls
{
	public enum ItemContainerGenerationMode { Recycle }

	public class IGControlBase : Control
	{
		protected internal virtual Infragistics.Windows.Commands.CommandsBase Commands { get { return null; } }
	}
}

namespace Infragistics.Windows.Controls.Events
{
	public class ExecutingCommandEventArgs : RoutedEventArgs { public bool Cancel { get; set; } }
	public class ExecutedCommandEventArgs : RoutedEventArgs { }
}
