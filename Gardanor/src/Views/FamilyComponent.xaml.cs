using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for FamilyComponent.xaml
    /// </summary>
    public partial class FamilyComponent : UserControl
    {
        // Define the DependencyProperty for PreviewImage
        public static readonly DependencyProperty PreviewImageProperty =
            DependencyProperty.Register(nameof(PreviewImage), typeof(BitmapImage), typeof(FamilyComponent));

        // Define the DependencyProperty for FamilyName
        public static readonly DependencyProperty FamilyNameProperty =
            DependencyProperty.Register(nameof(FamilyName), typeof(string), typeof(FamilyComponent));

        // CLR Property for PreviewImage
        public BitmapImage PreviewImage
        {
            // Backed by a dependency property, so XAML bindings can set it. The wrapper only
            // forwards to GetValue and SetValue.
            get => (BitmapImage)GetValue(PreviewImageProperty);
            set => SetValue(PreviewImageProperty, value);
        }

        // CLR Property for FamilyName
        public string FamilyName
        {
            // Null until set, since no default metadata is registered.
            get => (string)GetValue(FamilyNameProperty);
            set => SetValue(FamilyNameProperty, value);
        }

        public FamilyComponent()
        {
            InitializeComponent();
        }
    }
}
