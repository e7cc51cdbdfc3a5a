namespace Common.Telemetry {
    /// <summary>
    /// Commands track under Usage.
    /// </summary>
    public enum TelemetryCategory
    {
        Usage,
        Exception,
        Error,
        Result,
        Test,
        Site,
        System,
        Update,
        Offline,
        FollowUp,
        UserInteraction,
        ExceptionsApplication,
        Menu
    }
}
