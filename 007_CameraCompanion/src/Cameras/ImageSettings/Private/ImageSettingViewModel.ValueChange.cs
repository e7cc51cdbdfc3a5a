using System.Threading.Tasks;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
  internal abstract partial class ImageSettingViewModel<T, TU>
  {
    private bool isReverting;

    /// <summary>
    /// Hands a changed, valid value to the change handler together with the settings bound to
    /// it; when applying fails, the handler's revert puts the old value back without sending it.
    /// </summary>
    private void HandleValueChanged(TU oldValue)
    {
      if (!valueHasBeenInitialized || isReverting || !IsValueValid)
      {
        return;
      }

      var settings = GetCurrentSettingCollection();
      foreach (var bindableImageSetting in bindableImageSettings)
      {
        settings.Add(bindableImageSetting.GetCurrentSettingCollection());
      }

      imageSettingsChangedHandler?.HandleImageSettingsChangedAsync(settings, changingRequiresVideoReload, () => Revert(oldValue)).FailOnFaulted();
    }

    private void Revert(TU oldValue)
    {
      isReverting = true;
      try
      {
        Value = oldValue;
      }
      finally
      {
        isReverting = false;
      }
    }
  }
}
