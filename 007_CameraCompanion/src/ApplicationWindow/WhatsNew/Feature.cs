/*
 * Holds one release-notes entry built from resource strings, parsing the date text with the
 * current culture and normalizing the texts once at construction.
 */
using System;
using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationWindow.WhatsNew
{
    internal sealed class Feature
    {
        public Feature(string dateString, string title, string description, string link,string id)
        {
            Parameter.RequiresNotNullOrWhiteSpace(dateString);
            Parameter.RequiresNotNullOrWhiteSpace(title);
            Parameter.RequiresNotNullOrWhiteSpace(description);
            Parameter.RequiresNotNull(link);
            Parameter.Requires(DateTime.TryParse(dateString, out var date));
            Parameter.RequiresNotNullOrWhiteSpace(id);

            Date = date;
            Title = string.Format(CultureInfo.CurrentCulture, title);
            // Literal backslash-n pairs in the resource text become real line breaks; both texts
            // go through string.Format with no arguments, so stray braces make it throw.
            Description = string.Format(CultureInfo.CurrentCulture, description.Replace("\\n", "\n"));
            // The text "<null>" marks an entry with no link and is stored as an empty string.
            Link = link == "<null>" ? string.Empty : link;
            Id = id;
        }

        public DateTime Date { get; }
        public string Title { get; }
        public string Description { get; }
        public string Link { get; }
        public string Id { get; }
    }
}
