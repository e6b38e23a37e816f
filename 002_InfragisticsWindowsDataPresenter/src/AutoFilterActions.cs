/*
 * Two ICommand actions each keep the FieldFilterInfo given at construction and act on it when
 * executed: one clears that field's record filter, the other asks the field's owning layout to
 * show the custom filter selection control for that filter and record manager. Both always report
 * that they can execute.
 */
using System;
using System.Windows.Input;

namespace Infragistics.Windows.DataPresenter
{
    internal class ClearFilterAction : ICommand
    {
		private ResolvedRecordFilterCollection.FieldFilterInfo _info;

		internal ClearFilterAction(ResolvedRecordFilterCollection.FieldFilterInfo info)
		{
			this._info = info;
		}

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            this._info.RecordFilter.Clear(true);
        }

        #endregion
    }

	internal class CustomFilterAction : ICommand
    {
        private ResolvedRecordFilterCollection.FieldFilterInfo _info;

        internal CustomFilterAction(ResolvedRecordFilterCollection.FieldFilterInfo info)
        {
            this._info = info;
        }

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            FieldLayout fieldLayout = this._info.Field.Owner;

            // A field with no owning layout has nowhere to show the control, so the command then
            // does nothing.
            if (fieldLayout != null)
                fieldLayout.ShowCustomFilterSelectionControl(this._info.RecordFilter, this._info.RecordManager);
        }

        #endregion
    }
}
