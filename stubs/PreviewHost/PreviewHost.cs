// Stand-in for the system's screensaver settings, the host of the /p preview: a form with a small
// pane whose handle goes to new FormMain(handle), as Main's /p branch hands it on, in this same
// process (under Mono a window cannot be made the child of another process's window). Closing the
// host, by hand or after the seconds given on the command line, destroys the pane, which ends the
// preview.
using System;
using System.Drawing;
using System.Windows.Forms;

static class PreviewHost
{
	[STAThread]
	static void Main(string[] args)
	{
		Form host = new Form();
		host.Text = "Preview host";
		host.ClientSize = new Size(200, 160);
		Panel pane = new Panel();
		pane.Bounds = new Rectangle(24, 24, 152, 112);
		host.Controls.Add(pane);
		host.Show();

		if (args.Length > 0)
		{
			Timer close = new Timer();
			close.Interval = int.Parse(args[0]) * 1000;
			close.Tick += delegate { close.Stop(); host.Close(); };
			close.Start();
		}
		DRATATIA.FormMain preview = new DRATATIA.FormMain(pane.Handle);
		// Opacity 0 hides no window under X without a compositing manager: this one is put out of sight.
		preview.StartPosition = FormStartPosition.Manual;
		preview.Location = new Point(-10000, -10000);
		Application.Run(preview);
	}
}
