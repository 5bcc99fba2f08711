// Stands in for gong-wpf-dragdrop (compile-only): drag/drop handler interfaces, the highlight adorner and the DragDrop attached properties.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("urn:gong-wpf-dragdrop", "GongSolutions.Wpf.DragDrop")]

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// What is being dragged and where it came from.
    /// </summary>
    public interface IDragInfo
    {
        object Data { get; set; }
        DragDropEffects Effects { get; set; }
        object SourceItem { get; }
        IEnumerable SourceCollection { get; }
        int SourceIndex { get; }
    }

    /// <summary>
    /// The drag over a target: the dragged data, the item and list under the pointer, and the
    /// effect and adorner the target chooses.
    /// </summary>
    public interface IDropInfo
    {
        object Data { get; }
        IDragInfo DragInfo { get; }
        object TargetItem { get; }
        IEnumerable TargetCollection { get; }
        int InsertIndex { get; }
        Type DropTargetAdorner { get; set; }
        DragDropEffects Effects { get; set; }
    }

    public interface IDragSource
    {
        /// <summary>
        /// Sets dragInfo.Data and dragInfo.Effects; a drag with no effect does not start.
        /// </summary>
        void StartDrag(IDragInfo dragInfo);
    }

    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);
        void Drop(IDropInfo dropInfo);
    }

    public static class DropTargetAdorners
    {
        public static Type Highlight
        {
            get { return typeof(DropTargetHighlightAdorner); }
        }
    }

    /// <summary>
    /// Draws a frame round the target element.
    /// </summary>
    public class DropTargetHighlightAdorner : Adorner
    {
        public DropTargetHighlightAdorner(UIElement adornedElement) : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(null, new Pen(Brushes.Gray, 2), new Rect(AdornedElement.RenderSize));
        }
    }

    /// <summary>
    /// Attached properties that mark an element as drag source or drop target and name its handlers.
    /// </summary>
    public static class DragDrop
    {
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false));
        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false));
        public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached("DragHandler", typeof(IDragSource), typeof(DragDrop));
        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static bool GetIsDragSource(UIElement target) { return (bool)target.GetValue(IsDragSourceProperty); }
        public static void SetIsDragSource(UIElement target, bool value) { target.SetValue(IsDragSourceProperty, value); }
        public static bool GetIsDropTarget(UIElement target) { return (bool)target.GetValue(IsDropTargetProperty); }
        public static void SetIsDropTarget(UIElement target, bool value) { target.SetValue(IsDropTargetProperty, value); }
        public static IDragSource GetDragHandler(UIElement target) { return (IDragSource)target.GetValue(DragHandlerProperty); }
        public static void SetDragHandler(UIElement target, IDragSource value) { target.SetValue(DragHandlerProperty, value); }
        public static IDropTarget GetDropHandler(UIElement target) { return (IDropTarget)target.GetValue(DropHandlerProperty); }
        public static void SetDropHandler(UIElement target, IDropTarget value) { target.SetValue(DropHandlerProperty, value); }
    }
}
