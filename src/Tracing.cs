using System;
using System.Diagnostics;
using System.IO;

namespace App
{
	/// <summary>
	/// Program trace: each line goes to a ring of the last lines in memory (for the error report),
	/// to the debug window and, with TraceToFile, to tracelog.txt beside the exe.
	/// </summary>
	public class Tracing
	{
		public static bool ToMemory = false;
		public static bool ToDebugWindow = false;
		public static bool ToLogFile = false;

		private const int m_memorySize = 256;
		private static string[] m_memory = new string[m_memorySize];
		private static int m_memoryNext = 0;
		private static int m_memoryCount = 0;
		private static StreamWriter m_logFile = null;
		private static readonly object m_lock = new object();

		/// <summary>
		/// Opens the log file when ToLogFile is set and marks the start of the trace.
		/// </summary>
		public static void TraceBegin()
		{
			if (ToLogFile && m_logFile == null)
			{
				m_logFile = new StreamWriter(Path.Combine(AppGlobal.Run.AppFileRoot, "tracelog.txt"), false);
				m_logFile.AutoFlush = true;
			}
			TraceAdd("Tracing", "trace begin");
		}

		public static void TraceAdd(string area, string text)
		{
			string lLine = DateTime.Now.ToString("HH:mm:ss.fff") + " " + area + ": " + text;
			lock (m_lock)
			{
				if (ToMemory)
				{
					m_memory[m_memoryNext] = lLine;
					m_memoryNext = (m_memoryNext + 1) % m_memorySize;
					if (m_memoryCount < m_memorySize) m_memoryCount++;
				}
				if (ToDebugWindow)
					Debug.WriteLine(lLine);
				if (m_logFile != null)
					m_logFile.WriteLine(lLine);
			}
		}

		/// <summary>
		/// Marks the end of the trace and closes the log file.
		/// </summary>
		public static void TraceEnd()
		{
			TraceAdd("Tracing", "trace end");
			lock (m_lock)
			{
				if (m_logFile != null)
				{
					m_logFile.Close();
					m_logFile = null;
				}
			}
		}

		/// <summary>
		/// The lines kept in memory, oldest first, one per line.
		/// </summary>
		public static string DumpArrayToString()
		{
			System.Text.StringBuilder lSb = new System.Text.StringBuilder();
			lock (m_lock)
			{
				int lFirst = (m_memoryNext - m_memoryCount + m_memorySize) % m_memorySize;
				for (int i = 0; i < m_memoryCount; i++)
					lSb.Append(m_memory[(lFirst + i) % m_memorySize]).Append("\r\n");
			}
			return lSb.ToString();
		}
	}
}
