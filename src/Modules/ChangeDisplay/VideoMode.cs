using System;

namespace App.Modules.ChangeDisplay
{
	/// <summary>
	/// The display's modes: sizes, frequencies and colour depths.
	/// </summary>
	public class VideoMode
	{
		public static void GetVideoModes()
		{
			throw new NotImplementedException("issue 8: VideoMode.GetVideoModes");
		}

		public static void GetScreenSizes(ref string[] sizes, ref int sizesEnd)
		{
			throw new NotImplementedException("issue 8: VideoMode.GetScreenSizes");
		}

		public static void GetVideoFreqs(string screenSize, ref int[] freqs, ref int freqsEnd)
		{
			throw new NotImplementedException("issue 8: VideoMode.GetVideoFreqs");
		}

		public static void GetVideoDepths(string screenSize, int freq, ref int[] depths, ref int depthsEnd)
		{
			throw new NotImplementedException("issue 8: VideoMode.GetVideoDepths");
		}

		/// <summary>
		/// The "display" action: switches to the desktop page's mode (and layout), or back.
		/// </summary>
		public static void ToggleDisplay()
		{
			throw new NotImplementedException("issue 8: VideoMode.ToggleDisplay");
		}
	}
}
