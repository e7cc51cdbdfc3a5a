/*
 * Answers whether a device's event topic tree offers particular storage events. Each public method
 * builds a fixed path of namespace-and-name steps and hands it with the root topics to
 * IsEventSupported. That method matches the first step among the given topics and then recurses
 * into the match's subtopics with the rest of the path. A method returns true only when every step
 * of its path is found, one level deeper each time.
 */
using System.Collections.Generic;
using System.Linq;

using Telvonex.Core.Contracts;
using Telvonex.Vapix.ActionRules.Events;

namespace CameraCompanion.Recordings.ActionRules.Private
{
    internal class RuleConditionExistService : IRuleConditionExistService
    {
        public bool SupportsStorageAvailableEvent(IEnumerable<Topic> availableConditions)
        {
            Parameter.RequiresNotNull(availableConditions);

            // The order of the array is the path from root to leaf: a root Storage topic in the
            // Device namespace, then its Status subtopic, then Available under Status.
            TopicData[] desiredConditions =
            {
                new TopicData(Namespace.Device, "Storage"),
                new TopicData(Namespace.Tns1, "Status"),
                new TopicData(Namespace.Tns1, "Available")
            };

            bool supportsStorageAvailableEvent = IsEventSupported(availableConditions, desiredConditions);
            return supportsStorageAvailableEvent;
        }

        public bool SupportsStorageFullEvent(IEnumerable<Topic> availableConditions)
        {
            Parameter.RequiresNotNull(availableConditions);

            TopicData[] desiredConditions =
            {
                new TopicData(Namespace.Device, "Storage"),
                new TopicData(Namespace.Tns1, "Status"),
                new TopicData(Namespace.Tns1, "Full")
            };

            bool supportsStorageFullEvent = IsEventSupported(availableConditions, desiredConditions);
            return supportsStorageFullEvent;
        }

        public bool SupportsStorageLockedEvent(IEnumerable<Topic> availableConditions)
        {
            Parameter.RequiresNotNull(availableConditions);

            TopicData[] desiredConditions =
            {
                new TopicData(Namespace.Device, "Storage"),
                new TopicData(Namespace.Tns1, "Status"),
                new TopicData(Namespace.Tns1, "Locked")
            };

            bool supportsStorageLockedEvent = IsEventSupported(availableConditions, desiredConditions);
            return supportsStorageLockedEvent;
        }

        public bool SupportsStorageDisruptionEvent(IEnumerable<Topic> availableConditions)
        {
            Parameter.RequiresNotNull(availableConditions);

            // Unlike the other three checks, this path is two levels deep and its root Storage
            // topic is in the Tns1 namespace rather than Device.
            TopicData[] desiredConditions =
            {
                new TopicData(Namespace.Tns1, "Storage"),
                new TopicData(Namespace.Tns1, "Disruption")
            };

            bool supportsStorageDisruptionEvent = IsEventSupported(availableConditions, desiredConditions);
            return supportsStorageDisruptionEvent;
        }

        /// <summary>
        /// Recursion consumes one path step per level, so the depth equals the length of the path,
        /// which is at most three for the callers here.
        /// </summary>
        private static bool IsEventSupported(
            IEnumerable<Topic> availableConditions,
            params TopicData[] desiredConditionTopics)
        {
            TopicData desiredTopic = desiredConditionTopics.FirstOrDefault();
            // An empty remaining path means every step has already matched, which is the success
            // case that ends the recursion.
            if (desiredTopic == null)
            {
                return true;
            }

            // Only the first topic matching this step is followed; if several topics share the
            // same name and namespace, later ones are never searched for the remaining steps.
            Topic matchingTopic = availableConditions.FirstOrDefault(
                topic => IsTopicMatch(topic, desiredTopic));
            // Casting to object makes this a reference null check that ignores any equality
            // operator Topic may define.
            if ((object)matchingTopic == null)
            {
                return false;
            }

            // Skip(1).ToArray() builds a new, shorter array for each level rather than tracking an
            // index into the original.
            bool matchingSubTopicIsSupported = IsEventSupported(
                matchingTopic.Subtopics,
                desiredConditionTopics.Skip(1).ToArray());
            return matchingSubTopicIsSupported;
        }

        private static bool IsTopicMatch(Topic t1, TopicData t2)
        {
            // Names are compared with string equality, which is ordinal and case-sensitive, and
            // namespaces must also be equal.
            return t1.Name == t2.Name &&
                t1.Namespace == t2.Namespace;
        }

        private class TopicData
        {
            internal TopicData(Namespace topicNamespace, string topicName)
            {
                Namespace = topicNamespace;
                Name = topicName;
            }

            internal Namespace Namespace { get; private set; }

            internal string Name { get; private set; }
        }
    }
}
