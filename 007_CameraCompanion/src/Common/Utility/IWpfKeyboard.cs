using System.Windows.Input;

namespace CameraCompanion.Common.Utility
{
    internal interface IWpfKeyboard
    {
        void ClearFocus();
    }
}
