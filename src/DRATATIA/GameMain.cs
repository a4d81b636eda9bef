/*
 * Copies the primary screen into a new Bitmap through Win32 interop. GetDC with a null window
 * handle yields the whole screen's device context. BitBlt with SRCCOPY then copies it pixel for
 * pixel, starting at the origin, into the bitmap's own device context.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DRATATIA
{
	internal class USER32
	{
		[DllImport("user32.dll", EntryPoint = "GetDC")]
		public static extern IntPtr GetDC(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);
	}

	internal class GDI32
	{
		public const int SRCCOPY = 0x00CC0020;
		[DllImport("gdi32.dll", EntryPoint = "BitBlt")]
		public static extern bool BitBlt(IntPtr hdcDst, int xDst, int yDst, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rasterOp);
	}

	internal class CPP
	{
		static public System.Drawing.Bitmap screen_capture() {
			System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(
				Screen.PrimaryScreen.Bounds.Width,
				Screen.PrimaryScreen.Bounds.Height);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
			// スクリーンの取得
			IntPtr hDesktop = IntPtr.Zero;
			IntPtr hScreenDC = USER32.GetDC(hDesktop);
			IntPtr hImageDC = g.GetHdc();
			// コピー
			GDI32.BitBlt(
				hImageDC,
				0,
				0,
				bmp.Width,
				bmp.Height,
				hScreenDC,
				0,
				0,
				GDI32.SRCCOPY);

			// Both device contexts are released before returning. The returned bitmap stays valid
			// and belongs to the caller, who must dispose it.
			g.ReleaseHdc(hImageDC);
			g.Dispose();
			USER32.ReleaseDC(hDesktop, hScreenDC);
			return bmp;
		}
	}
}
