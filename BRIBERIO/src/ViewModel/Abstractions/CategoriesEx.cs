/*
 * Extension methods build and maintain the category list of any IContainsCategories owner.
 * SetCategories fills Categories from CategoryService, sorted by name, and wires each item's
 * callback: stored categories call RemoveCategory, and the trailing new-category entry calls
 * CreateNewCategory. Both of those write through CategoryService, and RemoveCategory then rebuilds
 * the list itself. CategoriesChanged hooks the collection and its items so that one callback fires
 * on any addition or item edit.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Common.Configuration;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Model.Factories;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace BRIBERIO.ViewModel.Abstractions
{
	public static class CategoriesEx
	{
		#region Methods

		public static void SetCategories(this IContainsCategories obj)
		{
            var cats = CategoryService.Instance.GetItems();
            // With no stored categories, a single placeholder entry shows the no-categories
            // message instead of leaving the list empty.
            if (cats.Any())
			{
                obj.Categories = new ObservableCollection<CategoryViewModel>(cats.OrderBy(x => x.Name)
                            .Select(x => new ConcreteCategoryViewModel(model => RemoveCategory(obj, model))
                                                {
                                                    ColorCode = x.ColorCode,
                                                    Name = x.Name,
                                                    Id = x.Id
                                                }));
			}
			else
			{
                obj.Categories = new ObservableCollection<CategoryViewModel>()
                    {
                        new EmptyCategoryViewModel() { Name = Resource.Message_No_categories_found }
                    };
			}

            // The new-category entry is appended in both branches, so it always sits last, after
            // the sorted names or after the placeholder.
            obj.Categories.Add(new NewCategoryViewModel(model => CreateNewCategory(obj, model)));
		}

		public static void CreateNewCategory(this IContainsCategories obj, CategoryViewModel newCategoryViewModel)
		{
			// A null view model or an empty name does nothing.
			if (newCategoryViewModel != null && !string.IsNullOrEmpty(newCategoryViewModel.Name))
			{
                // The entry being named is excluded from the check, and names compare
                // case-insensitively, so "Food" is rejected when "food" already exists.
                if (obj.Categories.Any(x => x != newCategoryViewModel && x.Name.Equals(newCategoryViewModel.Name, StringComparison.OrdinalIgnoreCase)))
				{
					var userNotificationAdapter = IocCore.Instance.Resolve<IUserNotificationAdapter>();
                    userNotificationAdapter.Show(Resource.Message_Category_with_the_same_name_is_already_exists);
				}
				else
				{
					// Selection is captured by Id before saving and reapplied afterwards, so if
					// saving leads to the list being rebuilt with fresh view models, earlier
					// choices survive.
					var selected = getSelected(obj);
					var category = getNewCategory(newCategoryViewModel.Name);
                    CategoryService.Instance.Save(category);
					restoreSelected(obj, selected);
					// The new category is looked up by the Id it was saved with; if the current
					// list holds no item with that Id, nothing is selected.
					var insertedCategory = obj.Categories.FirstOrDefault(x => x.Id == category.Id);
					if (insertedCategory != null)
					{
						insertedCategory.IsSelected = true;
					}
				}
			}
		}

		private static Category getNewCategory(string name)
		{
			var userData = IocCore.Instance.Resolve<IUserData>();
			var category =
					ModelFactory.Create<Category>(
					name,
					userData.UserId);

            // Each new category gets a color picked at random from the configured hex codes.
            category.ColorCode = ColorHexCodesStackConfig.GetRandom();
			return category;
		}

		private static HashSet<string> getSelected(IContainsCategories obj)
		{
			return new HashSet<string>(obj.Categories
				.Where(x => x.IsSelected)
				.Select(x => x.Id));
		}

		private static void restoreSelected(IContainsCategories obj, HashSet<string> selected)
		{
			foreach (var item in obj.Categories)
			{
				item.IsSelected = selected.Contains(item.Id);
			}
		}

		public static void RemoveCategory(this IContainsCategories obj, CategoryViewModel categoryViewModel)
		{
			// Only entries with an Id are deleted; the list is then rebuilt, which restores the
			// placeholder if no categories remain.
			if (categoryViewModel != null && !string.IsNullOrEmpty(categoryViewModel.Id))
			{
				var category = ModelMapper.MapModelViewToModel<CategoryViewModel, Category>(categoryViewModel);
                CategoryService.Instance.Delete(category);
				obj.SetCategories();
			}
		}

		public static void CategoriesChanged(this IContainsCategories obj, Action onChanged)
		{
			if (obj.Categories != null)
			{
				// Items already in the collection are hooked here, and the handler below hooks
				// only items added later, so each item is bound once per collection.
				foreachBindNewItems(obj, obj.Categories, onChanged);
                obj.Categories.CollectionChanged += delegate(object s, System.Collections.Specialized.NotifyCollectionChangedEventArgs a)
					{
                        if (a.NewItems != null && a.NewItems.Count > 0)
						{
							foreachBindNewItems(obj, a.NewItems, onChanged);
						}

						// With a null onChanged, added items are still bound but nothing is
						// notified.
						if (onChanged != null)
						{
							onChanged();
						}
					};
			}
		}

        private static void foreachBindNewItems(IContainsCategories obj, IEnumerable items, Action onChanged)
		{
            foreach (object item in items)
            {
                // Items that do not derive from BindableBase are skipped and raise no item-level
                // notifications.
                var bindable = item as BindableBase;
                if (bindable != null)
                {
                    bindable.PropertyChanged += delegate(object s, PropertyChangedEventArgs a)
                    {
                        if (onChanged != null)
                        {
                            onChanged();
                        }
                    };
                }
            }
		}

		#endregion
	}
}
