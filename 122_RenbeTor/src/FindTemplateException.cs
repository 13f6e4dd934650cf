/*
 * Defines an internal exception that only passes its message through to the base Exception.
 */
using System;

namespace RenbeTor
{
	internal class FindTemplateException : Exception
	{
		public FindTemplateException(string message)
			: base(message)
		{
		}
	}
}
