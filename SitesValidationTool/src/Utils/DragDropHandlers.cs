/*
 * Decides how nodes of a context tree react to drag and drop: what can be dropped where, and what
 * a drop changes. CustomDropHandler serves the tree, which holds existing ContextElementViewModel
 * nodes and also accepts ContextCandidateViewModel candidates, either one or a collection.
 * ContextMessDropHandler deletes a dropped node once the user confirms. HandlersConfig builds one
 * instance of each handler in its static constructor and keeps them in static properties. Which
 * nodes may go where comes from isAssignableAsChild (Context, then Site, then Page, then
 * Validator) and from whether the two models have exactly the same runtime type.
 */
using GongSolutions.Wpf.DragDrop;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Extensions;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.ViewModel.ContextModule;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SitesValidationTool.UI.Utils
{
    /// <summary>
    /// Its DragOver checks accept or refuse a drop, and Drop repeats the same kind of checks when
    /// it changes the collections. Every check takes the drop target from getTarget, except the two
    /// checks on existing nodes, which need a real TargetItem.
    /// </summary>
    public class CustomDropHandler : IDropTarget
    {
        /*IDropTarget*/

        public void DragOver(IDropInfo dropInfo)
        {
            try
            {
                // The order of the checks matters. Becoming a child, whether of a new candidate or
                // of an existing node, shows Copy. A same-type reorder or a same-type candidate
                // shows Move. isSameNodeAdding also accepts candidates that fit as children, but
                // the first branch catches those first.
                if (isNewContextElementAdding(dropInfo) || isLocalChildMove(dropInfo))
                {
                    dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                    dropInfo.Effects = DragDropEffects.Copy;
                }
                else if (isChildrenPositionSwap(dropInfo) || isSameNodeAdding(dropInfo))
                {
                    dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                    dropInfo.Effects = DragDropEffects.Move;
                }
            }
            catch (Exception e)
            {
                // Any failure in a check is logged here so the drag itself carries on.
                LogsManager.E<CustomDropHandler>("drag error", e);
            }

        }

        /// <summary>
        /// Accepts candidate data dropped on a node it can either join as a child or stand beside
        /// as a sibling of the same type.
        /// </summary>
        private bool isSameNodeAdding(IDropInfo dropInfo)
        {
            try
            {
                var item = dropInfo.Data as ContextCandidateViewModel;
                var collection = dropInfo.Data as IEnumerable<ContextCandidateViewModel>;
                var target = getTarget(dropInfo);

                if (target != null && singleNodeAdded(item, target))
                    return true;

                if (target != null && collectionOfNodesAdded(collection, target))
                    return true;
                return false;
            }
            catch (Exception e)
            {
                LogsManager.E<CustomDropHandler>("isSameNodeAdding error", e);
                return false;
            }
        }

        /// <summary>
        /// Judges the whole collection by its first element only, so an empty or null collection
        /// gives false.
        /// </summary>
        private bool collectionOfNodesAdded(IEnumerable<ContextCandidateViewModel> addedCollection, ContextElementViewModel target)
        {
            try
            {
                if (addedCollection != null)
                {
                    var one = addedCollection.FirstOrDefault();
                    if (one != null)
                    {
                        // Example: Pages dropped on a Site fit as children; Pages dropped on a
                        // Page are the same type; Pages dropped on a Context give false.
                        return isAssignableAsChild(one.Model, target.Model) || sameTypes(addedCollection.FirstOrDefault().Model, target.Model);
                    }
                }
            }
            catch (Exception e)
            {
                LogsManager.E<CustomDropHandler>("collectionOfNodesAdded error", e);
            }
            return false;
        }

        private bool singleNodeAdded(ContextCandidateViewModel added, ContextElementViewModel target)
        {
            try
            {
                return added != null && (isAssignableAsChild(added.Model, target.Model) || sameTypes(added.Model, target.Model));
            }
            catch (Exception e)
            {
                LogsManager.E<CustomDropHandler>("singleNodeAdded error", e);
                return false;
            }
        }

        /// <summary>
        /// Accepts an existing node dropped on a different node whose model has the same type.
        /// Because it reads TargetItem directly, a drop on empty space in a list never counts here.
        /// </summary>
        private bool isChildrenPositionSwap(IDropInfo dropInfo)
        {
            try
            {
                var dragNode = dropInfo.Data as ContextElementViewModel;
                var target = dropInfo.TargetItem as ContextElementViewModel;

                if (dragNode != null && target != null)
                {
                    var sameTypes = this.sameTypes(dragNode.Model, target.Model);
                    // Dropping a node on itself is turned away.
                    var notEqualNodes = dragNode.Model != target.Model;

                    return sameTypes && notEqualNodes;
                }
                return false;
            }
            catch (Exception e)
            {
                LogsManager.E<CustomDropHandler>("isChildrenPositionSwap error", e);
                return false;
            }
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass does not match its base class.
        /// </summary>
        private bool sameTypes(ModelBase added, ModelBase target)
        {
            return added.GetType() == target.GetType();
        }

        private bool isLocalChildMove(IDropInfo dropInfo)
        {
            var dragNode = dropInfo.Data as ContextElementViewModel;
            var target = dropInfo.TargetItem as ContextElementViewModel;
            return dragNode != null && target != null && isAssignableAsChild(dragNode.Model, target.Model);
        }

        /// <summary>
        /// Allows only three parent-child pairs. A Page on a Site is true, a Site on a Page is
        /// false, and a Validator on a Site is false because no level may be skipped.
        /// </summary>
        private bool isAssignableAsChild(ModelBase child, ModelBase target)
        {
            var assignable = target is Context && child is Site;
            assignable |= target is Site && child is Page;
            assignable |= target is Page && child is Validator;
            return assignable;
        }

        /// <summary>
        /// Accepts one candidate, or a non-empty candidate collection, whose first model can become
        /// a child of the target.
        /// </summary>
        private bool isNewContextElementAdding(IDropInfo dropInfo)
        {
            try
            {
                var item = dropInfo.Data as ContextCandidateViewModel;
                var collection = dropInfo.Data as IEnumerable<ContextCandidateViewModel>;
                var target = getTarget(dropInfo);

                return ((item != null && isAssignableAsChild(item.Model, target.Model)) ||
                       (collection != null && collection.Any() && isAssignableAsChild(collection.FirstOrDefault().Model, target.Model))) && target != null;
            }
            catch (Exception e)
            {
                LogsManager.E<CustomDropHandler>("isNewContextElementAdding error", e);
                return false;
            }
        }

        /// <summary>
        /// Both steps run in turn. elementDrop acts only on an existing ContextElementViewModel and
        /// newItemDrop only on candidates, so for any given data at most one of them changes
        /// anything.
        /// </summary>
        public void Drop(IDropInfo dropInfo)
        {
            try
            {
                var target = getTarget(dropInfo);
                if (target != null)
                {
                    elementDrop(dropInfo, target);
                    newItemDrop(dropInfo, target);
                }
            }
            catch (Exception e)
            {
                LogsManager.E<CustomDropHandler>("drop error", e);
            }
        }

        /// <summary>
        /// Moves an existing node. If it stays in the same list it is reinserted at the new
        /// position. If it fits as a child of the target it becomes one. If it has the target's
        /// type and lands in another list it goes into that list. It is then taken out of its
        /// source list.
        /// </summary>
        private void elementDrop(IDropInfo dropInfo, ContextElementViewModel target)
        {
            var collection = dropInfo.TargetCollection as System.Collections.ObjectModel.ObservableCollection<ContextElementViewModel>;
            var dragCollection = dropInfo.DragInfo.SourceCollection as System.Collections.ObjectModel.ObservableCollection<ContextElementViewModel>;
            var dragIndex = dropInfo.DragInfo.SourceIndex;
            var dragItem = dropInfo.Data as ContextElementViewModel;

            if (dragItem != null && target != dragItem)
            {
                var insertIndex = dropInfo.InsertIndex;

                if (dragCollection == collection)
                {
                    // The insert comes before the removal, so the source index is moved past it.
                    // Moving C in [A,B,C] from 2 to 0 gives [C,A,B,C]; the old C is now at 3 and
                    // removing it leaves [C,A,B]. Moving A from 0 to 2 gives [A,B,A,C]; index 0 is
                    // unchanged and removing it leaves [B,A,C].
                    if (dragIndex > insertIndex)
                        dragIndex++;
                    if (collection != null)
                        collection.Insert(dropInfo.InsertIndex, dragItem);
                }
                else if (isAssignableAsChild(dragItem.Model, target.Model))
                {
                    // The node is added at the end of the target's children, not at the drop
                    // position.
                    target.Children.Add(dragItem);
                }
                else if (collection != null && sameTypes(dragItem.Model, target.Model))
                {
                    // Dropped on a same-type node in another list, so it joins that list at the
                    // drop position.
                    collection.Insert(insertIndex, dragItem);
                }
                // The removal runs after whichever insert took place, using the adjusted index in
                // the same-list case.
                if (dragCollection != null)
                    dragCollection.RemoveAt(dragIndex);
            }
        }

        /// <summary>
        /// Turns candidates into new tree nodes. Each one gets a fresh Children collection, filled
        /// from the candidate's DefaultChildren tree.
        /// </summary>
        private void newItemDrop(IDropInfo dropInfo, ContextElementViewModel target)
        {
            var collection = dropInfo.TargetCollection as System.Collections.ObjectModel.ObservableCollection<ContextElementViewModel>;
            var item = dropInfo.Data as ContextCandidateViewModel;
            var collectionItems = dropInfo.Data as IEnumerable<ContextCandidateViewModel>;

            if (item != null)
            {
                var element = new ContextElementViewModel()
                    {
                        Model = item.Model,
                        Children = new System.Collections.ObjectModel.ObservableCollection<ContextElementViewModel>()
                    };
                AppendChildren(element, item);


                // A candidate of the same type becomes a sibling at the drop position; any other
                // type is added at the end of the target's children.
                if (sameTypes(item.Model, target.Model))
                    collection.Insert(dropInfo.InsertIndex, element);
                else
                    target.Children.Add(element);
            }

            if (collectionItems != null)
            {
                var list = collectionItems.ToList();
                var listNew = list.Select(x => new ContextElementViewModel
                {
                    Model = x.Model,
                    Children = new System.Collections.ObjectModel.ObservableCollection<ContextElementViewModel>()
                }).ToList();

                // The first element's type decides for the whole batch. The items are inserted one
                // after another: with InsertIndex 2, three items go to 2, 3 and 4 and keep their
                // order.
                if (sameTypes(listNew.FirstOrDefault().Model, target.Model))
                {
                    for (int i = 0; i < listNew.Count; i++)
                    {
                        AppendChildren(listNew[i], list[i]);
                        collection.Insert(dropInfo.InsertIndex + i, listNew[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < listNew.Count; i++)
                    {
                        AppendChildren(listNew[i], list[i]);
                    }
                    target.Children.AddRange(listNew);
                }
            }
        }
        /// <summary>
        /// Copies the DefaultChildren tree into element nodes by recursion. Index i pairs each new
        /// node with the candidate's i-th default child.
        /// </summary>
        private void AppendChildren(ContextElementViewModel contextElement, ContextCandidateViewModel candidate)
        {
            var children = candidate.DefaultChildren.Select(x => new ContextElementViewModel()
            {
                Model = x.Model
            }).ToList();

            for (int i = 0; i < children.Count; i++)
            {
                AppendChildren(children[i], candidate.DefaultChildren[i]);
            }

            contextElement.Children.AddRange(children);
        }
        /// <summary>
        /// Uses the item under the cursor. Failing that, it uses the first element of the target
        /// list, so a drop on a list's empty area still gets a node. A list that is empty, or of
        /// another kind, gives null.
        /// </summary>
        private ContextElementViewModel getTarget(IDropInfo dropInfo)
        {
            var target = dropInfo.TargetItem as ContextElementViewModel;
            if (target == null)
                target = (dropInfo.TargetCollection as System.Collections.ObjectModel.ObservableCollection<ContextElementViewModel> ??
                       new System.Collections.ObjectModel.ObservableCollection<ContextElementViewModel>()).FirstOrDefault();
            return target;
        }
    }
    /// <summary>
    /// Deletes a node dropped on it, after asking the user. The node's subtree goes with it.
    /// </summary>
    public class ContextMessDropHandler : IDropTarget
    {
        #region IDropTarget Members

        public void DragOver(IDropInfo dropInfo)
        {
            var item = dropInfo.Data as ContextElementViewModel;
            // Nodes whose model is a Context cannot be dropped here.
            if (item != null && !(item.Model is Context))
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Move;
            }

        }

        public void Drop(IDropInfo dropInfo)
        {
            var item = dropInfo.Data as ContextElementViewModel;
            if (item != null)
            {
                var collection = dropInfo.DragInfo.SourceCollection;
                // The dialog service is resolved from the IoC container on every drop, and Result
                // is read only after Show returns.
                var confirmService = IocCore.Instance.Resolve<IConfirmDialog>();
                confirmService.Show("Are you sure that you want to delete this item with all children?");
                if (confirmService.Result)
                {
                    var observableCollection = collection as System.Collections.ObjectModel.ObservableCollection<ContextElementViewModel>;
                    // The item is removed from the collection it was dragged from.
                    observableCollection.Remove(item);
                }
            }

        }
        #endregion
    }

    /// <summary>
    /// Holds one shared handler for each role. The static constructor creates them once; the
    /// setters let other code replace them.
    /// </summary>
    public class HandlersConfig
    {
        public static IDragSource ContextTreeViewDragHandler { get; set; }
        public static IDropTarget ContextTreeViewDropHandler { get; set; }

        public static IDragSource ContextMessDragHandler { get; set; }
        public static IDropTarget ContextMessDropHandler { get; set; }

        static HandlersConfig()
        {
            ContextTreeViewDragHandler = new CustomDragHandler();
            ContextTreeViewDropHandler = new CustomDropHandler();
            ContextMessDragHandler = new ContextMessDragHandler();
            ContextMessDropHandler = new ContextMessDropHandler();
        }
    }
}
