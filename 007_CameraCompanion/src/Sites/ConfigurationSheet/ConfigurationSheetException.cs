/*
 * The exception type for configuration sheet failures, and it can be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace CameraCompanion.Sites.ConfigurationSheet
{
	[Serializable]
	internal class ConfigurationSheetException : Exception
	{
		public ConfigurationSheetException(string message = null, Exception innerException = null)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Serialization constructor required by the Serializable pattern so the exception can be
		/// rebuilt from stored data.
		/// </summary>
		protected ConfigurationSheetException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
