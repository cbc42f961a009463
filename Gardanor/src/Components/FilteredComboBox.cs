using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardanor.Components
{
    /// <summary>
    /// An editable ComboBox whose drop-down narrows to the items that contain the typed text,
    /// without regard to case. Choosing an item shows the whole list again.
    /// </summary>
    public class FilteredComboBox : ComboBox
    {
        public FilteredComboBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            StaysOpenOnEdit = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Key == Key.Enter || e.Key == Key.Escape || e.Key == Key.Up || e.Key == Key.Down)
                return;

            string text = Text ?? string.Empty;
            Items.Filter = item =>
                item?.ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            IsDropDownOpen = true;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem != null)
                Items.Filter = null;
        }
    }
}
