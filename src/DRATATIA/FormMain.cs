/*
 * Runs the program as a screensaver, choosing its mode in Main from the first argument: full
 * screen, a preview inside a given window, or the options dialog. In full screen the form captures
 * the desktop, reads the config, creates a Direct3D device and optional DirectSound buffers, then
 * calls Render and DoEvents in a loop until the form is gone. Each frame measures elapsed
 * milliseconds, moves the camera towards the balls' centre, updates the scene and hands drawing to
 * FormOptions.DrawFrame. The preview mode only paints an embedded bitmap into the parent window on
 * a timer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectSound;

namespace DRATATIA
{
	public partial class FormMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Only the parameterless constructor reads the config, and the methods that use it are
		/// only reached from ShowScreenSaver, which uses that constructor.
		/// </summary>
		Config cfg = null;
		IntPtr parentWindow = IntPtr.Zero;
		MyNativeWindow nw = null;
		Graphics pg = null;
		Bitmap preview_image = null;
		/// <summary>
		/// Captured before the form is shown; LoadFloorImage gets it as the floor source.
		/// </summary>
		Bitmap desktop = null;
		Sound[] sound = new Sound[2];
		Microsoft.DirectX.DirectSound.Device SoundDevice = null;
		
		// Direct3Dオブジェクト

		PresentParameters presentParams = new PresentParameters();
		Microsoft.DirectX.Direct3D.Device device = null;
		Texture back_frame_buffer = null;
		Surface back_depth_surface = null;

		Scene scene = new Scene();
		Filter filter = new Filter();
		Camera camera = new Camera();

		/// <summary>
		/// -1 means no frame has been drawn yet, so the first frame gets an elapsed time of 0.
		/// </summary>
		int last_tick = -1;
		int last_image_tick = 0;

		/// <summary>
		/// Phase accumulator for the camera distance, in units of 1/65536 of a cycle; only its low
		/// 16 bits are used.
		/// </summary>
		int distance_cnt = 0;

		float fps = 0;
		int fps_tick_acc = 0;
		int fps_tick_cnt = 0;

		/// <summary>
		/// Mouse position at the first MouseMove, which later moves are measured against.
		/// </summary>
		int start_x;
		int start_y;
		bool active = false;
		/// <summary>
		/// Set on the first close or destroy message so WndProc calls Application.Exit only once.
		/// </summary>
		bool exiting = false;

		public FormMain()
		{
			InitializeComponent();
			
			// The desktop image is taken here, while no form of this program is on screen yet.
			desktop = CPP.screen_capture();
			cfg = Config.read();

			scene.PlaySound += new EventHandler(scene_PlaySound);

			WindowState = FormWindowState.Maximized;
			BringToFront();	//前面に押し出す
			TopMost = true;

			//マウス／キーボード関係

			//マウスクリックで終了
			MouseDown += new MouseEventHandler(FormMain_MouseDown);
			//マウス移動
			MouseMove+=new MouseEventHandler(FormMain_MouseMove);
			//キー入力
			KeyDown += new KeyEventHandler(FormMain_KeyDown);

			// Every exit handler shows the cursor again before calling Application.Exit.
			Cursor.Hide();

			// Starts the first floor-image reload period that Render measures.
			last_image_tick = Environment.TickCount;
		}

		/// <summary>
		/// configure preview
		/// </summary>
		/// <param name="parent"></param>
		public FormMain(IntPtr parent)
		{
			//
			// 必要に応じて、以下のフィールドを初期化してください
			//
			cfg = null;
			parentWindow = IntPtr.Zero;
			nw = null;
			pg = null;
			preview_image = null;
			desktop = null;

			sound = new Sound[2];

			SoundDevice = null;

			// Direct3Dオブジェクト

			presentParams = new PresentParameters();
			device = null;
			back_frame_buffer = null;
			back_depth_surface = null;

			scene = new Scene();
			filter = new Filter();
			camera = new Camera();

			last_tick = -1;
			distance_cnt = 0;

			fps = 0;
			fps_tick_acc = 0;
			fps_tick_cnt = 0;

			active = false;
			
			InitializeComponent();
			
			// The form stays invisible; the preview is drawn straight into the parent window
			// through pg.
			Opacity = 0;

			parentWindow = parent;
			nw = new MyNativeWindow(parentWindow);

			// Called directly so pg and preview_image exist before the first timer tick uses them.
			OnResize(EventArgs.Empty);

			// No Interval is set, so the WinForms default of 100 ms applies.
			timer1.Start();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if (parentWindow != IntPtr.Zero)
			{
				// Stretches the bitmap over the whole visible area of the parent window.
				pg.DrawImage(preview_image, pg.VisibleClipBounds);
			}
		}

		protected override void OnResize(EventArgs ea)
		{
			if (parentWindow == IntPtr.Zero)
			{
				return;
			}

			if( pg!=null )
				pg.Dispose();
			if( preview_image!=null )
				preview_image.Dispose();
			pg = Graphics.FromHwnd( parentWindow );
			// Loaded as an embedded resource named relative to FormMain's namespace.
			preview_image = new Bitmap(GetType(), "preview.bmp");
			
			base.OnResize(ea);
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			//
			// ウィンドウの破棄・終了メッセージでアプリケーションを終了させる
			//
			// Mono's Application.Exit closes each form with WM_CLOSE, which arrives here again: from
			// then on the default handling closes the window.
			if ((m.Msg == WM_MESSAGE.WM_NCDESTROY || m.Msg == WM_MESSAGE.WM_CLOSE || m.Msg == WM_MESSAGE.WM_QUIT || m.Msg == WM_MESSAGE.WM_DESTROY) && !exiting)
			{
				// The message that starts shutdown is swallowed; later ones reach base.WndProc
				// because exiting is now set.
				exiting = true;
				System.Windows.Forms.Application.Exit();
				return;
			}
			if (m.Msg == WM_MESSAGE.WM_SYSCOMMAND)
			{
				// SC_SCREENSAVE は無効化
				if ((int)m.WParam == WM_MESSAGE.SC_SCREENSAVE)
				{
					// Swallowing SC_SCREENSAVE keeps the system from starting a screensaver while
					// this one runs.
					m.Result = (IntPtr)1;	//HANDLED
					return;
				}
			}
		
			base.WndProc (ref m);
		}
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( pg!=null )
				pg.Dispose();
			if( nw!=null )
				nw.DestroyHandle();

			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。 
		/// このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.ClientSize = new System.Drawing.Size(800, 600);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FormMain";
			this.ShowInTaskbar = false;
			this.Text = "main";
		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			//
			// 起動条件により各処理へ分岐をさせる。
			//
			// 設定中画面表示：		/c:hhhh	 hwnd
			//						/c		親Window無し
			// プレビュー表示：		/p		hwnd	親Window表示
			// フルスクリーン：		/s		xx		フルスクリーン表示
			//
			if (args.Length > 0)
			{
				//
				// フルスクリーン表示
				//
				if (args[0].ToLower() == "/s")
				{
					ShowScreenSaver();
				}
				//
				// プレビュー表示
				//
				else if (args[0].ToLower() == "/p")
				{
					// The window handle arrives as decimal text; parsing as uint and widening to
					// long keeps handles above int.MaxValue intact.
					IntPtr hwnd = new IntPtr((long)uint.Parse(args[1]));
					if (hwnd != IntPtr.Zero)
						Application.Run(new FormMain(hwnd));
				}
				//
				// オプション表示
				//
				else if (args[0].ToLower().Trim().Substring(0, 2) == "/c")
				{
					ShowOptions();
				}
				else
				{
					MessageBox.Show("コマンド ライン引数が無効です :" + string.Join(" ", args)
						, "コマンド ライン引数が無効です。"
						, MessageBoxButtons.OK
						, MessageBoxIcon.Error
					);
				}
			}
			else
			{
				//
				// フルスクリーン表示
				//
				ShowScreenSaver();
			}
		}

		private static void ShowScreenSaver()
		{
			using (FormMain form = new FormMain())
			{
				if (!form.InitializeGraphics())
				{
					MessageBox.Show("DirectXの初期化に失敗しました。");
					return;
				}
				
				form.InitializeSound();

				form.Show();

				// Created becomes false once the form is closed, which ends the loop and disposes
				// the form.
				while (form.Created)
				{
					form.Render();
					Application.DoEvents();
				}
			}
		}

		private static void ShowOptions()
		{
			FormOptions dlg = new FormOptions();

			dlg.ReadConfig();

			if (!dlg.InitializeGraphics())
			{
				MessageBox.Show("DirectXの初期化に失敗しました。");
				dlg.Dispose();
				return;
			}

			DialogResult result = dlg.ShowDialog();
			if (result == DialogResult.OK)
			{
				dlg.WriteConfig();
			}

			dlg.Dispose();
		}

		/// <summary>
		/// A failure anywhere leaves SoundDevice null, which PlaySound and StopSound treat as sound
		/// turned off.
		/// </summary>
		public void InitializeSound()
		{
			if (!cfg.sound_enable)
			{
				return;
			}

			try
			{
				SoundDevice = new Microsoft.DirectX.DirectSound.Device();
				SoundDevice.SetCooperativeLevel(this, CooperativeLevel.Priority);
				sound[0] = new Sound(SoundDevice, "hit.wav");
				sound[1] = new Sound(SoundDevice, "bounce.wav");
			}
			catch(Exception)
			{
				SoundDevice = null;
			}
		}

		void PlaySound(int type, int volume)
		{
			if (SoundDevice == null)
			{
				return;
			}
			if (type < 0 || type >= sound.Length)
			{
				return;
			}
			int dsv;
			// DirectSound volume is in hundredths of a decibel, with -10000 as silence: volume 50
			// gives -5000, 100 gives 0, and 150 gives 5000, which is clamped to 0.
			dsv = -10000 + 10000 * volume / 100;
			if (dsv < -10000)
				dsv = -10000;
			else if (dsv > 0)
				dsv = 0;
			// Muted, stopped and rewound so a sound that is still playing starts again from its
			// beginning at the new volume.
			sound[type].SecondBuffer.Volume = -10000;
			sound[type].SecondBuffer.Stop();
			sound[type].SecondBuffer.SetCurrentPosition(0);
			sound[type].SecondBuffer.Volume = dsv;
			sound[type].SecondBuffer.Play(0, BufferPlayFlags.Default);
		}

		void StopSound()
		{
			if (SoundDevice == null)
			{
				return;
			}
			for (int i = 0; i < sound.Length; ++i)
			{
				sound[i].SecondBuffer.Stop();
			}
		}

		void scene_PlaySound(object sender, EventArgs e)
		{
			// The Scene raises PlaySound with SeEventArgs; any other argument type would make this
			// cast throw.
			Scene.SeEventArgs ea = (Scene.SeEventArgs)e;

			PlaySound(ea.type, ea.volume);
		}

		private bool InitializeGraphics()
		{
			try
			{
				presentParams.Windowed = true;
				presentParams.SwapEffect = SwapEffect.Discard;

				if (device != null) device.Dispose();
				device = new Microsoft.DirectX.Direct3D.Device(0, DeviceType.Hardware, this, CreateFlags.SoftwareVertexProcessing, presentParams);

				// The device gets no depth surface of its own; OnResetDevice creates one that
				// matches the offscreen texture.
				device.DepthStencilSurface = null;

				device.DeviceReset += new System.EventHandler(this.OnResetDevice);
				// Called once directly so first-time setup and later device resets run the same
				// code.
				OnResetDevice(device, null);

				return true;
			}
			catch (DirectXException)
			{
				return false;
			}
		}

		public void OnResetDevice(object sender, EventArgs e)
		{
			try
			{
				//キャストだよ。
				Microsoft.DirectX.Direct3D.Device dev = (Microsoft.DirectX.Direct3D.Device)sender;
				//遅延バッファを生成する。クライアント領域の大きさに対して2の乗数の倍の大きさに
				int bw, bh, x, y;
				// Picks the smallest power of two not below 70% of the client size: a 1920x1080
				// client gives 1344 (log2 about 10.4, so 11, 2048 wide) and 756 (log2 about 9.6,
				// so 10, 1024 high).
				x = (int)Math.Ceiling(Math.Log(ClientSize.Width * 0.7, 2));	//横方向の表示サイズに余裕をもって
				y = (int)Math.Ceiling(Math.Log(ClientSize.Height * 0.7, 2));	//縦方向の表示サイズに余裕をもって
				bw = 1 << x;
				bh = 1 << y;

				// フレームバッファ(テクスチャ)の作成
				if (back_frame_buffer != null)
				{
					// The old texture and depth surface are released before new ones are created
					// at the current size.
					back_frame_buffer.Dispose();
				}
				back_frame_buffer = new Texture(dev,
					bw,										//横幅
					bh,										//たて高さ
					1,										//レベル
					Usage.RenderTarget,						//利用方法
					Format.A8R8G8B8,						//アルファ付で８ビット
					Pool.Default);							//リソースの格納先

				// 深度バッファ(サーフェイス)の作成
				if (back_depth_surface != null)
				{
					back_depth_surface.Dispose();
				}
				back_depth_surface =
					dev.CreateDepthStencilSurface(
						bw,								//横幅
						bh,								//高さ
						DepthFormat.D24S8,				//深度フォーマット
						MultiSampleType.None,			//サンプリングタイプ
						0,								//マルチサンプリングの品質レベル
						true							//ディスカード
				);
				
				if (scene != null)
				{
					scene.ResetDevice(dev);
					scene.LoadFloorImage(dev
						, cfg.use_desktop ? null : cfg.floor_image
						, desktop
					);
					if (!cfg.use_six_image)
					{
						scene.LoadCubeImage(dev, cfg.cube_image);
					}
					else
					{
						scene.LoadCubeImage(dev, cfg.six_image);
					}
					// The scene has four balls, set from cfg.ball_info entries 0 to 3.
					for (int i = 0; i < 4; ++i)
					{
						BallInfo info = cfg.ball_info[i];

						scene.SetBall(i,
							info.diffuse.GetColor()
							, info.specular.GetColor()
							, info.specular_power
							, info.reflect
							, info.refract
							, info.refract_index
						);
					}
					scene.repeat_count = cfg.repeat_count;
					// Percent settings become factors, so 100 becomes 1.0.
					scene.bg_bright = cfg.bg_bright / 100f;
					scene.floor_bright = cfg.floor_bright / 100f;
					scene.floor_reflect = cfg.floor_reflect;
				}
				// The filter only gets its buffers when antialiasing or bloom is on.
				if (cfg.antialias_enable || cfg.bloom_filter_enable)
				{
					if (filter != null)
					{
						filter.ResetDevice(dev, bw, bh);
					}
				}
			}
			catch (DirectXException)
			{
				// Any failure while rebuilding resources ends the process with exit code -1.
				Environment.Exit(-1);
			}
			catch (Exception)
			{
				Environment.Exit(-1);
			}
		}

		/// <summary>
		/// One frame of the screensaver: the balls move, the camera follows their centre, and the
		/// scene is drawn as FormOptions draws its preview.
		/// </summary>
		public void Render()
		{
			if (device == null)
			{
				return;
			}

			try
			{
				// 経過時間を測る（最初のフレームは0）
				int t_new = Environment.TickCount;
				int t = (last_tick < 0) ? 0 : (t_new - last_tick);
				last_tick = t_new;

				// 床画像の自動リロード（周期は分）
				if (cfg.reload_enable && t_new - last_image_tick >= cfg.reload_cycle * 60000)
				{
					last_image_tick = t_new;
					scene.LoadFloorImage(device
						, cfg.use_desktop ? null : cfg.floor_image
						, desktop
					);
				}

				// カメラは４つの玉の中心へ寄っていく
				Vector3 center = new Vector3();
				for (int i = 0; i < 4; ++i)
				{
					center += scene.GetBallPosition(i) * 0.25f;
				}
				// Each frame closes 20% of the gap to the centre, so the step per second grows
				// with the frame rate.
				camera.position = camera.position * 0.8f + center * 0.2f;

				// カメラの移動
				camera.ry += t * 0x10000 / 1000 / 60;

				// カメラの距離（30秒周期で4000～6000）
				distance_cnt += t * 0x10000 / 1000 / 30;
				// One sine cycle every 30 s swings the distance between 4000 and 6000; t = 16 ms
				// advances the phase by 34.
				camera.distance = (float)(5000 + 1000 * Math.Sin((distance_cnt & 0xFFFF) * 2 * Math.PI / 0x10000));

				// プロジェクション行列の設定
				camera.pers = Matrix.PerspectiveFovLH(
					camera.gakaku * (float)Math.PI / 180.0f,
					(float)ClientSize.Width / (float)ClientSize.Height,
					camera.z_near,
					camera.z_far);
				device.Transform.Projection = camera.pers;

				// カメラの行列を計算
				Matrix matrix = camera.get_matrix();
				// The view matrix is the inverse of the camera's placement matrix.
				Matrix view_matrix = Matrix.Invert(matrix);

				// 玉を動かす
				scene.Update(t, matrix);

				FormOptions.DrawFrame(device, camera, scene, filter, back_frame_buffer, back_depth_surface, view_matrix,
					cfg.floor_reflect, cfg.antialias_enable, cfg.bloom_filter_enable);
			}
			catch (DirectXException e)
			{
				// デバイス紛失
				if (!InitializeGraphics())
				{
					// When rebuilding the device fails, the process exits with the DirectX error
					// code.
					Environment.Exit(e.ErrorCode);
				}
			}
		}

		private void FormMain_KeyDown(object sender, KeyEventArgs e)
		{
			//スクリーンセイバー終了
			Cursor.Show();
			Application.Exit();
		}

		private void FormMain_MouseDown(object sender, MouseEventArgs e)
		{
			//スクリーンセイバー終了
			Cursor.Show();
			Application.Exit();
		}

		private void FormMain_MouseMove(object sender, MouseEventArgs e)
		{
			//スクリーンセイバー終了
			if (active == false)
			{
				start_x = e.X;
				start_y = e.Y;
				active = true;
				return;
			}
			int dx = e.X - start_x;
			int dy = e.Y - start_y;
			if (Math.Abs(dx) > 10 ||
				Math.Abs(dy) > 10)
			{
				Cursor.Show();
				Application.Exit();
			}
		}

		class Sound
		{
			public SecondaryBuffer SecondBuffer;

			public Sound(Microsoft.DirectX.DirectSound.Device SoundDevice, string name)
			{
				// Wave files are embedded resources named after the namespace, so "hit.wav" is
				// loaded as "DRATATIA.hit.wav".
				Stream file = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DRATATIA." + name);
				BufferDescription desc = new BufferDescription();
				// The whole resource stream is used as the buffer length.
				int len = (int)(file.Length);
				
				desc.ControlVolume = true;
				SecondBuffer = new SecondaryBuffer(file, len, desc, SoundDevice);
				desc.Dispose();
				file.Close();
			}
		}

	}
}
