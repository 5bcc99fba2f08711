/*
 * A validator pairs a method, query and expected result with a Behavior type. It checks a page
 * through Validate and reports status and messages as IComponentState. IValidatorState repeats the
 * same status, errors, warnings and logs shape on its own.
 */
using System;
using BRIBERIO.Abstract.API;

namespace BRIBERIO.Abstract.Validation
{
    public interface IValidator
    {
        /// <summary>
        /// Describes way of executing validator
        /// </summary>
        String Method { get; set; }
        String ExpectedResult { get; set; }
        /// <summary>
        /// The actual query used to execute validator
        /// </summary>
        String Query { get; set; }
        /// <summary>
        /// A validator description
        /// </summary>
        String Description { get; set; }
        /// <summary>
        /// Stored as a Type rather than a behavior instance.
        /// </summary>
        Type Behavior { get; set; }

        String Id { get; set; }
        string Name { get; set; }
        bool IsEditable { get; set; }

        IComponentState Validate(IWebPage page, IStateMachine stateMachine);
    }

    public interface IValidatorState
    {
        BRIBERIO.Common.ComponentStatusValue ComponentStatus { get; set; }
        System.Collections.ObjectModel.ObservableCollection<BRIBERIO.Common.ComponentMessage> Errors { get; set; }
        System.Collections.ObjectModel.ObservableCollection<BRIBERIO.Common.ComponentMessage> Warnings { get; set; }
        System.Collections.ObjectModel.ObservableCollection<BRIBERIO.Common.ComponentMessage> Logs { get; set; }
    }

}
