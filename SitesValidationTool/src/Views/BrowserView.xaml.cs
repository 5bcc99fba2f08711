/*
 * Hosts a browser control given from outside in row 1 of MainGrid. It exposes its DataContext
 * through IViewAdapter.
 */
using BRIBERIO.Abstractions.UIAbstractions;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SitesValidationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for BrowserView.xaml
    /// </summary>
    public partial class BrowserView : UserControl, IViewAdapter, IBrowserView
    {
        private UIElement uiElement;

        public BrowserView()
        {
            InitializeComponent();
        }

        #region IBrowserView s

        /// <summary>
        /// The explicit interface member reads and writes the element's own DataContext.
        /// </summary>
        object IViewAdapter.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Takes the previous browser element off the grid and disposes it if it is IDisposable
        /// before adding the new one. If a browser instance is not a UIElement, the stored field
        /// becomes null.
        /// </summary>
        public void SetBrowserInstance(object browserInstance)
        {
            if (this.uiElement != null)
            {
                MainGrid.Children.Remove(this.uiElement);
                var dispose = uiElement as IDisposable;
                if (dispose != null)
                    dispose.Dispose();

                this.uiElement = null;
            }

            this.uiElement = browserInstance as UIElement;
            MainGrid.Children.Add(this.uiElement);
            // Places the new element in row 1 after it has been added.
            Grid.SetRow(uiElement, 1);
        }

        /// <summary>
        /// Only detaches the element from the grid. The field keeps its reference, so the next
        /// SetBrowserInstance call removes it again and disposes it.
        /// </summary>
        public void RemoveBrowserInstance()
        {
            if (this.uiElement != null)
            {
                MainGrid.Children.Remove(this.uiElement);
            }
        }

        #endregion
    }
}
