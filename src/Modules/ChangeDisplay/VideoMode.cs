using System;
using Win32;

namespace App.Modules.ChangeDisplay
{
	/// <summary>
	/// The display's modes: sizes, frequencies and colour depths.
	/// </summary>
	public class VideoMode
	{
		private const string m_traceArea = "VideoMode";

		/// <summary>
		/// 1-based rows of width, height, depth (bits per pixel), frequency.
		/// </summary>
		private static int[,] m_videoModes = new int[1, 4];
		private static int m_videoModesEnd = 0;

		// The user's own mode, put back on the next press.
		private static Win32Struct.DEVMODE m_userMode;

		/// <summary>
		/// Reads the display's modes.
		/// </summary>
		public static void GetVideoModes()
		{
			Win32Struct.DEVMODE lMode = NewDevMode();
			int lCount = 0;
			while (Win32System.EnumDisplaySettings(null, lCount, ref lMode)) lCount++;
			m_videoModes = new int[lCount + 1, 4];
			for (int i = 0; i < lCount; i++)
			{
				Win32System.EnumDisplaySettings(null, i, ref lMode);
				m_videoModes[i + 1, 0] = lMode.dmPelsWidth;
				m_videoModes[i + 1, 1] = lMode.dmPelsHeight;
				m_videoModes[i + 1, 2] = lMode.dmBitsPerPel;
				m_videoModes[i + 1, 3] = lMode.dmDisplayFrequency;
			}
			m_videoModesEnd = lCount;
			Tracing.TraceAdd(m_traceArea, "GetVideoModes: " + m_videoModesEnd + " modes");
		}

		/// <summary>
		/// The screen sizes ("1024 x 768"), sorted, without repeats, from sizes[1].
		/// </summary>
		public static void GetScreenSizes(ref string[] sizes, ref int sizesEnd)
		{
			sizes = new string[m_videoModesEnd + 1];
			for (int i = 1; i < m_videoModesEnd + 1; i++)
				sizes[i] = ScreenSize(i);
			Arrays1D.SortString(1, m_videoModesEnd, ref sizes);
			sizesEnd = m_videoModesEnd;
			Arrays1D.RemoveDuplicates(ref sizes, ref sizesEnd);
		}

		/// <summary>
		/// The frequencies of the screen size, sorted, without repeats, from freqs[1].
		/// </summary>
		public static void GetVideoFreqs(string screenSize, ref int[] freqs, ref int freqsEnd)
		{
			freqs = new int[m_videoModesEnd + 1];
			freqsEnd = 0;
			for (int i = 1; i < m_videoModesEnd + 1; i++)
				if (ScreenSize(i) == screenSize)
					freqs[++freqsEnd] = m_videoModes[i, 3];
			Arrays1D.SortNumber(1, freqsEnd, ref freqs);
			Arrays1D.RemoveDuplicatesNumber(ref freqs, ref freqsEnd);
		}

		/// <summary>
		/// The colour depths of the screen size at the frequency, sorted, without repeats, from
		/// depths[1].
		/// </summary>
		public static void GetVideoDepths(string screenSize, int freq, ref int[] depths, ref int depthsEnd)
		{
			depths = new int[m_videoModesEnd + 1];
			depthsEnd = 0;
			for (int i = 1; i < m_videoModesEnd + 1; i++)
				if (ScreenSize(i) == screenSize && m_videoModes[i, 3] == freq)
					depths[++depthsEnd] = m_videoModes[i, 2];
			Arrays1D.SortNumber(1, depthsEnd, ref depths);
			Arrays1D.RemoveDuplicatesNumber(ref depths, ref depthsEnd);
		}

		/// <summary>
		/// The "display" action: switches to the desktop page's mode (and layout), or back.
		/// </summary>
		public static void ToggleDisplay()
		{
			Tracing.TraceAdd(m_traceArea, "ToggleDisplay: DisplayMode " + AppGlobal.Run.DisplayMode);
			if (AppGlobal.Run.DisplayMode == "off")
			{
				m_userMode = NewDevMode();
				Win32System.EnumDisplaySettings(null, Win32System.ENUM_CURRENT_SETTINGS, ref m_userMode);
				// What the page leaves unchosen keeps the current value.
				Win32Struct.DEVMODE lMode = m_userMode;
				string[] lSize = AppSettings.ScreenSize.Split('x');
				if (lSize.Length == 2)
				{
					lMode.dmPelsWidth = Convert.ToInt32(lSize[0].Trim());
					lMode.dmPelsHeight = Convert.ToInt32(lSize[1].Trim());
				}
				if (AppSettings.VideoFreq > 0) lMode.dmDisplayFrequency = AppSettings.VideoFreq;
				if (AppSettings.VideoDepth > 0) lMode.dmBitsPerPel = AppSettings.VideoDepth;
				// A refused mode changes nothing else: the layout and DisplayMode stay as they are.
				if (ChangeMode(lMode) != Win32System.DISP_CHANGE_SUCCESSFUL) return;
				if (AppSettings.IncludeDesktopLayout)
					DesktopIcons.UseSavedLayout();
				AppGlobal.Run.DisplayMode = "on";
			}
			else
			{
				ChangeMode(m_userMode);
				DesktopIcons.RestoreUserLayout();
				AppGlobal.Run.DisplayMode = "off";
			}
		}

		private static int ChangeMode(Win32Struct.DEVMODE mode)
		{
			mode.dmFields = Win32System.DM_PELSWIDTH | Win32System.DM_PELSHEIGHT | Win32System.DM_BITSPERPEL | Win32System.DM_DISPLAYFREQUENCY;
			int lResult = Win32System.ChangeDisplaySettings(ref mode, 0);
			Tracing.TraceAdd(m_traceArea, "ChangeDisplaySettings " + mode.dmPelsWidth + " x " + mode.dmPelsHeight + ", " + mode.dmBitsPerPel + " bits, " + mode.dmDisplayFrequency + " Hz: " + lResult);
			return lResult;
		}

		private static string ScreenSize(int mode)
		{
			return m_videoModes[mode, 0] + " x " + m_videoModes[mode, 1];
		}

		private static Win32Struct.DEVMODE NewDevMode()
		{
			Win32Struct.DEVMODE lMode = new Win32Struct.DEVMODE();
			lMode.dmSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(typeof(Win32Struct.DEVMODE));
			return lMode;
		}
	}
}
