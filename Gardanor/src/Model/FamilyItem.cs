/*
 * Holds one family entry for display: its storage key, preview image and name, plus a selection
 * flag that notifies data bindings and any SelectionChanged listener whenever it is set.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace Gardanor.Model
{
    public class FamilyItem : INotifyPropertyChanged
    {
        public string Key { get; set; }
        public BitmapImage PreviewImage { get; set; }
        public string FamilyName { get; set; }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // There is no equality check, so both notifications fire on every assignment, even
                // when the value is unchanged; listeners must tolerate repeats.
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
