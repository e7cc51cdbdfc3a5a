using System;
using System.Globalization;
using System.Net.Mail;
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.Common.UI.ValidationRules
{
    internal interface IEmailValidator
    {
        bool Validate(object value);

        string ErrorMessage { get; }
    }
}
