using System.Collections.Generic;
using System.Linq;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Common;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.ValidatorModule
{
    /// <summary>
    /// Validator editor: the chosen method must be one of MethodToValidatorMapper's, which decides
    /// the behaviour that runs the validator.
    /// </summary>
    public class ValidatorEditViewModel : AbstractEditViewModel<ValidatorListItemViewModel, ValidatorListViewModel>
    {
        private string _name;
        private string _method;
        private string _query;
        private string _expectedResult;
        private string _description;

        public ValidatorEditViewModel(IWindowAdapter window, ValidatorListItemViewModel listItemViewModel, ValidatorListViewModel listViewModel) : base(window, listItemViewModel, listViewModel)
        {
            // Methods is a list copied from the map at construction.
            Methods = MethodToValidatorMapper.Map.ToList();
            ModelMapper.MapModelToModelView<ValidatorEditViewModel, Validator>(this, listItemViewModel.Model);
            RestoreCategories(listItemViewModel.Model.CategoriesIds);
        }

        public List<MethodToValidatorMappingItem> Methods { get; private set; }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// Name of one of the Methods entries.
        /// </summary>
        public string Method
        {
            get { return _method; }
            set { SetProperty(ref _method, value); }
        }

        public string Query
        {
            get { return _query; }
            set { SetProperty(ref _query, value); }
        }

        public string ExpectedResult
        {
            get { return _expectedResult; }
            set { SetProperty(ref _expectedResult, value); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        protected override void SaveCommandExecute()
        {
            // The behaviour itself is set from the method when a session joins its validators
            // (Joiner).
            if (!Methods.Any(x => x.Name == Method))
            {
                // The check compares names exactly and is case-sensitive. An empty or unknown
                // method is refused before mapping, and the editor stays open.
                IocCore.Instance.Resolve<IUserNotificationAdapter>().Show(Resource.ValidatorEditViewModel_SaveCommandExecute_This_validator_type_is_not_defined);
                return;
            }

            // The list item's model is replaced only when validation passes.
            var validator = ModelMapper.MapModelViewToModel<ValidatorEditViewModel, Validator>(this);
            if (Validate(ValidatorService.Instance, validator))
            {
                // Categories are added after validation, so Validate sees the validator without
                // them.
                validator.CategoriesIds = CategorizingViewModel.GetCategoriesIds().ToList();
                ListItemViewModel.Model = validator;
                ListViewModel.Attach(ListItemViewModel);
                BackCommandExecute();
            }
        }

        protected override bool SaveCommandCanExecute()
        {
            // Only the name gates the button. The method is checked when Save runs.
            return !string.IsNullOrEmpty(Name);
        }
    }
}
