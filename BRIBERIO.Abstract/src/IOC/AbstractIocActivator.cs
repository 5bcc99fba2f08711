/*
 * Holds a sequence of actions that each take an IIocWrapper container.
 */
using System;
using System.Collections.Generic;

namespace BRIBERIO.Abstract.IOC
{
    public class AbstractIocActivator
    {
        public IEnumerable<Action<IIocWrapper>> Actions { get; set; }
    }
}
