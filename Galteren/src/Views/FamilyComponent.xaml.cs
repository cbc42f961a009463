/*
 * Reusable control showing a family's preview image and name, both exposed as dependency
 * properties for binding from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Galteren.Views;

public partial class FamilyComponent : UserControl
{
    /// <summary>
    /// Registered as dependency properties so bindings and styles can set them; the CLR wrappers
    /// below only call GetValue and SetValue, so bindings bypass any logic added to them.
    /// </summary>
    public static readonly DependencyProperty PreviewImageProperty =
        DependencyProperty.Register("PreviewImage", typeof(BitmapImage), typeof(FamilyComponent));

    public static readonly DependencyProperty FamilyNameProperty =
        DependencyProperty.Register("FamilyName", typeof(string), typeof(FamilyComponent));

    public BitmapImage PreviewImage
    {
        get => (BitmapImage)GetValue(PreviewImageProperty);
        set => SetValue(PreviewImageProperty, value);
    }

    public string FamilyName
    {
        get => (string)GetValue(FamilyNameProperty);
        set => SetValue(FamilyNameProperty, value);
    }

    public FamilyComponent()
    {
        InitializeComponent();
    }
}
