/*
 * Runs FormMain end to end in screensaver and preview modes, reaching private members through the
 * Private reflection helper. Each test builds its form through Start and then steps frames, mouse
 * events or timers by hand. The config file is deleted around every test, so no test inherits
 * another's settings.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.DirectX;
using Xunit;

namespace DRATATIA.Tests
{
	/// <summary>The /s screensaver and the /p preview, through FormMain as Main and ShowScreenSaver join it.</summary>
	public class ScreenSaverTests : IDisposable
	{
		public ScreenSaverTests() { File.Delete(Config.get_config_name()); }
		public void Dispose() { File.Delete(Config.get_config_name()); }

		/// <summary>
		/// Writes the config before FormMain is constructed, so the form gets the chosen antialias
		/// and bloom settings. The test fails here if InitializeGraphics returns false.
		/// </summary>
		static FormMain Start(bool filters)
		{
			Config cfg = new Config();
			cfg.antialias_enable = filters;
			cfg.bloom_filter_enable = filters;
			cfg.write();
			FormMain form = new FormMain();
			Assert.True((bool)Private.Call(form, "InitializeGraphics"));
			form.InitializeSound();
			form.Show();
			return form;
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void FramesMoveTheBallsWithTheConfiguredFilters(bool filters)
		{
			using (FormMain form = Start(filters))
			{
				Scene scene = Private.Get<Scene>(form, "scene");
				Vector3 before = scene.GetBallPosition(0);
				form.Render();
				// Backdating last_tick by 3000 ms gives the second Render a long interval, so ball
				// 0 should have moved.
				Private.Set(form, "last_tick", Environment.TickCount - 3000);
				form.Render();
				Assert.NotEqual(before.X, scene.GetBallPosition(0).X);
			}
		}

		[Fact]
		public void CollidingBallsPlayTheEmbeddedSounds()
		{
			using (FormMain form = Start(false))
			{
				Assert.NotNull(Private.Get<object>(form, "SoundDevice"));
				Scene scene = Private.Get<Scene>(form, "scene");
				Array balls = Private.Get<Array>(scene, "balls");
				Private.Set(balls.GetValue(0), "position", new Vector3(0f, 1000f, 0f));
				Private.Set(balls.GetValue(0), "velocity", new Vector3(30f, 0f, 0f));
				Private.Set(balls.GetValue(1), "position", new Vector3(1900f, 1000f, 0f));
				int played = 0;
				scene.PlaySound += delegate { played++; };
				form.Render();
				Private.Set(form, "last_tick", Environment.TickCount - 5);
				form.Render();
				Assert.NotEqual(0, played);
			}
		}

		[Fact]
		public void AMouseMoveOfMoreThanTenPixelsEndsTheScreensaver()
		{
			FormMain form = Start(false);
			// the pointer resting over the new window has already given a first position
			Application.DoEvents();
			Private.Set(form, "active", false);
			Private.Call(form, "FormMain_MouseMove", form, new MouseEventArgs(MouseButtons.None, 0, 100, 100, 0));
			// This point is ten pixels from 100,100 on each axis, which is not more than ten, so
			// the form must stay open.
			Private.Call(form, "FormMain_MouseMove", form, new MouseEventArgs(MouseButtons.None, 0, 110, 90, 0));
			Application.DoEvents();
			Assert.True(form.Created);
			// This point is eleven pixels from 100,100 in X, so the form closes. DoEvents lets the
			// close be processed before Created is checked.
			Private.Call(form, "FormMain_MouseMove", form, new MouseEventArgs(MouseButtons.None, 0, 111, 100, 0));
			Application.DoEvents();
			Assert.False(form.Created);
		}

		[Fact]
		public void PreviewDrawsIntoThePaneUntilThePaneIsDestroyed()
		{
			Loop.OnThreadOfItsOwn(() => {
				Form host = new Form();
				Panel pane = new Panel();
				host.Controls.Add(pane);
				host.Show();
				FormMain preview = new FormMain(pane.Handle);
				Assert.NotNull(Private.Get<Bitmap>(preview, "preview_image"));
				// Calling the tick handler directly draws one preview frame without waiting for
				// the timer.
				Private.Call(preview, "timer1_Tick", preview, EventArgs.Empty);

				bool destroyed = false;
				Timer close = new Timer();
				close.Interval = 300;
				// Disposing the host destroys the pane that the preview draws into, which should
				// end Application.Run.
				close.Tick += delegate { close.Stop(); host.Dispose(); destroyed = true; };
				close.Start();
				Timer failsafe = new Timer();
				failsafe.Interval = 10000;
				// Ends the message loop if the preview never quits. The 9000 ms range shows the
				// run ended before this fired.
				failsafe.Tick += delegate { failsafe.Stop(); Application.ExitThread(); };
				failsafe.Start();
				Stopwatch run = Stopwatch.StartNew();
				Application.Run(preview);
				failsafe.Stop();
				Assert.True(destroyed);
				Assert.InRange(run.ElapsedMilliseconds, 0, 9000);
			});
		}
	}
}
