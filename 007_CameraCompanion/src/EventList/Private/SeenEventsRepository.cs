/*
 * Keeps the current user's set of seen events and persists it as one JSON file per site, named
 * from user id and site id, in a hidden EventCache folder under application data. InitializeAsync
 * reads each known site's file under the file lock and deletes files that fail to parse or read as
 * null; rerunning it saves and clears the earlier state first. MarkEvent adds or removes entries
 * under the set lock and signals a subject, which triggers a save once changes pause for two
 * seconds. SaveAsync rewrites each site's file and deletes the files of sites that no longer have
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.Core.Threading;
using CameraCompanion.ApplicationWindow.Information;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Properties;
using CameraCompanion.Sites;
using Common;
using Common.Extensions;
using Common.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CameraCompanion.EventList.Private
{
	[SingleInstance]
	internal sealed class SeenEventsRepository : ISeenEventsRepository, IDisposable
	{
		private const string DirectoryName = "EventCache";
		private const string FileName = "seenevents-{0}-{1}.json";
		/// <summary>
		/// The set is capped at this size by dropping the entry with the earliest timestamp.
		/// </summary>
		private const int MaxSeenEvents = 200;
		private readonly ICurrentUserService currentUserService;
		private readonly JsonSerializer jsonSerializer;
		private readonly string directoryPath;
		private readonly HashSet<SeenEvent> seenEvents;
		/// <summary>
		/// Sites whose file may exist; SaveAsync deletes the file of any listed site that has no
		/// entries left.
		/// </summary>
		private readonly HashSet<string> siteIdsWithFile = new HashSet<string>();
		/// <summary>
		/// fileLock serializes file reads and writes across tasks, while seenEventsLockObject
		/// guards the in-memory set.
		/// </summary>
		private readonly AsyncLock fileLock = new AsyncLock();
		private readonly object seenEventsLockObject = new object();
		private readonly ISiteService siteService;
		private readonly INotificationPopupService notificationPopupService;
		private readonly Subject<InternalChangeDetectedNotification> changeDetectionSubject;
		private readonly IDisposable subscription;
		private bool isInitialized;
		private NorraRiaUser currentUser;

		public SeenEventsRepository(IApplicationDataPath applicationDataPath, ICurrentUserService currentUserService, 
			ISiteService siteService, INotificationPopupService notificationPopupService)
		{
			this.currentUserService = currentUserService;
			this.siteService = siteService;
			this.notificationPopupService = notificationPopupService;
			seenEvents = new HashSet<SeenEvent>();
			changeDetectionSubject = new Subject<InternalChangeDetectedNotification>();
			// Each signal restarts the two-second timer, so marking five events within one second
			// produces a single save two seconds after the last.
			subscription = changeDetectionSubject
				.Throttle(TimeSpan.FromSeconds(2))
				.Subscribe(_ => SaveAsync()
					.FailOnFaulted());

			// The same serializer reads and writes, so saved files round-trip with default values
			// left out, camel-case names and dates in local time.
			jsonSerializer = new JsonSerializer
			{
				DefaultValueHandling = DefaultValueHandling.Ignore,
				DateTimeZoneHandling = DateTimeZoneHandling.Local,
				Formatting = Formatting.Indented,
				ContractResolver = new CamelCasePropertyNamesContractResolver()
			};

			directoryPath = Path.Combine(applicationDataPath.Value, DirectoryName);
		}

		public void Dispose()
		{
			changeDetectionSubject.Dispose();
			subscription?.Dispose();
		}

		public async Task InitializeAsync(CancellationToken ct)
		{
			if (isInitialized)
			{
				// Torn down before taking fileLock, because the save inside TearDownAsync takes
				// that same lock.
				await TearDownAsync();
			}

			using (await fileLock.LockAsync(ct))
			{
				await Task.Run(() =>
				{
					currentUser = currentUserService.CurrentUser;
					// With no user, isInitialized stays false, so MarkEvent ignores marks and
					// SaveAsync writes nothing.
					if (currentUser == null)
					{
						Log.Error("Current user is null when initializing seen events history.");
						return;
					}

					if (!Directory.Exists(directoryPath) && !TryCreateDirectory())
					{
						Log.Warn("Could not create directory when initializing seen events repository.");
						// Marked initialized anyway, so marks are still kept in memory and each
						// later save tries to create the folder again.
						isInitialized = true;
						return;
					}

					foreach (Site site in siteService.Sites)
					{
						// Every site is recorded even without a file; deleting an absent file in
						// SaveAsync does not throw.
						siteIdsWithFile.Add(site.Id);
						ReadSiteFile(site);
					}

					isInitialized = true;
				}, ct);
			}
		}

		public bool IsSeen(IEventViewModel eventVm)
		{
			Parameter.RequiresNotNull(eventVm, nameof(eventVm));
			lock (seenEventsLockObject)
			{
				// SeenEvent does not override Equals or GetHashCode, so the set compares by
				// reference and matching by field values needs this scan.
				return seenEvents.Any(e => e.Matches(eventVm));
			}
		}

		public void MarkEvent(IEventViewModel eventViewModel, bool isSeen)
		{
			Parameter.RequiresNotNull(eventViewModel, nameof(eventViewModel));
			if (!isInitialized)
			{
				Log.Warn($"Trying to add seen event {eventViewModel} before initializing repository.");
				return;
			}

			lock (seenEventsLockObject)
			{
				if (isSeen)
				{
					seenEvents.Add(Convert(eventViewModel));
					if (seenEvents.Count > MaxSeenEvents)
					{
						// Aggregate keeps whichever entry has the earlier timestamp, so with 201
						// entries the oldest one is removed.
						SeenEvent toRemove = seenEvents.Aggregate((e1, e2) => e1.CompareTo(e2) < 0 ? e1 : e2);
						seenEvents.Remove(toRemove);
					}
				}
				else
				{
					// Unmarking removes every entry that matches the event's four fields.
					seenEvents.RemoveWhere(e => e.Matches(eventViewModel));
				}
			}

			// The signal is sent outside the set lock; the throttled save reads the set later
			// under its own locks.
			changeDetectionSubject.OnNext(new InternalChangeDetectedNotification());
		}

		private void ReadSiteFile(Site site)
		{
			// BuildFilePath reads currentUser, so this runs only after the user has been set.
			string filePath = BuildFilePath(site.Id);
			if (!File.Exists(filePath))
			{
				return;
			}

			try
			{
				SeenEvent[] deserialized;
				using (StreamReader sr = File.OpenText(filePath))
				using (var jsonReader = new JsonTextReader(sr))
				{
					deserialized = jsonSerializer.Deserialize<SeenEvent[]>(jsonReader);
				}
	
				// A null result is treated like a corrupt file and deleted.
				if (deserialized != null)
				{
					lock (seenEventsLockObject)
					{
						seenEvents.AddRange(deserialized);
					}
				}
				else
				{
					DeleteFile(filePath);
				}
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Error($"Failed to read from file: {filePath}. {e}");
				DeleteFile(filePath);
			}
		}

		private async Task TearDownAsync()
		{
			// Saving comes first because SaveAsync needs isInitialized and currentUser, both of
			// which are cleared below.
			await SaveAsync();
			isInitialized = false;
			currentUser = null;
			lock (seenEventsLockObject)
			{
				seenEvents.Clear();
				siteIdsWithFile.Clear();
			}
		}

		private async Task SaveAsync()
		{
			using (await fileLock.LockAsync(CancellationToken.None))
			{
				await Task.Run(() =>
				{
					// Checked inside the lock, so a save queued before a teardown writes nothing
					// once the state is cleared.
					if (!isInitialized)
					{
						return;
					}

					if (!Directory.Exists(directoryPath) && !TryCreateDirectory())
					{
						Log.Warn($"Could not save seen events as directory could not be created.");
						return;
					}

					lock (seenEventsLockObject)
					{
						// One file is written per site that has events. A site read at
						// initialization or written since, whose events were all removed, has its
						// old file deleted.
						foreach (var siteGroup in seenEvents.GroupBy(e => e.SiteId))
						{
							string filePath = BuildFilePath(siteGroup.Key);
							siteIdsWithFile.Add(siteGroup.Key);
							try
							{
								using (TextWriter writer = File.CreateText(filePath))
								{
									jsonSerializer.Serialize(writer, siteGroup.Select(e => e));
								}
							}
							catch (Exception e) when (e.IsNotFatal())
							{
								notificationPopupService.CreateNotificationPopup(
									Resources.EventListErrors_SeenEventsSaving_Title,
									Resources.EventListErrors_SeenEventsSaving_Content.FormatUI());
								Log.Error($"Failed to write to file: {filePath}. {e}");
							}
						}

						// A site qualifies when no remaining entry carries its id.
						foreach (string siteId in siteIdsWithFile.Where(id => seenEvents.All(e => e.SiteId != id)))
						{
							string filePath = BuildFilePath(siteId);
							try
							{
								File.Delete(filePath);
							}
							catch (Exception e) when (e.IsNotFatal())
							{
								Log.Error($"Failed to delete file: {filePath}. {e}");
							}
						}
					}
				});
			}
		}

		private string BuildFilePath(string siteId)
		{
			return Path.Combine(directoryPath, string.Format(CultureInfo.InvariantCulture, FileName, currentUser.Id,
				siteId));
		}

		private bool TryCreateDirectory()
		{
			try
			{
				// The created folder is also marked hidden.
				Directory.CreateDirectory(directoryPath).Attributes |= FileAttributes.Hidden;
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				notificationPopupService.CreateNotificationPopup(
					Resources.EventListErrors_SeenEventsSaving_Title,
					Resources.EventListErrors_SeenEventsSaving_Content.FormatUI());
				Log.Error("Could not create directory " + directoryPath, e);
				return false;
			}

			return true;
		}

		private static void DeleteFile(string filePath)
		{
			try
			{
				Log.Info($"Failed to read from: {filePath}. Deleting file due to possible corruption.");
				File.Delete(filePath);
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Error($"Failed to delete file: {filePath}. {e}");
			}
		}

		private static SeenEvent Convert(IEventViewModel eventVm)
		{
			// Only these four fields are stored, and they are the same fields that Matches
			// compares.
			return new SeenEvent(eventVm.SerialNumber, eventVm.Timestamp, eventVm.EventType, eventVm.Site.Id);
		}

		/// <summary>
		/// Carries no data; it only signals that the set changed.
		/// </summary>
		private class InternalChangeDetectedNotification
		{
		}

		[Serializable]
		private class SeenEvent : IComparable
		{
			public SeenEvent(SerialNumber serialNumber, DateTime timestamp, MetadataEventType eventType, string siteId)
			{
				SerialNumber = serialNumber;
				Timestamp = timestamp;
				EventType = eventType;
				SiteId = siteId;
			}

			public SerialNumber SerialNumber { get; }
			public DateTime Timestamp { get; }
			public MetadataEventType EventType { get; }
			public string SiteId { get; }

			/// <summary>
			/// Entries are ordered by Timestamp, and any object that is not a SeenEvent compares as
			/// -1.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (!(obj is SeenEvent other))
				{
					return -1;
				}

				return Timestamp.CompareTo(other.Timestamp);
			}

			public bool Matches(IEventViewModel eventVm)
			{
				return eventVm.EventType == EventType &&
				       eventVm.SerialNumber == SerialNumber &&
				       eventVm.Timestamp == Timestamp &&
				       eventVm.Site.Id == SiteId;
			}
		}
	}
}
