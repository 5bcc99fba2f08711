/*
 * Runs every validator under a page view model and records each outcome on that validator's view
 * model. Each validator child gets its timer started, the state machine advanced, and a PageTest
 * built from the validator and state machine run against the page. The result is stored as the
 * child's component state. The timer is stopped in the finally block, so it stops even when the
 * test throws.
 */
using System;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.ViewModel.Abstractions;
using BRIBERIO.ViewModel.SessionRunnerModule;

namespace BRIBERIO.API.Testing
{
    public class TestPageActionHandler : IPageActionHandler
    {
        protected readonly PageSessionRunnerNodeViewModel PageViewModel;

        public TestPageActionHandler(IWebPage page, PageSessionRunnerNodeViewModel pageViewModel)
        {
            PageViewModel = pageViewModel;
            Page = page;           
        }

        public IWebPage Page { get; set; }
        
        public virtual void DoAction(IStateMachine stateMachine)
        {
            foreach (var childViewModel in PageViewModel.Childs)
            {
                // Children that are not validator view models are skipped without being timed or
                // tested.
                var validatorViewModel = childViewModel as ValidatorSessionRunnerNodeViewModel;
                if (validatorViewModel != null)
                {
                    try
                    {
                        validatorViewModel.TimingViewModel.Start();

                        // The state action is provided once per validator, before that validator's
                        // test runs.
                        stateMachine.ProvideStateAction();

                        var validator = validatorViewModel.Validator;
                        PageTest validatorTest = new PageTest(validator, stateMachine);
                        validatorViewModel.ComponentState = validatorTest.Test(PageViewModel, Page);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        validatorViewModel.TimingViewModel.Stop();
                    }
                }
            }
        }
    }
}
