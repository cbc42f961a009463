/*
 * Provides a custom title bar for windows. Title and CustomContent are dependency properties. The
 * close, minimize, maximize and restore handlers act on the window that hosts the control.
 * Maximize and restore swap which of their two buttons is visible, and the Show properties let the
 * host show or hide each button directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardanor.Views.CustomWindowResource
{
    public partial class GardanorWindow : UserControl
    {
        public GardanorWindow()
        {
            InitializeComponent();
            // Binds the control's content to the control so the Title and CustomContent bindings
            // read these properties; the control itself keeps the host window's DataContext.
            ((FrameworkElement)this.Content).DataContext = this;
        }

        /// <summary>
        /// Registered as dependency properties so host XAML can bind them; both default to null.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(GardanorWindow), new PropertyMetadata(null));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty CustomContentProperty =
            DependencyProperty.Register("CustomContent", typeof(object), typeof(GardanorWindow), new PropertyMetadata(null));

        public object CustomContent
        {
            get { return GetValue(CustomContentProperty); }
            set { SetValue(CustomContentProperty, value); }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when the control is not inside a window, so each handler
            // checks before acting.
            Window window = Window.GetWindow(this);
            window?.Close();
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                SystemCommands.MinimizeWindow(window);
            }
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                SystemCommands.MaximizeWindow(window);
                // These two handlers keep the pair in step: after maximizing, restore is shown and
                // maximize is hidden.
                this.RestoreButton.Visibility = Visibility.Visible;
                this.MaximizeButton.Visibility = Visibility.Collapsed;
            }
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                SystemCommands.RestoreWindow(window);
                this.RestoreButton.Visibility = Visibility.Collapsed;
                this.MaximizeButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Plain CLR properties over the named buttons' visibility, so they can be set in XAML but
        /// not bound; false collapses the button, which frees its layout space.
        /// </summary>
        public bool ShowRestoreButton
        {
            get { return RestoreButton.Visibility == Visibility.Visible; }
            set { RestoreButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool ShowMaximizeButton
        {
            get { return MaximizeButton.Visibility == Visibility.Visible; }
            set { MaximizeButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool ShowMinimizeButton
        {
            get { return MinimizeButton.Visibility == Visibility.Visible; }
            set { MinimizeButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}
