/*
 * Collects Unity log messages into a bounded in-memory history and passes each one on to
 * registered listeners. The lazily created shared instance registers logHandler as Unity's log
 * callback when it is built, so every message Unity logs raises onMessageLogged. Its first
 * subscriber, addLogToListOfLogs, records the entry and drops the oldest once the cap is passed.
 * The Log methods go through Unity's Debug calls while shouldLog is set, and those messages come
 * back through the same callback; otherwise they raise the event directly with "N/A" as the stack.
 * The history can be read back as a new list or as one formatted string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;

namespace MelriRia
{
	public class LogManager
	{
		/// <summary>
		/// Upper bound on the history: adding the 201st entry removes the first, so the list never
		/// holds more than 200.
		/// </summary>
		public static readonly int MAX_NUMBER_OF_LOGS = 200;

		private List<LogData> recentLogs;

		public static LogManager instance;

		private event Action<string, string, LogType> onMessageLogged;

		/// <summary>
		/// Private, so the only way to get an instance is sharedManager. addLogToListOfLogs is
		/// subscribed here, before any action passed to RegisterForLogs, so an entry is stored
		/// before external listeners run.
		/// </summary>
		private LogManager()
		{
			recentLogs = new List<LogData>();
			Application.RegisterLogCallback(logHandler);
			onMessageLogged += addLogToListOfLogs;
		}

		public static LogManager sharedManager
		{
			get
			{
				// Created on first access with no locking.
				if (instance == null)
				{
					instance = new LogManager();
				}
				return instance;
			}
		}

		private bool shouldLog = true;

		public void RegisterForLogs(Action<string, string, LogType> action)
		{
			onMessageLogged += action;
		}

		public void deregisterForLogs(Action<string, string, LogType> action)
		{
			onMessageLogged -= action;
		}

		private void logHandler(string name, string stack, LogType type)
		{
			var st = new System.Diagnostics.StackTrace();
			// Raising the event runs the history recorder and then each registered listener, in
			// subscription order.
			onMessageLogged(name, stack, type);
		}

		private void addLogToListOfLogs(string name, string stack, LogType type)
		{
			recentLogs.Add(new LogData(name, stack, type));
			// Removing from the front keeps the newest entries: with 200 stored, a new one makes
			// 201 and index 0 is dropped.
			if (recentLogs.Count > MAX_NUMBER_OF_LOGS)
			{
				recentLogs.RemoveAt(0);
			}
		}

		public List<LogData> getRecentLogs()
		{
			// A new list of new LogData objects built from each entry, so callers can add to or
			// clear it without touching the history.
			List<LogData> logs = new List<LogData>();
			for (int i = 0; i < recentLogs.Count; i++)
			{
				logs.Add(new LogData(recentLogs[i]));
			}
			return logs;
		}

		public string getLogsAsString()
		{
			var logs = new StringBuilder();
			for (int i = 0; i < recentLogs.Count; i++)
			{
				appendLogToStringBuilder(logs, recentLogs[i], i + 1);
			}

			return logs.ToString();
		}

		private void appendLogToStringBuilder(StringBuilder stringBuilder, LogData data, int logNumber)
		{
			string logString;
			// Exceptions, errors and warnings carry their stack trace; every other type writes
			// only the type and message, each followed by a blank line.
			if (data.type == LogType.Exception || data.type == LogType.Error || data.type == LogType.Warning)
			{
				logString = string.Format("{0}:  {1}\nstack trace:\n{2}\n\n", data.type.ToString(), data.message, data.stack);
			}
			else
			{
				logString = string.Format("{0}:  {1}\n\n", data.type.ToString(), data.message);
			}
			stringBuilder.Append(logString);
		}

		/// <summary>
		/// When shouldLog is set, the message reaches the history only through the Unity callback;
		/// otherwise it is passed straight to the event with no stack. On that second path message
		/// must not be null, because ToString is called on it.
		/// </summary>
		public void Log(System.Object message)
		{
			if (shouldLog)
			{
				UnityEngine.Debug.Log(message);
			}
			else
			{
				onMessageLogged(message.ToString(), "N/A", LogType.Log);
			}
		}

		public void LogError(System.Object message)
		{

			if (shouldLog)
			{
				UnityEngine.Debug.LogError(message);
			}
			else
			{
				onMessageLogged(message.ToString(), "N/A", LogType.Error);
			}

		}

		public void LogWarnning(System.Object message)
		{

			if (shouldLog)
			{
				UnityEngine.Debug.LogWarning(message);
			}
			else
			{
				onMessageLogged(message.ToString(), "N/A", LogType.Warning);
			}

		}

		/// <summary>
		/// The context object is only handed to Unity; the direct path records the message alone.
		/// </summary>
		public void LogWarnning(System.Object message, UnityEngine.Object obj)
		{
			if (shouldLog)
			{
				UnityEngine.Debug.LogWarning(message, obj);
			}
			else
			{
				onMessageLogged(message.ToString(), "N/A", LogType.Warning);
			}
		}
	}
}
