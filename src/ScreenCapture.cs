/*
 * Copies screen pixels into a managed Bitmap through GDI. It takes the desktop window's device
 * context, creates a compatible memory DC and bitmap, blits the screen area into that bitmap, and
 * wraps the result with Image.FromHbitmap. CaptureRect copies a given rectangle, and
 * GetDesktopImage copies the primary screen from its origin. Both return null when the bitmap
 * cannot be created, and both release their GDI handles before returning.
 */
using System;
using System.Drawing;

namespace App
{
	public class ScreenCapture
	{
		public ScreenCapture()
		{
			// ctor
		}

		//////////////////////
		/// Creates an Image object containing a screen rectangle
		public static System.Drawing.Bitmap CaptureRect(Win32.Win32Struct.RECT iconRect)
		{
			// Right and Bottom are exclusive, so Left 10 and Right 42 give a width of 32 pixels.
			int nWidth = iconRect.Right - iconRect.Left; 
			int nHeight = iconRect.Bottom - iconRect.Top;

			IntPtr hDesk = Win32.Win32Windows.GetDesktopWindow();
			IntPtr hSrcDC = Win32.Win32Drawing.GetDC(hDesk); 
			IntPtr hMemDC = Win32.Win32Drawing.CreateCompatibleDC(hSrcDC); 
			// The bitmap is made compatible with the screen DC rather than the memory DC, because
			// a new memory DC holds only a 1x1 monochrome bitmap.
			IntPtr hBitmap = Win32.Win32Drawing.CreateCompatibleBitmap(hSrcDC, nWidth, nHeight);
			System.Drawing.Bitmap image = null;

			if (hBitmap != System.IntPtr.Zero)
			{
				IntPtr hOldBitmap = Win32.Win32Drawing.SelectObject(hMemDC, hBitmap);
				// The source point is the rectangle's top-left in screen coordinates, and the copy
				// lands at 0,0 in the memory bitmap.
				Win32.Win32Drawing.BitBlt(hMemDC, 0, 0, nWidth, nHeight, hSrcDC, iconRect.Left, iconRect.Top, Win32.Win32Class.SRCCOPY);
				// The original bitmap is selected back so that hBitmap is no longer held by the DC
				// when it is wrapped and then deleted.
				Win32.Win32Drawing.SelectObject(hMemDC, hOldBitmap);

				image = System.Drawing.Image.FromHbitmap(hBitmap);
				hOldBitmap = System.IntPtr.Zero;
			}

			// Clean up Win32 elements
			Win32.Win32Drawing.ReleaseDC(hDesk, hSrcDC);
			Win32.Win32Drawing.DeleteDC(hMemDC);
			// Deleting the HBITMAP leaves the returned image intact, because FromHbitmap builds
			// its own GDI+ bitmap.
			Win32.Win32Drawing.DeleteObject(hBitmap);

			hDesk = System.IntPtr.Zero;
			hSrcDC = System.IntPtr.Zero;
			hMemDC = System.IntPtr.Zero;
			hBitmap = System.IntPtr.Zero;

			// Let Common Language Runtime clean up the rest
			GC.Collect();

			// Return Bitmap
			return image;
		}

		////////////////////
		//// Used to capture the entire desktop
		public static System.Drawing.Bitmap GetDesktopImage()
		{
			IntPtr hSrcDC = Win32.Win32Drawing.GetDC(Win32.Win32Windows.GetDesktopWindow());   
			IntPtr hMemoryDC = Win32.Win32Drawing.CreateCompatibleDC(hSrcDC);   

			//current resolution width
			Win32.Win32Struct.SIZE sizeDesktop;
			// These metrics give the primary monitor's size, so other monitors fall outside the
			// capture.
			int nDesktopScreenWidth = Win32.Win32System.GetSystemMetrics((int)Win32.Win32Class.SystemMetric.SM_CXSCREEN);
			int nDesktopScreenHeight = Win32.Win32System.GetSystemMetrics((int)Win32.Win32Class.SystemMetric.SM_CYSCREEN);

			sizeDesktop.cx = nDesktopScreenWidth;
			sizeDesktop.cy = nDesktopScreenHeight;

			IntPtr hBitmap = Win32.Win32Drawing.CreateCompatibleBitmap(hSrcDC, sizeDesktop.cx, sizeDesktop.cy);
			System.Drawing.Bitmap image = null;

			if (hBitmap != System.IntPtr.Zero)
			{
				IntPtr hOldBitmap = Win32.Win32Drawing.SelectObject(hMemoryDC, hBitmap);
				// The copy starts at screen origin 0,0 and covers the full primary-screen size.
				Win32.Win32Drawing.BitBlt(hMemoryDC, 0, 0, sizeDesktop.cx, sizeDesktop.cy, hSrcDC, 0, 0, Win32.Win32Class.SRCCOPY);
				Win32.Win32Drawing.SelectObject(hMemoryDC, hOldBitmap);
				image = System.Drawing.Image.FromHbitmap(hBitmap);
			}

			// Clean up Win32 elements
			Win32.Win32Drawing.DeleteDC(hMemoryDC);
			Win32.Win32Drawing.ReleaseDC(Win32.Win32Windows.GetDesktopWindow(), hSrcDC);
			Win32.Win32Drawing.DeleteObject(hBitmap);

			// Let Common Language Runtime clean up the rest
			GC.Collect();

			// Return Bitmap
			return image;
		}

	}
}
