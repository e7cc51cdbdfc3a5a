/*
 * Renders the site's configuration sheet as one HTML string. TransformText writes the head and the
 * site name, then calls AppendTable for cameras, recorders and other devices in that order. Only
 * the camera table gets a snapshot row. AppendTable lays each device list out column by column,
 * and the label entry's groups and rows decide the table's shape. Every text passes through
 * Encode, so angle brackets and ampersands in values are shown as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.Pdf
{
    /// <summary>
    /// The body of the configuration sheet as HTML: the site's name, then one table each for the
    /// cameras, recorders and other devices. The first entry of each list holds the row labels;
    /// every further entry is one device's column. Camera columns show the camera's saved snapshot
    /// (snapshotPaths, in camera order).
    /// </summary>
    internal class ConfigurationSheet
    {
        private readonly string filePath;
        private readonly SiteSheetData siteSheetData;
        private readonly IList<string> snapshotPaths;

        public ConfigurationSheet(string filePath, SiteSheetData siteSheetData, IList<string> snapshotPaths)
        {
            this.filePath = filePath;
            this.siteSheetData = siteSheetData;
            // A null list counts as no snapshots, so every camera's image cell stays empty.
            this.snapshotPaths = snapshotPaths ?? new List<string>();
        }

        public string TransformText()
        {
            var html = new StringBuilder();
            html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>")
                .Append(Encode(this.siteSheetData.SiteName))
                .Append("</title></head><body><h1>")
                .Append(Encode(this.siteSheetData.SiteName))
                .Append("</h1>");
            // Only this call passes snapshots, giving the camera table its image row; the other
            // tables pass null and get none.
            AppendTable(html, this.siteSheetData.CameraSheetData.Cast<DeviceSheetData>().ToList(), this.snapshotPaths);
            AppendTable(html, this.siteSheetData.NvrSheetData, null);
            AppendTable(html, this.siteSheetData.SpeakerSheetData, null);
            html.Append("</body></html>");
            return html.ToString();
        }

        private static void AppendTable(StringBuilder html, IList<DeviceSheetData> sheets, IList<string> snapshots)
        {
            // Only a label entry is no table: there are no devices of this kind.
            if (sheets.Count < 2)
            {
                return;
            }

            var labels = sheets[0];
            // Devices start at index 1, and snapshots[i] belongs to devices[i], i.e. sheets[i +
            // 1].
            var devices = sheets.Skip(1).ToList();
            html.Append("<table border=\"1\">");
            if (snapshots != null)
            {
                html.Append("<tr><td></td>");
                for (int i = 0; i < devices.Count; i++)
                {
                    html.Append("<td>");
                    // A missing or empty path, or a device beyond the end of the snapshot list,
                    // gets an empty cell.
                    if (i < snapshots.Count && !string.IsNullOrEmpty(snapshots[i]))
                    {
                        html.Append("<img src=\"").Append(Encode(new Uri(snapshots[i]).AbsoluteUri)).Append("\" />");
                    }

                    html.Append("</td>");
                }

                html.Append("</tr>");
            }

            for (int group = 0; group < labels.ConfigurationGroups.Count; group++)
            {
                var labelGroup = labels.ConfigurationGroups[group];
                // The group heading spans the label column plus one column per device, e.g. 3
                // devices give colspan 4.
                html.Append("<tr><th colspan=\"").Append(devices.Count + 1).Append("\">")
                    .Append(Encode(labelGroup.Category)).Append("</th></tr>");
                for (int row = 0; row < labelGroup.CategoryData.Count; row++)
                {
                    html.Append("<tr><td>").Append(Encode(labelGroup.CategoryData[row])).Append("</td>");
                    foreach (var device in devices)
                    {
                        // A device with fewer groups or rows than the labels gets empty cells.
                        // Groups or rows a device has beyond the labels are never shown.
                        var values = group < device.ConfigurationGroups.Count ? device.ConfigurationGroups[group].CategoryData : null;
                        string value = values != null && row < values.Count ? values[row] : string.Empty;
                        // Line breaks are converted after encoding, so the inserted br tags stay
                        // markup while the value itself is escaped.
                        html.Append("<td>").Append(Encode(value).Replace(Environment.NewLine, "<br>")).Append("</td>");
                    }

                    html.Append("</tr>");
                }
            }

            html.Append("</table>");
        }

        private static string Encode(string text)
        {
            // Null becomes an empty string before encoding.
            return WebUtility.HtmlEncode(text ?? string.Empty);
        }
    }
}
