namespace CameraCompanion.Recordings.MotionDetection.Private
{
    static class VmdConfigurationStrings
    {
        /// <summary>
        /// <para>
        /// Codes represent a rectangle.
        /// <para>
        /// "x:y;width:height"
        /// </para>
        /// <para>
        /// Where x is a float number between 0 and 1 and represents the horizontal position for the top left corner of
        /// the rectangle. Number 0 represents the far left portion.
        /// </para>
        /// <para>
        /// Where y is a float number between 0 and 1 and represents the vertical position for the top left corner of
        /// the rectangle. Number 0 represents the bottom.
        /// </para>
        /// <para>
        /// Where width is a float number between 0 and 1 and represents the width of the rectangle. 
        /// </para>
        /// </para>
        /// <para>
        /// Where height is a float number between 0 and 1 and represents the height of the rectangle.
        /// <para>
        /// Example:
        /// "0.25:0.25;0.5:0.5"
        /// </para>
        /// </para>
        /// </summary>
        public const string IncludeArea = "includeArea";
        /// <summary>
        /// These areas use the same rectangle format as includeArea.
        /// </summary>
        public const string ExcludeArea = "excludeArea";

        /// <summary>
        /// The Lite version uses its own parameter names for the include and exclude areas.
        /// </summary>
        public const string VmdLiteIncludeArea = "boxedIncludeArea";
        public const string VmdLiteExcludeArea = "boxedExcludeArea";

        /// <summary>
        /// Parameter names for the filters that drop short-lived, small and swaying objects.
        /// </summary>
        public const string TimeShortLivedLimit = "timeShortLivedLimit";
        public const string SizePercentage = "sizePercentage";
        public const string DistanceSwayingObject = "distanceSwayingObject";
    }
}
