using BRIBERIO.MVVM.ViewModelValidation;

namespace BRIBERIO.Abstractions.ViewModelValidation
{
    /// <summary>
    /// One validation check on a view model; Notify raises change notification for its property.
    /// </summary>
    public interface IRule
    {
        Error Check();
        void Notify();
    }
}
