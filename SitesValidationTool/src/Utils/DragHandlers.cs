using GongSolutions.Wpf.DragDrop;
using BRIBERIO.Model;
using BRIBERIO.ViewModel.ContextModule;
using System.Windows;

namespace SitesValidationTool.UI.Utils
{
    /// <summary>
    /// Drag source for the context tree: drags the item under the pointer, a node or a candidate.
    /// CustomDropHandler decides between copy and move.
    /// </summary>
    public class CustomDragHandler : IDragSource
    {
        public void StartDrag(IDragInfo dragInfo)
        {
            dragInfo.Data = dragInfo.SourceItem;
            dragInfo.Effects = dragInfo.Data != null ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
        }
    }

    /// <summary>
    /// Drag source for the elements mess: only nodes below the context root can be dragged, and
    /// only moved.
    /// </summary>
    public class ContextMessDragHandler : IDragSource
    {
        public void StartDrag(IDragInfo dragInfo)
        {
            var item = dragInfo.SourceItem as ContextElementViewModel;
            dragInfo.Data = item != null && !(item.Model is Context) ? item : null;
            dragInfo.Effects = dragInfo.Data != null ? DragDropEffects.Move : DragDropEffects.None;
        }
    }
}
