using System;
using System.Windows.Forms;

/// <summary>
/// NativeWindow を実装する MyNativeWindow クラス。
/// </summary>
public class MyNativeWindow : NativeWindow
{
	public MyNativeWindow(IntPtr parent)
	{
		CreateParams cp = new CreateParams();
		// Empty rather than null: Mono's X11 driver cannot set a null window title.
		cp.Caption = "";
		cp.ClassName = null;
		cp.X = 0;
		cp.Y = 0;
		cp.Height = 0;
		cp.Width = 0;
		cp.Parent = parent;
		// The style is WS_CHILD with zero size, so the window stays hidden and is destroyed along
		// with its parent.
		cp.Style = WM_MESSAGE.WS_CHILD;

		this.CreateHandle(cp);
	}

	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
			// Any close or destroy message, including the parent's teardown reaching this child,
			// ends the application.
			case WM_MESSAGE.WM_DESTROY:
			case WM_MESSAGE.WM_CLOSE:
			case WM_MESSAGE.WM_QUIT:
			case WM_MESSAGE.WM_NCDESTROY:
				Application.Exit();
				break;
		}
		
		// Default handling still runs after Exit so the handle is released normally.
		base.WndProc (ref m);
	}
}
