/*
 * Turns a camera's action rules into custom action view models. Each rule must be a custom action
 * and enabled, its action template type must map to Fixed or Unlimited, and a virtual port number
 * must be read from an event message filter. A rule failing any step is skipped and logged, so the
 * result can be shorter than the input while keeping its order. Surviving rules become
 * CustomActionViewModelParameters handed to the injected factory.
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix.ActionRules;

    using CameraCompanion.Cameras;

    internal class CustomActionViewModelBuilder : ICustomActionViewModelBuilder
    {
        private const string PortIdentifier = "port";
        private const string UnlimitedCustomActionIdentifier = "unlimited";
        private const string FixedCustomActionIdentifier = "fixed";
        private const string PortCaptureGroupName = "value";

        private readonly Regex portRegex = new Regex($"Name=\"port\" and @Value=\"(?<{PortCaptureGroupName}>[^\"]+)\"");

        /// <summary>
        /// Factory supplied by the caller; the builder only calls it with finished parameters.
        /// </summary>
        private readonly System.Func<CustomActionViewModelParameters, CustomActionViewModel> customActionViewModelProvider;

        public CustomActionViewModelBuilder(
            System.Func<CustomActionViewModelParameters, CustomActionViewModel> customActionViewModelProvider)
        {
            this.customActionViewModelProvider = customActionViewModelProvider;
        }

        public IEnumerable<CustomActionViewModel> BuildCustomActionViewModels(Camera camera, IEnumerable<ActionRule> customActionRules)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(customActionRules);

            // Results are collected eagerly into a list, so all logging happens during this call
            // rather than on enumeration.
            IList<CustomActionViewModel> customActionViewModels = new List<CustomActionViewModel>();
            foreach (var actionRule in customActionRules)
            {
                var customActionViewModel = this.BuildCustomActionViewModel(
                    camera,
                    actionRule);

                if (customActionViewModel != null)
                {
                    customActionViewModels.Add(customActionViewModel);
                }
            }

            return customActionViewModels;
        }

        private CustomActionViewModel BuildCustomActionViewModel(Camera camera, ActionRule actionRule)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(actionRule);

            if (!IsEnabledCustomAction(camera, actionRule))
            {
                return null;
            }

            // A missing or unrecognized template type is a warning, while non-custom or disabled
            // rules are only logged as info.
            if (!TryParseCustomActionType(actionRule, out var customActionType))
            {
                Log.Warn($"Failed build custom action view model for {actionRule.Name} on {camera}.");
                return null;
            }

            if (!this.TryParseVirtualPort(actionRule, out var virtualPort))
            {
                Log.Warn($"Failed to parse virtual port for custom action {actionRule.Name}, on {camera}");
                return null;
            }

            var parameters = new CustomActionViewModelParameters(actionRule.Name, camera, virtualPort, customActionType);
            return this.customActionViewModelProvider(parameters);
        }

        private static bool IsEnabledCustomAction(Camera camera, ActionRule actionRule)
        {
            if (!actionRule.IsCustomAction())
            {
                Log.Info($"Action rule {actionRule.Name} on {camera} is not a custom action rule.");
                return false;
            }

            if (!actionRule.IsEnabled)
            {
                Log.Info($"Action rule {actionRule.Name} is disabled on {camera}.");
                return false;
            }

            return true;
        }

        private static bool TryParseCustomActionType(ActionRule actionRule, out CustomActionType customActionType)
        {
            // Set before parsing so the out value is defined on every failure path.
            customActionType = CustomActionType.Unknown;
            if (!TryParseTemplateType(actionRule, out var templateType))
            {
                return false;
            }

            customActionType = ParseCustomActionType(templateType);

            return customActionType != CustomActionType.Unknown;
        }

        private static CustomActionType ParseCustomActionType(string templateType)
        {
            // Ordinal, case-sensitive substring checks, with "fixed" tested first: a template type
            // containing both words maps to Fixed.
            if (templateType.Contains(FixedCustomActionIdentifier))
            {
                return CustomActionType.Fixed;
            }

            if (templateType.Contains(UnlimitedCustomActionIdentifier))
            {
                return CustomActionType.Unlimited;
            }

            return CustomActionType.Unknown;
        }

        private bool TryParseVirtualPort(ActionRule virtualActionRule, out uint virtualPort)
        {
            var eventDescription = GetEventDescription(virtualActionRule);

            // No event description, or one without a message filter, yields port 0 and failure.
            if (eventDescription?.MessageFilter == null)
            {
                virtualPort = 0;
                return false;
            }

            var match = this.portRegex.Match(eventDescription.MessageFilter);

            // A failed match passes null, which uint.TryParse rejects; a captured value such as
            // "-1" or "abc" also fails.
            return uint.TryParse(match.Success ? match.Groups[PortCaptureGroupName].Value : null, out virtualPort);
        }

        private static EventDescription GetEventDescription(ActionRule virtualActionRule)
        {
            // When any conditions exist only they are searched, for the first whose message filter
            // contains "port"; if none does, null is returned and the start event is not tried. An
            // empty condition list falls back to the start event.
            if (virtualActionRule.ConditionDescriptions != null && virtualActionRule.ConditionDescriptions.Any())
            {
                return virtualActionRule.ConditionDescriptions.FirstOrDefault(cd => cd.MessageFilter != null && cd.MessageFilter.Contains(PortIdentifier));
            }

            return virtualActionRule.StartEventDescription;
        }

        private static bool TryParseTemplateType(ActionRule virtualActionRule, out string templateType)
        {
            // A rule without an action gives a null template type and fails.
            templateType = virtualActionRule.Action?.TemplateType;
            return templateType != null;
        }
    }
}
