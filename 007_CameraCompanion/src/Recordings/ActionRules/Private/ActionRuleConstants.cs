/*
 * Holds the strings used to build rule names and action names, and every value starts with the
 * shared Acc prefix.
 */
namespace CameraCompanion.Recordings.ActionRules.Private
{
    static class ActionRuleConstants
    {
        public static class Prefix
        {
            public const string Acc = "ACC_";
            /// <summary>
            /// Each prefix is built by concatenation, for example Acc plus Motion gives ACC_Motion,
            /// so changing Acc changes every derived constant.
            /// </summary>
            public const string Motion = Acc + "Motion";
            public const string Continuous = Acc + "Continuous";
            public const string Optimized = Acc + "Optimized";
            public const string StorageDisruptionLed = Acc + "LED";
        }

        public static class ActionName
        {
            /// <summary>
            /// ACC_MotionAction also starts with ACC_Motion, so a prefix test for ACC_Motion
            /// matches both the rule prefix and this action name.
            /// </summary>
            public const string MotionActionName = Prefix.Acc + "MotionAction";
            public const string ContinuousActionName = Prefix.Acc + "ContinuousAction";
            public const string OptimizedActionName = Prefix.Acc + "OptimizedAction";
        }
    }
}
