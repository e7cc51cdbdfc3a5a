/*
 * Base for a settings group whose settings of type T are parsed from the shared parameter tree
 * during construction. A parse failure of ImageSettingsParseException is logged and marks the
 * group unsupported instead of failing the dialog. The show and hide hooks do nothing unless a
 * subclass overrides them.
 */
using Telvonex.UI.Mvvm;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal abstract class ImageSettingsGroupViewModelBase<T> : ViewModelBase, IImageSettingsGroupViewModel
    {
        public abstract string Name { get; }
        public abstract string TabSelectionAutomationId { get; }
        public abstract ImageSettingsGroup ImageSettingsGroup { get; }

        protected ImageSettingsGroupViewModelBase(ImageSettingsGroupParameters groupParameters, IImageSettingsGroupParser<T> parser)
        {
            Parameter.RequiresNotNull(groupParameters);
            Parameter.RequiresNotNull(parser);

            try
            {
                // Other exception types are not caught and escape the constructor.
                ImageSettings = parser.Parse(groupParameters.ParameterTree, groupParameters.ImageSourceIndex, groupParameters.GroupInfoCache);
            }
            catch (ImageSettingsParseException)
            {
                Log.Warn($"Failed to parse {typeof(T)}");
                ParseError = true;
            }
        }

        /// <summary>
        /// A parse error alone makes the group unsupported; otherwise SupportHelper decides.
        /// </summary>
        public virtual bool IsSupported => !ParseError && SupportHelper.IsSupported(this);

        /// <summary>
        /// Left at default(T) when parsing failed, so subclasses should check ParseError or
        /// IsSupported first.
        /// </summary>
        protected T ImageSettings { get; }

        protected bool ParseError { get; }

        public virtual void OnContentShown(IImageSettingsDialogContext context)
        {

        }

        public virtual void OnContentHidden(IImageSettingsDialogContext context)
        {

        }
    }
}
