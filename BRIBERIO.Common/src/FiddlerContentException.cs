/*
 * An exception that always carries one fixed message, set by its only constructor.
 */
namespace BRIBERIO.Common
{
    using System;

    public class FiddlerContentException : Exception
    {
        public FiddlerContentException()
            : base("Fiddler generated content is found. Page content is empty or page is unavailable")
        {
        }
    }
}
