/*
 * Drains a queue of actions, either discarding them or running them in dequeue order.
 */
using System;
using System.Collections.Concurrent;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
	static class ConcurrentQueueExtensions
	{
		public static void AbortAll(this ConcurrentQueue<Action> queue)
		{
			while (queue.TryDequeue(out var _))
			{
			}
		}

		public static void ExecuteAll(this ConcurrentQueue<Action> queue)
		{
			while (queue.TryDequeue(out var action))
			{
				// If an action throws, draining stops and the later actions stay queued.
				action();
			}
		}
	}
}
