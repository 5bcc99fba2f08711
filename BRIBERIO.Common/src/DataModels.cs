namespace BRIBERIO.Common
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Enum ComponentStatusValue
    /// </summary>
    public enum ComponentStatusValue
    {
        /// <summary>
        /// The pending
        /// </summary>
        Pending,

        /// <summary>
        /// The unreachable
        /// </summary>
        Unreachable,

        /// <summary>
        /// The passed
        /// </summary>
        Passed,

        /// <summary>
        /// The warnings
        /// </summary>
        Warnings,

        /// <summary>
        /// The failed
        /// </summary>
        Failed,

        /// <summary>
        /// The ready
        /// </summary>
        Ready,

        /// <summary>
        /// The successed
        /// </summary>
        Successed,

        /// <summary>
        /// The warning
        /// </summary>
        Warning,

        /// <summary>
        /// The error
        /// </summary>
        Error,

        /// <summary>
        /// The ignored
        /// </summary>
        Ignored
    }

    /// <summary>
    /// Enum StartMode
    /// </summary>
    public enum StartMode
    {
        /// <summary>
        /// The now
        /// </summary>
        Now,

        /// <summary>
        /// From a specific date
        /// </summary>
        FromDate
    }

    /// <summary>
    /// Class StartModeObjects.
    /// </summary>
    public class StartModeObjects
    {
        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
        public StartModeObject[] Values { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StartModeObjects"/> class.
        /// </summary>
        /// <seealso cref="BRIBERIO.Common.StartModeObject" />
        public StartModeObjects()
        {
            // Two fixed choices in display order; a list bound to Values shows "FROM NOW" first.
            this.Values = new[]
                              {
                                  new StartModeObject()
                                      {
                                          // ToString returns Name, so this text is what a bound
                                          // list displays.
                                          Name = "FROM NOW",
                                          Value = StartMode.Now
                                      },
                                  new StartModeObject()
                                      {
                                          Name = "FROM DATE",
                                          Value = StartMode.FromDate
                                      }
                              };
        }
    }

    /// <summary>
    /// Class StartModeObject.
    /// </summary>
    public class StartModeObject
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public StartMode Value { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Lets list controls show the label without a display member; a null Name shows as
            // empty.
            return this.Name;
        }
    }

    /// <summary>
    /// Class ComponentMessage.
    /// </summary>
    public class ComponentMessage
    {
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the exception.
        /// </summary>
        /// <value>The exception.</value>
        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Class ComponentStatusValueSet.
    /// </summary>
    public class ComponentStatusValueSet
    {
        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
        public ComponentStatusValue[] Values { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentStatusValueSet"/> class.
        /// </summary>
        /// <param name="values">The component status values.</param>
        public ComponentStatusValueSet(params ComponentStatusValue[] values)
        {
            // The params array is kept as given, not copied; with no arguments it is empty and
            // Contains always returns false. Passing null explicitly leaves Values null and
            // Contains then throws.
            this.Values = values;
        }

        /// <summary>
        /// Checks whether the status value set contains a specific value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the status value is within the set, <c>false</c> otherwise.</returns>
        public bool Contains(ComponentStatusValue value)
        {
            // Linear scan; duplicates in Values are harmless. Example: a set of Warnings and
            // Failed contains Failed but not Passed.
            // Whether the set holds the value; callers use it to group several statuses, such as
            // the non-passing ones, into one check.
            return this.Values.Any(x => x == value);
        }
    }

    /// <summary>
    /// Class PageLoadedEventArgs.
    /// </summary>
    public class PageLoadedEventArgs
    {
        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the messages.
        /// </summary>
        /// <value>The messages.</value>
        public ObservableCollection<ComponentMessage> Messages { get; set; }
    }

    /// <summary>
    /// Class RequestsLogMessage.
    /// </summary>
    public class RequestsLogMessage
    {
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        /// <value>The method.</value>
        public string Method { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the type of the content.
        /// </summary>
        /// <value>The type of the content.</value>
        public string ContentType { get; set; }
    }

    /// <summary>
    /// Class UrlEventArgs.
    /// </summary>
    public class UrlEventArgs
    {
        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url { get; set; }
    }
}
