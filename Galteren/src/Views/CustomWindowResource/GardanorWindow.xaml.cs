/*
 * A reusable window header control. Its Title and CustomContent dependency properties let a host
 * window fill the header through bindings. The minimize, maximize, restore and close buttons act
 * on whatever Window contains the control. Maximize and restore swap which of their two buttons is
 * visible, so only one shows at a time. The Show properties let a host hide buttons it does not
 * want.
 */
namespace Galteren.Views.CustomWindowResource;
public partial class GardanorWindow
{
    /// <summary>
    /// Registered under the name "Title" with a null default, so the header shows nothing until a
    /// host sets it.
    /// </summary>
    public static readonly System.Windows.DependencyProperty TitleProperty = System.Windows.DependencyProperty
                                                                      .Register("Title",
                                                                                typeof(string),
                                                                                typeof(GardanorWindow),
                                                                                new System.Windows.PropertyMetadata(null));

    /// <summary>
    /// Typed as object so a host can place any element or value in the header.
    /// </summary>
    public static readonly System.Windows.DependencyProperty CustomContentProperty = System.Windows.DependencyProperty
                                                                               .Register("CustomContent",
                                                                                         typeof(object),
                                                                                         typeof(GardanorWindow),
                                                                                         new System.Windows.PropertyMetadata(null));

    public GardanorWindow()
    {
        InitializeComponent();
        // Bindings inside this header resolve against its own Title and CustomContent, while the
        // control itself keeps the host window's view model.
        ((System.Windows.FrameworkElement)Content).DataContext = this;
    }
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public object CustomContent
    {
        get => GetValue(CustomContentProperty);
        set => SetValue(CustomContentProperty, value);
    }

    /// <summary>
    /// The getter is true only for Visible, so a Hidden button reads as false. The setter collapses
    /// on false, which also frees the button's layout space.
    /// </summary>
    public bool ShowRestoreButton
    {
        get => RestoreButton.Visibility == System.Windows.Visibility.Visible;
        set => RestoreButton.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
    }

    public bool ShowMaximizeButton
    {
        get => MaximizeButton.Visibility == System.Windows.Visibility.Visible;
        set => MaximizeButton.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
    }

    public bool ShowMinimizeButton
    {
        get => MinimizeButton.Visibility == System.Windows.Visibility.Visible;
        set => MinimizeButton.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
    }

    private void CloseButton_Click(object sender,
                                   System.Windows.RoutedEventArgs e)
    {
        // GetWindow returns null when the control is not inside a window; the close is then
        // skipped.
        var window = System.Windows.Window.GetWindow(this);
        window?.Close();
    }

    private void MinimizeButton_Click(object sender,
                                      System.Windows.RoutedEventArgs e)
    {
        var window = System.Windows.Window.GetWindow(this);
        if (window != null)
        {
            System.Windows.SystemCommands.MinimizeWindow(window);
        }
    }

    private void MaximizeButton_Click(object sender,
                                      System.Windows.RoutedEventArgs e)
    {
        var window = System.Windows.Window.GetWindow(this);
        if (window != null)
        {
            System.Windows.SystemCommands.MaximizeWindow(window);
            // The swap happens only in this handler and in RestoreButton_Click, not on other
            // window state changes.
            RestoreButton.Visibility = System.Windows.Visibility.Visible;
            MaximizeButton.Visibility = System.Windows.Visibility.Collapsed;
        }
    }

    private void RestoreButton_Click(object sender,
                                     System.Windows.RoutedEventArgs e)
    {
        var window = System.Windows.Window.GetWindow(this);
        if (window != null)
        {
            System.Windows.SystemCommands.RestoreWindow(window);
            RestoreButton.Visibility = System.Windows.Visibility.Collapsed;
            MaximizeButton.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
