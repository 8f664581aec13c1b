/*
 * Splash window with no behavior beyond loading its XAML.
 */
using System.Windows;

namespace DraneRa.Views;

public partial class SplashWindow : Window
{
    public SplashWindow()
    {
        InitializeComponent();
    }
}
