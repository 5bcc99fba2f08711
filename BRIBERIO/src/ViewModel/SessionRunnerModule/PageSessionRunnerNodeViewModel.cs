using System;
using System.Threading.Tasks;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.API.Testing;
using BRIBERIO.Common;
using BRIBERIO.Model;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    /// <summary>
    /// One page of a site; its children are the page's validators.
    /// </summary>
    public class PageSessionRunnerNodeViewModel : AbstractSessionRunnerNodeViewModel
    {
        private Page _page;

        public Page Page
        {
            get { return _page; }
            set { SetProperty(ref _page, value); }
        }

        public PageSessionRunnerNodeViewModel()
        {
        }

        public PageSessionRunnerNodeViewModel(PageContext context)
        {
            Page = context.Page;
            Name = context.Page.ToString();
            foreach (var validatorContext in context.Validators)
            {
                Childs.Add(new ValidatorSessionRunnerNodeViewModel(validatorContext.Validator));
            }
        }

        /// <summary>
        /// Loads the page (its Url taken relative to the site's domain) and runs its validators. A
        /// page that can't be loaded or checked fails alone; only a stop ends the run.
        /// </summary>
        public async Task RunInner(IBrowserAdapter adapter, IStateMachine stateMachine, string domain)
        {
            TimingViewModel.Start();
            try
            {
                stateMachine.ProvideStateAction();
                var uri = new Uri(new Uri(domain), Page.Url);
                ComponentState.Logs.Add(new ComponentMessage {Message = Resource.PageSessionRunnerNodeViewModel_getValidateMessage_Validate_ + uri});
                var webPage = await adapter.GetWebPage(uri);
                new TestPageActionHandler(webPage, this).DoAction(stateMachine);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                Fail(ComponentStatusValue.Error, e.Message);
            }
            finally
            {
                TimingViewModel.Stop();
                UpdateStatus();
            }
        }
    }
}
