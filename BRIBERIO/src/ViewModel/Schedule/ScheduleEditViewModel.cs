using System;
using System.Linq;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Model.Factories;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Abstractions;
using BRIBERIO.ViewModel.ContextModule;

namespace BRIBERIO.ViewModel.Schedule
{
    public class BrowserListItemViewModel : AbstractListItemViewModel<Browser>
    {
    }

    public class ScheduleContextsViewModel : AbstractSelectionListViewModel<ContextListItemViewModel, Context>
    {
    }

    public class ScheduleBrowsersViewModel : AbstractSelectionListViewModel<BrowserListItemViewModel, Browser>
    {
    }

    /// <summary>
    /// Schedule editor: the ticked contexts run in the ticked browsers, by cron expression, or
    /// RepeatCount times when the cron is empty, between StartAt and EndAt.
    /// </summary>
    public class ScheduleEditViewModel : AbstractEditViewModel<ScheduleListItemViewModel, ScheduleListViewModel>
    {
        private string _name;
        private string _cronExpression;
        private int _repeatCount;
        private DateTime _startAt;
        private DateTime _endAt;

        public ScheduleEditViewModel(IWindowAdapter window, ScheduleListItemViewModel listItemViewModel, ScheduleListViewModel listViewModel) : base(window, listItemViewModel, listViewModel)
        {
            var model = listItemViewModel.Model;
            // A null Id marks a schedule that is not stored yet.
            var isNew = model.Id == null;
            Id = model.Id;
            Name = model.Name;
            CronExpression = model.CronExpression;
            RepeatCount = model.RepeatCount;
            // A new schedule runs from now for one year. Created at 10:00 today, it ends at 10:00
            // on the same date next year.
            StartAt = isNew ? DateTime.Now : model.StartAt;
            EndAt = isNew ? DateTime.Now.AddYears(1) : model.EndAt;
            RestoreCategories(model.CategoriesIds);

            Contexts = new ScheduleContextsViewModel();
            Contexts.SetItems(ContextService.Instance.GetItems());
            // Contexts are matched by Id. A schedule with no Contexts list starts with none
            // ticked.
            Contexts.Items.ToList().ForEach(x => x.Selected = model.Contexts != null && model.Contexts.Contains(x.Model.Id));
            // A new schedule starts with every browser ticked.
            Browsers = new ScheduleBrowsersViewModel();
            Browsers.SetItems(BrowserService.Instance.GetItems());
            // Browsers are matched by Name, not by object.
            Browsers.Items.ToList().ForEach(x => x.Selected = model.Browsers == null || model.Browsers.Any(b => b.Name == x.Model.Name));
        }

        public ScheduleContextsViewModel Contexts { get; private set; }

        public ScheduleBrowsersViewModel Browsers { get; private set; }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public string CronExpression
        {
            get { return _cronExpression; }
            set { SetProperty(ref _cronExpression, value); }
        }

        public int RepeatCount
        {
            get { return _repeatCount; }
            set { SetProperty(ref _repeatCount, value); }
        }

        public DateTime StartAt
        {
            get { return _startAt; }
            set { SetProperty(ref _startAt, value); }
        }

        public DateTime EndAt
        {
            get { return _endAt; }
            set { SetProperty(ref _endAt, value); }
        }

        protected override void SaveCommandExecute()
        {
            var user = IocCore.Instance.Resolve<IUserData>();
            // Every item of Contexts and Browsers that GetItems returns goes into the schedule. Id
            // and the user are passed through.
            var schedule = ScheduleBuilder.Create(Name, Contexts.GetItems().Select(x => x.Id).ToArray(), Browsers.GetItems(), CronExpression, Id, user, StartAt, EndAt, RepeatCount);
            // An edited schedule keeps its id, so it replaces the stored one.
            schedule.Id = Id ?? schedule.Id;
            // As in the other editors, the list item changes only when validation passes.
            if (Validate(ScheduleService.Instance, schedule))
            {
                schedule.CategoriesIds = CategorizingViewModel.GetCategoriesIds().ToList();
                ListItemViewModel.Model = schedule;
                ListViewModel.Attach(ListItemViewModel);
                BackCommandExecute();
            }
        }

        protected override bool SaveCommandCanExecute()
        {
            // Only the name is required. An empty cron is allowed, and RepeatCount then decides
            // the runs.
            return !string.IsNullOrEmpty(Name);
        }
    }
}
