using Infragistics.Windows.Commands;
using System.Windows.Input;
using System.Windows;
using Infragistics.Windows.Helpers;
using System.Windows.Automation;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Commands supported for a <see cref="Infragistics.Windows.DataPresenter.FieldChooser"/> object
    /// </summary>
    public class FieldChooserCommands : Commands<FieldChooser>
    {
        #region Private/Internal Constants and Variables

        private const ModifierKeys AllCtrlShiftModifiers = ModifierKeys.Control | ModifierKeys.Shift;

        #endregion //Private/Internal Constants and Variables	
    
        #region Commands
        /// <summary>
        /// Toggle the visibilty of the popup shown for the <see cref="Infragistics.Windows.DataPresenter.FieldChooser"/>.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Associated with the Space key by default.
        /// </para>
        /// </remarks>
        public static readonly RoutedCommand ToggleVisibility;

        /// <summary>
        /// Command that stops the current operation of the <see cref="Infragistics.Windows.DataPresenter.FieldChooser"/>.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// Associated with the Esc key by default.
        /// </para>
        /// </remarks>
        public static readonly RoutedCommand Stop;     
   
        #endregion Commands

        #region Instance

        private static FieldChooserCommands g_instance;

        /// <summary>
        /// Created on first access and reused by every later call.
        /// </summary>
        internal static FieldChooserCommands Instance
        {
            get
            {
                if (g_instance == null)
                    g_instance = new FieldChooserCommands();

                return g_instance;

            }
        }
        #endregion //Instance

        #region static ctor

        /// <summary>
        /// The two command fields are assigned before GetCommandWrappers runs because the wrappers
        /// read them. Reversing the order would register wrappers holding null commands.
        /// </summary>
        static FieldChooserCommands()
        {
            #region Command Definition

            ToggleVisibility = new IGRoutedCommand("ToggleVisibility", typeof(FieldChooserCommands), 0L, 1L);

            // Stop is the same instance as ApplicationCommands.Stop, so bindings and handlers for
            // that shared command also apply here.
            Stop = ApplicationCommands.Stop;

            #endregion // Command Definition

            // now initialize the dictionary with our CommandWrappers
            Initialize(GetCommandWrappers());
        }
                
        #endregion //static ctor

        #region CommandWrapper extraction

        private static CommandWrapper[] GetCommandWrappers()
        {
            CommandWrapper[] wrappers = new CommandWrapper[]
                {
                    new CommandWrapper(ToggleVisibility, 0L, 1L, new InputGestureCollection(new KeyGesture[]{new KeyGesture(Key.Space)})),
                    new CommandWrapper(Stop, 0L, 4L, new InputGestureCollection(new KeyGesture[]{new KeyGesture(Key.Escape)})),
                };

            return wrappers;
        }

        #endregion //CommandWrapper extraction

        #region Methods

        /// <summary>
        /// Stops any chance that this class would get optimized out.
        /// </summary>
        public static void LoadCommands()
        { 
        }

        /// <summary>
        /// Builds one gesture for each listed modifier subset contained in modifiers. For example,
        /// Control|Shift yields Ctrl+Shift, Shift, Control and the bare key, four gestures in all.
        /// </summary>
        private static System.Windows.Input.InputGestureCollection CreateGestureCombinations(Key key, ModifierKeys modifiers)
        {
            InputGestureCollection gestures = new InputGestureCollection();

            AddGesture(gestures, key, modifiers, ModifierKeys.Control | ModifierKeys.Shift);
            AddGesture(gestures, key, modifiers, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift);
            AddGesture(gestures, key, modifiers, ModifierKeys.Alt | ModifierKeys.Shift);
            AddGesture(gestures, key, modifiers, ModifierKeys.Alt | ModifierKeys.Control);
            AddGesture(gestures, key, modifiers, ModifierKeys.Shift);
            AddGesture(gestures, key, modifiers, ModifierKeys.Control);
            AddGesture(gestures, key, modifiers, ModifierKeys.Alt);
            AddGesture(gestures, key, modifiers, ModifierKeys.None);

            return gestures;
        }

        private static void AddGesture(InputGestureCollection gestures, Key key, ModifierKeys gestureModifiers, ModifierKeys modifierToCheck)
        {
            // A gesture is added only when every flag in modifierToCheck is also set in
            // gestureModifiers. ModifierKeys.None is zero, so the bare key is always added.
            if ( (gestureModifiers & modifierToCheck) == modifierToCheck)
            {
                gestures.Add(new KeyGesture(key, modifierToCheck));
            }
        }

        #region ProcessKeyboardInput
        /// <summary>
        /// Called to check the given <see cref="KeyEventArgs"/> against the gestures of each command and to execute the appropriate command.
        /// </summary>
        /// <param name="e">Event arguments associated with the keyboard action.</param>
        /// <param name="commandHost">The target host for the commands, typically a <see cref="Infragistics.Windows.DataPresenter.FieldChooser"/>.</param>
        /// <returns>True if the <paramref name="e"/> was handled.</returns>
        public override bool ProcessKeyboardInput(KeyEventArgs e, ICommandHost commandHost)
        {
            FieldChooser fc = commandHost as FieldChooser;

            if (fc != null)
            {
                IInputElement focusedElement = Keyboard.FocusedElement;

                // When keyboard focus is in a different focus scope from the FieldChooser, such as
                // a menu, the key is left unhandled. Space or Escape typed there then neither
                // toggles nor stops the chooser. A null or non-DependencyObject focus falls
                // through to the base check.
                if (focusedElement != null &&
                    focusedElement is DependencyObject &&
                    FocusManager.GetFocusScope((DependencyObject)focusedElement) != FocusManager.GetFocusScope(fc))
                {
                    return false;
                }
            }

            return base.ProcessKeyboardInput(e, commandHost);
        } 
        #endregion //ProcessKeyboardInput
        #endregion //Methods
    }
}
