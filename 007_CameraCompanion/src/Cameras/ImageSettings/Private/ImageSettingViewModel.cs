/*
 * Wraps one parsed image setting as a bindable view model. The constructor copies the setting's
 * current value, name and support flag, and from then on Value holds the edited value in the base
 * class's Get/Set storage. Any real change to Value is passed to HandleValueChanged along with the
 * previous value. Validation is opt-in through RegisterValueValidators, and
 * GetCurrentSettingCollection turns the edited value back into a name/value collection through the
 * wrapped setting.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq.Expressions;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
  internal abstract partial class ImageSettingViewModel<T, TU> : ViewModelBase, ISupportable, IImageSettingViewModel<TU>, IBindableImageSettingViewModel where T : ImageSetting<TU>
  {
    private readonly bool changingRequiresVideoReload;
    private readonly IImageSettingsChangedHandler imageSettingsChangedHandler;
    private readonly T imageSetting;
    private readonly bool valueHasBeenInitialized;
    private readonly List<IBindableImageSettingViewModel> bindableImageSettings;
    private bool hasRegisteredValueValidator;

    protected ImageSettingViewModel(ImageSettingViewModelParameter<T, TU> parameter)
    {
      Parameter.RequiresNotNull(parameter, nameof(parameter));

      imageSettingsChangedHandler = parameter.ImageSettingsChangedHandler;
      imageSetting = parameter.ImageSetting;
      changingRequiresVideoReload = parameter.ChangingRequiresVideoReload;
      // This runs the Value setter while valueHasBeenInitialized is still false, so any change
      // handling triggered by the initial copy sees the flag unset.
      Value = imageSetting.Value;
      valueHasBeenInitialized = true;
      Name = parameter.Name;
      IsSupported = imageSetting.IsSupported;
      bindableImageSettings = new List<IBindableImageSettingViewModel>();
    }

    public string Name { get; }
    public bool IsSupported { get; }

    public TU Value
    {
      get => Get<TU>();
      set
      {
        // The old value has to be read before Set overwrites the stored one.
        var oldValue = Value;
        // HandleValueChanged runs only when Set returns true, so assigning the value already held
        // triggers no change handling.
        if (Set(value))
        {
          HandleValueChanged(oldValue);
        }
      }
    }

    /// <summary>
    /// A setting that never had validators registered always counts as valid; after registration
    /// the result comes from the base IsValid check on Value.
    /// </summary>
    private bool IsValueValid => !hasRegisteredValueValidator || IsValid(() => Value);

    public void RegisterValueValidators(Func<bool> canValidate, params IValidationRule[] validationRules)
    {
      RegisterValidators(() => Value, canValidate, validationRules);
      hasRegisteredValueValidator = true;
    }

    public void BindAdditionalImageSetting(IBindableImageSettingViewModel setting)
    {
      // Settings are only appended, never removed, and the same instance can be added twice.
      bindableImageSettings.Add(setting);
    }

    public NameValueCollection GetCurrentSettingCollection()
    {
      // The collection is built from the edited Value held here, not from the value the setting
      // was parsed with.
      return imageSetting.GetSettingsCollection(Value);
    }
  }
}
