using BRIBERIO.Abstract.UI;

namespace BRIBERIO.Abstractions.UIAbstractions
{
    /// <summary>
    /// Windows that WindowsHelper opens; the desktop program maps each one to its window.
    /// </summary>
    public interface ISiteEditor : IWindowAdapter
    {
    }

    public interface IPageEditor : IWindowAdapter
    {
    }

    public interface IValidatorEditor : IWindowAdapter
    {
    }

    public interface IContextEditor : IWindowAdapter
    {
    }

    public interface IContextCloneWindow : IWindowAdapter
    {
    }

    public interface IContextImportWindow : IWindowAdapter
    {
    }

    public interface ISessionWindow : IWindowAdapter
    {
    }

    public interface IScheduleEditor : IWindowAdapter
    {
    }

    public interface ISettingsWindow : IWindowAdapter
    {
    }

    public interface ISiteSelectionWindow : IWindowAdapter
    {
    }
}
