/*
 * Exception types for the business layer. Each one builds a localised message from a Language
 * resource, either as it stands or as a format string filled with the given arguments.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BralaZo.Common.Language;
using BralaZo.IO.Verification;

namespace BralaZo.Business.Exceptions
{
	[Serializable]
	public class InvalidCommandException : Exception
	{
		public InvalidCommandException()
			: base(Language.InvalidCommandError)
		{
		}
	}

	[Serializable]
	public class CommunicationWithMeasuringDeviceFailedException : Exception
	{
		public CommunicationWithMeasuringDeviceFailedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	[Serializable]
	public class FileOperationException : Exception
	{
		/// <summary>
		/// The given exception's Message is folded into the text and not kept as InnerException,
		/// and the exception must not be null.
		/// </summary>
		public FileOperationException(string file, Exception exception)
			: base(string.Format(Language.ExceptionFileOperationError, file, exception.Message))
		{
		}
	}

	[Serializable]
	public class FilePropertyInvalidValueException : Exception
	{
		/// <summary>
		/// The format string receives the type, the property name and the offending value, in that
		/// order.
		/// </summary>
		public FilePropertyInvalidValueException(Type type, string property, object value)
			: base(string.Format(Language.ExceptionInvalidProperty, type, property, value))
		{
		}
	}

	[Serializable]
	public class FilePropertyDuplicateValueException : Exception
	{
		public FilePropertyDuplicateValueException(Type type, string property, object duplicateValue)
			: base(string.Format(Language.ExceptionDuplicateValue, type, property, duplicateValue))
		{
		}
	}

	[Serializable]
	public class FilePropertyMissingException : Exception
	{
		public FilePropertyMissingException(Type type, string property)
			: base(string.Format(Language.ExpectionMissingProperty, type, property))
		{
		}
	}
}
