/*
 * Holds one log entry's message, stack text and Unity LogType; the second constructor copies those
 * three fields from another entry.
 */
using UnityEngine;

namespace MelriRia
{
	public class LogData
	{
		public string message;
		public string stack;
		public LogType type;

		public LogData(string message, string stack, LogType type)
		{
			this.message = message;
			this.stack = stack;
			this.type = type;
		}

		public LogData(LogData other)
		{
			this.message = other.message;
			this.stack = other.stack;
			this.type = other.type;
		}
	}
}
