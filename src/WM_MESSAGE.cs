using System.Windows.Forms;
using Microsoft.DirectX;

// Summary:
//     Contains the Win32 message ids.
public struct WM_MESSAGE
{

    // Summary:
    //     The WS_CHILD window style creates a child window. Cannot be used with the
    //     WS_POPUP style. Same as the WS_CHILDWINDOW style.
    public const int WS_CHILD = 0x40000000;
    //
    // Summary:
    //     The WS_VISIBLE window style creates a window that is initially visible.
    public const int WS_VISIBLE = 0x10000000;
    /// <summary>
    /// WParam is nonzero when the application gains activation and zero when it loses it.
    /// </summary>
    public const int WM_ACTIVATEAPP = 0x001c;
    public const int WM_DESTROY = 0x0002;
    public const int WM_NCDESTROY = 0x0082;
    public const int WM_CLOSE = 0x0010;
    public const int WM_QUIT = 0x0012;

    /// <summary>
    /// Compared against Message.Msg in a window procedure; SC_SCREENSAVE arrives in WParam of this
    /// message, and returning without calling the base handler suppresses the screen saver.
    /// </summary>
    public const int WM_SYSCOMMAND = 0x0112;
    public const int SC_SCREENSAVE = 0xf140;

}
