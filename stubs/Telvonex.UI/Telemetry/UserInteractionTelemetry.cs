// Stand-in for the maker's Telvonex.UI library (not part of this commit): the one place where the
// library reports user interactions; the program subscribes and forwards them to its telemetry.
namespace Telvonex.UI.Telemetry
{
    using System;

    public static class UserInteractionTelemetry
    {
        public static event EventHandler<UserInteractionEventArgs> InteractionTriggered;

        internal static void Trigger(object sender, UserInteractionEventArgs e)
        {
            InteractionTriggered?.Invoke(sender, e);
        }
    }
}
