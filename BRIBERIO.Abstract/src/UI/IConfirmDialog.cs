/*
 * Shows a message and exposes a settable boolean Result.
 */
namespace BRIBERIO.Abstract.UI
{
    public interface IConfirmDialog
    {
        void Show(string message);
        bool Result { get; set; }
    }
}
