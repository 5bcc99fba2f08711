using System;
using System.ComponentModel;
using System.Linq;
using BRIBERIO.Abstract;
using BRIBERIO.Model;
using BRIBERIO.MVVM;
using BRIBERIO.MVVM.ViewModelValidation;
using BRIBERIO.Services;

namespace BRIBERIO.ViewModel.Abstractions
{
	/// <summary>
	/// View model whose fields report errors through IDataErrorInfo; rules are added for one
	/// Validate run and dropped after it.
	/// </summary>
	public abstract class AbstractValidableViewModel : BindableBase, IDataErrorInfo
	{
		private readonly ViewModelValidationInspector _inspector = new ViewModelValidationInspector();

		public string this[string columnName]
		{
			get { return _inspector.GetError(columnName); }
		}

		public string Error
		{
			get { return _inspector.FirstError(); }
		}

		public void NotifyPropertyChanged(string name)
		{
			OnPropertyChanged(name);
		}

		/// <summary>
		/// The name must be free: another stored item with the same name (ignoring case) fails.
		/// </summary>
		protected virtual void AddValidationRules<T>(AbstractItemService<T> service, T model) where T : ModelBase, new()
		{
			_inspector.AddRule(Rule.Create(() =>
				service.GetItems().Any(x => x.Id != model.Id && string.Equals(x.Name, model.Name, StringComparison.OrdinalIgnoreCase))
					? getSameNameMessage(model)
					: null, this, "Name"));
		}

		public bool Validate<T>(AbstractItemService<T> service, T model) where T : ModelBase, new()
		{
			AddValidationRules(service, model);
			return _inspector.Validate();
		}

		private static string getSameNameMessage(ModelBase model)
		{
			return model is Context ? Resource.Validation_Message_The_context_with_same_name_is_already_exist
				: model is Site ? Resource.Validation_Message_The_site_with_same_name_is_already_exist
				: model is Page ? Resource.Validation_Message_The_page_with_same_name_is_already_exist
				: model is Validator ? Resource.Validation_Message_The_validator_with_same_name_is_already_exist
				: Resource.Validation_Message_The_item_with_same_name_is_already_exist;
		}
	}
}
