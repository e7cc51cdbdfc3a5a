/*
 * Exception type for feedback failures; the protected constructor that takes SerializationInfo
 * lets serialized instances be rebuilt, matching the Serializable attribute.
 */
using System;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
	[Serializable]
	internal class FeedbackException : Exception
	{
		public FeedbackException(string message = null, Exception innerException = null)
			: base(message, innerException)
		{
		}

		protected FeedbackException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
