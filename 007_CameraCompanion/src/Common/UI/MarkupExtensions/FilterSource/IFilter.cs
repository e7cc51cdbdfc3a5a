namespace CameraCompanion.Common.UI.MarkupExtensions.FilterSource
{
    /// <summary>
    /// Implemented by TypeFilter.
    /// </summary>
    public interface IFilter
    {
        bool Filter(object item);
    }
}
