namespace CameraCompanion.Common.UI.MarkupExtensions.FilterSource
{
	/// <summary>
	/// Whether a <see cref="TypeFilter"/> keeps only the listed types or all but them.
	/// </summary>
	public enum TypeFilterMode
	{
		Whitelist,
		Blacklist
	}
}
