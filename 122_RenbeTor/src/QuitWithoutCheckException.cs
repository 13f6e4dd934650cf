/*
 * Defines an internal exception without a message or data, so only its type identifies it when
 * caught.
 */
using System;

namespace RenbeTor
{
	internal class QuitWithoutCheckException : Exception
	{
		public QuitWithoutCheckException()
		{
		}
	}
}
