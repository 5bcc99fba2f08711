/*
 * A Thumb that resizes a pair of grid rows given by a RowDefinitionsContainer in its DataContext.
 * On each drag step it works out new top and bottom heights from the vertical change, clamped at
 * 0. It writes only the bottom row's height, and only while the top would stay above 40 and the
 * bottom above 20. Hovering dims it to opacity 0.6. Any other DataContext makes drags do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SitesValidationTool.UI.Controls {
    /// <summary>
    /// Defines a simple resizeable row.
    /// </summary>
    public class MoveThumb : Thumb
    {
        private GridLength _previousHeight;

        // In XAML, the MoveThumb uses the DataContext to get a RowDefinitionsContainer Object
        // This allows the thumb to resize externally defined rows

        public MoveThumb()
        {
            this.DragDelta += new DragDeltaEventHandler(this.MoveThumb_DragDelta);

            this.Opacity = 1.0;
            this.MouseEnter += (sender, args) =>
            {
                this.Opacity = 0.6;
            };
            this.MouseLeave += (sender, args) =>
            {
                this.Opacity = 1.0;
            };

        }
        /// <summary>
        /// Reads the attached Grid.Row of each child, so children with no row set count as row 0.
        /// </summary>
        public static IEnumerable<UIElement> ChildrenInRow(Grid grid, int row)
        {
            return grid.Children.Cast<UIElement>()
                .Where(c => (int)c.GetValue(Grid.RowProperty) == row);
        }
        void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            RowDefinitionsContainer rows = this.DataContext as RowDefinitionsContainer;
            if (rows != null)
            {
                // Top 100 and bottom 200, dragged down 30, give 130 and 170, and the bottom
                // becomes 170. A drag leaving the bottom at 15 is ignored.
                GridLength tempTop = new GridLength(Math.Max(0, rows.TopRowDefinition.ActualHeight + e.VerticalChange));
                GridLength tempBottom = new GridLength(Math.Max(0, rows.BottomRowDefinition.ActualHeight - e.VerticalChange));
                if (tempTop.Value > 40 && tempBottom.Value > 20)
                {
                    rows.BottomRowDefinition.Height = tempBottom;
                }
            }
        }
    }
    /// <summary>
    /// Both rows must be set before a drag, since DragDelta reads their ActualHeight.
    /// </summary>
    public class RowDefinitionsContainer
    {
        public RowDefinition TopRowDefinition { get; set; }
        public RowDefinition BottomRowDefinition { get; set; }
    }
}
