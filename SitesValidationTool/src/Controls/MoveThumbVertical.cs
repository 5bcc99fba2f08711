/*
 * A Thumb that resizes a pair of grid columns given by a ColumnDefinitionsContainer in its
 * DataContext. On each drag step it works out new left and right widths from the horizontal
 * change, clamped at 0. It writes only the right column's width, and only while the left would
 * stay above 40 and the right above 20. Hovering dims it to opacity 0.6. Any other DataContext
 * makes drags do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SitesValidationTool.UI.Controls{
    /// <summary>
    /// Defines a simple resizeable column.
    /// </summary>
    public class MoveThumbVertical : Thumb {
        private GridLength _previousWidth;

        // In XAML, the MoveThumbVertical uses the DataContext to get a ColumnDefinitionsContainer Object
        // This allows the thumb to resize externally defined columns

        public MoveThumbVertical() {
            this.DragDelta += new DragDeltaEventHandler(this.MoveThumb_DragDelta);

            this.Opacity = 1.0;
            this.MouseEnter += (sender, args) => {
                this.Opacity = 0.6;
            };
            this.MouseLeave += (sender, args) => {
                this.Opacity = 1.0;
            };

        }
        /// <summary>
        /// Filters the grid's children by the attached Grid.Row value; a child with no row set
        /// counts as row 0.
        /// </summary>
        public static IEnumerable<UIElement> ChildrenInRow(Grid grid, int row) {
            return grid.Children.Cast<UIElement>()
                .Where(c => (int)c.GetValue(Grid.RowProperty) == row);
        }
        void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e) {
            ColumnDefinitionsContainer columns = this.DataContext as ColumnDefinitionsContainer;
            if (columns != null) {
                // Left 300 and right 200, dragged left by 50, give 250 and 250, and the right
                // becomes 250. A drag leaving the left at 35 is ignored.
                GridLength tempLeft = new GridLength(Math.Max(0, columns.LeftColumnDefinition.ActualWidth + e.HorizontalChange));
                GridLength tempRight = new GridLength(Math.Max(0, columns.RightColumnDefinition.ActualWidth - e.HorizontalChange));
                if (tempLeft.Value > 40 && tempRight.Value > 20) {
                    columns.RightColumnDefinition.Width = tempRight;
                }
            }
        }
    }
    /// <summary>
    /// Both columns must be set before a drag, since DragDelta reads their ActualWidth.
    /// </summary>
    public class ColumnDefinitionsContainer {
        public ColumnDefinition LeftColumnDefinition { get; set; }
        public ColumnDefinition RightColumnDefinition { get; set; }
    }
}
