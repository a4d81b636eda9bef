using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DirectX;
using Xunit;

namespace DRATATIA.Tests
{
	/// <summary>The /c settings dialog, through FormOptions as ShowOptions joins it.</summary>
	public class OptionsTests : IDisposable
	{
		FormOptions dlg;

		public OptionsTests() { File.Delete(Config.get_config_name()); }

		public void Dispose()
		{
			if (dlg != null) dlg.Dispose();
			File.Delete(Config.get_config_name());
		}

		FormOptions Open()
		{
			dlg = new FormOptions();
			dlg.ReadConfig();
			Assert.True(dlg.InitializeGraphics());
			return dlg;
		}

		/// <summary>Runs ShowOptions; once the dialog is up, whileOpen gets it and names the button that ends it.</summary>
		static void ShowOptions(Func<FormOptions, string> whileOpen)
		{
			Loop.OnThreadOfItsOwn(() => {
				Timer wait = new Timer();
				wait.Interval = 100;
				wait.Tick += delegate {
					FormOptions open = Application.OpenForms.OfType<FormOptions>().FirstOrDefault();
					if (open == null) return;
					wait.Stop();
					Private.Get<Button>(open, whileOpen(open)).PerformClick();
				};
				wait.Start();
				Private.Call(typeof(FormMain), "ShowOptions");
			});
		}

		[Fact]
		public void OkWritesTheControlsToConfigXmlAndCancelWritesNothing()
		{
			Config saved = new Config();
			saved.repeat_count = 7;
			saved.use_desktop = false;
			saved.ball_info[2] = BallInfo.GetPreset(8);
			saved.write();

			ShowOptions(open => {
				Assert.Equal(7, open.trackBarRepeatCount.Value);
				Assert.Equal(0, Private.Get<TabControl>(open, "tabControlFloorImage").SelectedIndex);
				GemControl gem3 = Private.Get<GemControl>(open, "gemControlGem3");
				Assert.Equal(24, gem3.trackBarRefractIndex.Value);
				open.trackBarBgBright.Value = 30;
				Private.Get<CheckBox>(open, "checkBoxFloorReflect").Checked = false;
				gem3.trackBarReflect.Value = 90;
				return "buttonOK";
			});

			Config back = Config.read();
			Assert.Equal(30, back.bg_bright);
			Assert.False(back.floor_reflect);
			Assert.Equal(7, back.repeat_count);
			Assert.False(back.use_desktop);
			Assert.Equal(0.9f, back.ball_info[2].reflect, 3);
			Assert.Equal(2.4f, back.ball_info[2].refract_index, 3);

			ShowOptions(open => {
				open.trackBarBgBright.Value = 60;
				return "buttonCancel";
			});
			Assert.Equal(30, Config.read().bg_bright);
		}

		[Fact]
		public void ThePreviewCameraFollowsTheSelectedGem()
		{
			Open();
			Private.Get<TabControl>(dlg, "tabControlGems").SelectedIndex = 2;
			for (int i = 0; i < 60; i++) Private.Call(dlg, "Render");
			Vector3 ball = Private.Get<Scene>(dlg, "scene").GetBallPosition(2);
			Vector3 camera = Private.Get<Camera>(dlg, "camera").position;
			Assert.True((camera - ball).Length() < 1f);
		}

		[Fact]
		public void SavedValuesOutsideTheSlidersAreClampedIntoThem()
		{
			Config saved = new Config();
			saved.repeat_count = 100;
			saved.reload_cycle = 0;
			saved.ball_info[0] = new BallInfo(new IColor(1, 2, 3), new IColor(4, 5, 6), 500f, -1f, 2f, 9f);
			saved.write();

			Open();

			Assert.Equal(32, dlg.trackBarRepeatCount.Value);
			Assert.Equal(1, Private.Get<NumericUpDown>(dlg, "numericUpDownReloadCycle").Value);
			GemControl gem1 = Private.Get<GemControl>(dlg, "gemControlGem1");
			Assert.Equal(100, gem1.trackBarSpecularPower.Value);
			Assert.Equal(0, gem1.trackBarReflect.Value);
			Assert.Equal(100, gem1.trackBarRefract.Value);
			Assert.Equal(30, gem1.trackBarRefractIndex.Value);
		}

		[Fact]
		public void APresetFillsTheSelectedGemOnly()
		{
			Open();
			GemControl gem1 = Private.Get<GemControl>(dlg, "gemControlGem1");
			GemControl gem2 = Private.Get<GemControl>(dlg, "gemControlGem2");
			int gem1Refract = gem1.trackBarRefract.Value;
			Private.Get<TabControl>(dlg, "tabControlGems").SelectedIndex = 1;

			Private.Call(dlg, "buttonMaterial_Click", Private.Get<Button>(dlg, "buttonGlass"), EventArgs.Empty);

			BallInfo glass = BallInfo.GetPreset(6);
			Assert.Equal(glass.diffuse.GetColor().ToArgb(), gem2.pictureBoxDiffuse.BackColor.ToArgb());
			Assert.Equal(80, gem2.trackBarRefract.Value);
			Assert.Equal(17, gem2.trackBarRefractIndex.Value);
			Assert.Equal(gem1Refract, gem1.trackBarRefract.Value);
		}

		[Fact]
		public void AFaceDraggedOntoAnotherSwapsWithIt()
		{
			Open();
			TextBox[] names = Private.Get<TextBox[]>(dlg, "SixImageTextBoxList");
			PictureBox[] thumbnails = Private.Get<PictureBox[]>(dlg, "SixImagePictureBoxList");
			string small = Files.Png("small.png", 8, 8, Color.Red);
			string large = Files.Png("large.png", 16, 16, Color.Blue);
			names[0].Text = small;
			names[5].Text = large;

			// pressed on the +X face, which the drag then carries onto the -Z face's panel
			Private.Call(dlg, "SixImage_MouseDown", thumbnails[0], new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			DataObject dragged = new DataObject(Private.Get<int>(dlg, "drag_index"));
			Private.Call(dlg, "SixImage_DragDrop", Private.Get<Panel>(dlg, "panelNegZ"),
				new DragEventArgs(dragged, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));

			Assert.Equal(large, names[0].Text);
			Assert.Equal(small, names[5].Text);
			Assert.Equal(16, thumbnails[0].Image.Width);
			Assert.Equal(8, thumbnails[5].Image.Width);
		}

		[Fact]
		public void DdsFloorAndCubeMapShowTheirThumbnails()
		{
			Open();
			Private.Get<TextBox>(dlg, "textBoxImageFile").Text = Files.Dds("floor.dds", 8, 4, Color.Green);
			Bitmap floor = (Bitmap)Private.Get<PictureBox>(dlg, "pictureBoxFloorImage").Image;
			Assert.Equal(8, floor.Width);
			Assert.Equal(Color.Green.ToArgb(), floor.GetPixel(3, 2).ToArgb());

			Color[] faces = { Color.Red, Color.Lime, Color.Blue, Color.Yellow, Color.Cyan, Color.Magenta };
			Private.Get<TextBox>(dlg, "textBoxCubeFile").Text = Files.Dds("cube.dds", 4, 4, faces);
			Bitmap cross = (Bitmap)Private.Get<PictureBox>(dlg, "pictureBoxCubeMap").Image;
			Assert.NotNull(cross);
			int cell = cross.Width / 4;
			Assert.Equal(Color.Red.ToArgb(), cross.GetPixel(2 * cell + cell / 2, cell + cell / 2).ToArgb());		// +X
			Assert.Equal(Color.Yellow.ToArgb(), cross.GetPixel(cell + cell / 2, 2 * cell + cell / 2).ToArgb());	// -Y
			Assert.Equal(Color.Magenta.ToArgb(), cross.GetPixel(3 * cell + cell / 2, cell + cell / 2).ToArgb());	// -Z
		}
	}
}
