/*
 * Checks a device's available condition topics for four storage events: disruption, available,
 * locked and full. Each method takes the same topic sequence and returns a bool.
 */
using System.Collections.Generic;
using Telvonex.Vapix.ActionRules.Events;

namespace CameraCompanion.Recordings.ActionRules
{
    public interface IRuleConditionExistService
    {
        bool SupportsStorageDisruptionEvent(IEnumerable<Topic> availableConditions);
        bool SupportsStorageAvailableEvent(IEnumerable<Topic> availableConditions);
        bool SupportsStorageLockedEvent(IEnumerable<Topic> availableConditions);
        bool SupportsStorageFullEvent(IEnumerable<Topic> availableConditions);
    }
}
