// Stands in for MahApps.Metro (compile-only): the MetroWindow and Flyout controls the WPF program derives from.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A plain window; the program uses only what Window has.
    /// </summary>
    public class MetroWindow : Window
    {
    }

    /// <summary>
    /// A side panel with a header and content.
    /// </summary>
    public class Flyout : HeaderedContentControl
    {
        /// <summary>
        /// Whether the panel is shown.
        /// </summary>
        public bool IsOpen { get; set; }
    }
}
