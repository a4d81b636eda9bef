/*
 * Runs the settings dialog of a gem screensaver. It loads and saves a Config through the controls,
 * and draws a live Direct3D preview of the current settings. The constructor builds index arrays
 * for the four gem editors and the six cube faces, creates the Scene, Filter and Camera, and grabs
 * the desktop bitmap. InitializeGraphics must succeed before anything is drawn: it creates the
 * device and, through OnResetDevice, the off-screen buffers and scene assets. After that, each 10
 * ms timer tick runs Render, which copies the control values into the scene and calls DrawFrame.
 * Image choices from file dialogs and drops go into hidden text boxes, whose TextChanged handlers
 * rebuild the thumbnails, and the same choices are reloaded into the scene.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace DRATATIA
{
	public partial class FormOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.LinkLabel linkLabelHome;
		private System.Windows.Forms.TextBox textBoxImageFile;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBoxPreview;
		private System.Windows.Forms.CheckBox checkBoxImageReload;
		private System.Windows.Forms.NumericUpDown numericUpDownReloadCycle;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.CheckBox checkBoxSoundEnable;

		private GemControl gemControlGem1;
		private GemControl gemControlGem2;
		private GemControl gemControlGem3;
		private GemControl gemControlGem4;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox checkBoxBloomFilterEnable;
		private System.Windows.Forms.CheckBox checkBoxAntiAliasEnable;
		public System.Windows.Forms.TrackBar trackBarFloorBright;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label labelFloorBright;
		public System.Windows.Forms.TrackBar trackBarBgBright;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label labelBgBright;
		private System.Windows.Forms.CheckBox checkBoxFloorReflect;
		private System.Windows.Forms.Button buttonGold;
		private System.Windows.Forms.Button buttonGlass;
		private System.Windows.Forms.Button buttonSilver;
		private System.Windows.Forms.Button buttonAlumi;
		private System.Windows.Forms.Button buttonIron;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button buttonCopper;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TabControl tabControlBgImage;
		private System.Windows.Forms.TabPage tabPageCubeMap;
		private System.Windows.Forms.TabPage tabPageSixImage;
		private System.Windows.Forms.Panel panelPosY;
		private System.Windows.Forms.Panel panelNegX;
		private System.Windows.Forms.Panel panelPosZ;
		private System.Windows.Forms.Panel panelPosX;
		private System.Windows.Forms.Panel panelNegZ;
		private System.Windows.Forms.PictureBox pictureBoxPosY;
		private System.Windows.Forms.PictureBox pictureBoxNegZ;
		private System.Windows.Forms.PictureBox pictureBoxPosZ;
		private System.Windows.Forms.PictureBox pictureBoxPosX;
		private System.Windows.Forms.PictureBox pictureBoxNegX;
		private System.Windows.Forms.Panel panelNegY;
		private System.Windows.Forms.PictureBox pictureBoxNegY;
		private System.Windows.Forms.TabControl tabControlFloorImage;
		private System.Windows.Forms.TabPage tabPageFile;
		private System.Windows.Forms.PictureBox pictureBoxFloorImage;
		private System.Windows.Forms.TabPage tabPageDesktop;
		private System.Windows.Forms.PictureBox pictureBoxDesktop;
		private System.Windows.Forms.PictureBox pictureBoxCubeMap;
		private System.Windows.Forms.TextBox textBoxCubeFile;
		/// <summary>
		/// Screen bitmap shown on the desktop floor tab; OnResetDevice and the floor tab switch
		/// pass it to Scene.LoadFloorImage when that tab is selected.
		/// </summary>
		private System.Drawing.Bitmap desktop = null;
		public System.Windows.Forms.TrackBar trackBarRepeatCount;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelRepeatCount;
		private System.Windows.Forms.Panel panelFloorImage;
		private System.Windows.Forms.Panel panelCubeMap;
		private System.Windows.Forms.TextBox textBoxPosX;
		private System.Windows.Forms.TextBox textBoxNegX;
		private System.Windows.Forms.TextBox textBoxNegY;
		private System.Windows.Forms.TextBox textBoxPosY;
		private System.Windows.Forms.TextBox textBoxNegZ;
		private System.Windows.Forms.TextBox textBoxPosZ;

		/// <summary>
		/// Index i matches both tabControlGems.SelectedIndex and Config.ball_info[i], so Render,
		/// ReadConfig, WriteConfig and the material buttons all address gems by tab position.
		/// </summary>
		private GemControl[] GemControlList = null;
		private TextBox[] SixImageTextBoxList = null;
		private PictureBox[] SixImagePictureBoxList = null;
		private Label[] SixImageLabelList = null;
		/// <summary>
		/// Face captions copied from the labels in the constructor; SixImage_DoubleClick puts them
		/// in the file dialog title.
		/// </summary>
		private string[] SixImageNameList = null;
		private System.Windows.Forms.TabControl tabControlGems;
		private System.Windows.Forms.Label labelCubeMap;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label labelPosX;
		private System.Windows.Forms.Label labelNegX;
		private System.Windows.Forms.Label labelPosY;
		private System.Windows.Forms.Label labelNegY;
		private System.Windows.Forms.Label labelPosZ;
		private System.Windows.Forms.Label labelNegZ;
		private System.Windows.Forms.Button buttonBrass;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label labelFloorImage;

// 3Dスクリーンセーバーとしての表示に関するメンバ
		private Microsoft.DirectX.Direct3D.PresentParameters presentParams = null;
		/// <summary>
		/// Stays null until InitializeGraphics succeeds; Render and the tab handlers test it so
		/// that nothing touches Direct3D before then.
		/// </summary>
		private Microsoft.DirectX.Direct3D.Device device = null;
		/// <summary>
		/// Off-screen colour target that each frame is drawn into before filtering; OnResetDevice
		/// sizes it to powers of two.
		/// </summary>
		private Texture back_frame_buffer = null;
		private Surface back_depth_surface = null;
		private Scene scene = null;
		private Filter filter = null;
		private Camera camera = null;
		/// <summary>
		/// -1 means no frame has been drawn yet, so the first Render treats the elapsed time as
		/// zero instead of a huge jump.
		/// </summary>
		private int last_tick = -1;	// 前回の描画時刻[秒]
		/// <summary>
		/// Only its low 16 bits are used, as the phase of the camera distance sine wave; whole
		/// cycles that wrap past them do not matter.
		/// </summary>
		private int distance_cnt = 0;	// 距離調整用タイマー[fx]
		/// <summary>
		/// -1 means no face is pressed; SixImage_MouseDown sets it to a face index, and
		/// SixImage_MouseMove starts a drag only when it is 0 or more.
		/// </summary>
		private int drag_index;
		private System.Drawing.Point drag_pos;

		public FormOptions()
		{
			InitializeComponent();

			// Array order must match the tab order of tabControlGems, because Render and
			// buttonMaterial_Click index it with SelectedIndex.
			GemControlList = new GemControl[] {
				gemControlGem1, gemControlGem2, gemControlGem3, gemControlGem4};
			// Face order PosX, NegX, PosY, NegY, PosZ, NegZ: the controls' Tag numbers index these.
			SixImageTextBoxList = new TextBox[] {
				textBoxPosX, textBoxNegX, textBoxPosY, textBoxNegY, textBoxPosZ, textBoxNegZ};
			SixImagePictureBoxList = new PictureBox[] {
				pictureBoxPosX, pictureBoxNegX, pictureBoxPosY, pictureBoxNegY, pictureBoxPosZ, pictureBoxNegZ};
			SixImageLabelList = new Label[] {
				labelPosX, labelNegX, labelPosY, labelNegY, labelPosZ, labelNegZ};
			SixImageNameList = new string[6];
			// Reads the captions while they are still the label texts, for use later in the dialog
			// titles.
			for(int i = 0; i < 6; i++)
			{
				SixImageNameList[i] = SixImageLabelList[i].Text;
			}

			presentParams = new Microsoft.DirectX.Direct3D.PresentParameters();
			scene = new Scene();
			filter = new Filter();
			camera = new Camera();
			drag_index = -1;	// ドラッグ無し

			// デスクトップ画像（床画像のデスクトップタブ）
			desktop = CPP.screen_capture();
			// The same bitmap object is reused for every floor reload on the desktop tab, so it is
			// captured once here.
			pictureBoxDesktop.Image = desktop;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormOptions));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.linkLabelHome = new System.Windows.Forms.LinkLabel();
			this.textBoxImageFile = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.pictureBoxPreview = new System.Windows.Forms.PictureBox();
			this.checkBoxImageReload = new System.Windows.Forms.CheckBox();
			this.numericUpDownReloadCycle = new System.Windows.Forms.NumericUpDown();
			this.label10 = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.tabControlGems = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.gemControlGem1 = new GemControl();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.gemControlGem2 = new GemControl();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.gemControlGem3 = new GemControl();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.gemControlGem4 = new GemControl();
			this.checkBoxSoundEnable = new System.Windows.Forms.CheckBox();
			this.checkBoxBloomFilterEnable = new System.Windows.Forms.CheckBox();
			this.checkBoxAntiAliasEnable = new System.Windows.Forms.CheckBox();
			this.trackBarFloorBright = new System.Windows.Forms.TrackBar();
			this.label7 = new System.Windows.Forms.Label();
			this.labelFloorBright = new System.Windows.Forms.Label();
			this.trackBarBgBright = new System.Windows.Forms.TrackBar();
			this.label8 = new System.Windows.Forms.Label();
			this.labelBgBright = new System.Windows.Forms.Label();
			this.checkBoxFloorReflect = new System.Windows.Forms.CheckBox();
			this.buttonGold = new System.Windows.Forms.Button();
			this.buttonGlass = new System.Windows.Forms.Button();
			this.buttonSilver = new System.Windows.Forms.Button();
			this.buttonAlumi = new System.Windows.Forms.Button();
			this.buttonIron = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.buttonCopper = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.trackBarRepeatCount = new System.Windows.Forms.TrackBar();
			this.label1 = new System.Windows.Forms.Label();
			this.labelRepeatCount = new System.Windows.Forms.Label();
			this.tabControlFloorImage = new System.Windows.Forms.TabControl();
			this.tabPageFile = new System.Windows.Forms.TabPage();
			this.panelFloorImage = new System.Windows.Forms.Panel();
			this.labelFloorImage = new System.Windows.Forms.Label();
			this.pictureBoxFloorImage = new System.Windows.Forms.PictureBox();
			this.tabPageDesktop = new System.Windows.Forms.TabPage();
			this.pictureBoxDesktop = new System.Windows.Forms.PictureBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.tabControlBgImage = new System.Windows.Forms.TabControl();
			this.tabPageCubeMap = new System.Windows.Forms.TabPage();
			this.panelCubeMap = new System.Windows.Forms.Panel();
			this.labelCubeMap = new System.Windows.Forms.Label();
			this.pictureBoxCubeMap = new System.Windows.Forms.PictureBox();
			this.tabPageSixImage = new System.Windows.Forms.TabPage();
			this.panelNegY = new System.Windows.Forms.Panel();
			this.labelNegY = new System.Windows.Forms.Label();
			this.pictureBoxNegY = new System.Windows.Forms.PictureBox();
			this.panelNegZ = new System.Windows.Forms.Panel();
			this.labelNegZ = new System.Windows.Forms.Label();
			this.pictureBoxNegZ = new System.Windows.Forms.PictureBox();
			this.panelPosX = new System.Windows.Forms.Panel();
			this.labelPosX = new System.Windows.Forms.Label();
			this.pictureBoxPosX = new System.Windows.Forms.PictureBox();
			this.panelPosZ = new System.Windows.Forms.Panel();
			this.labelPosZ = new System.Windows.Forms.Label();
			this.pictureBoxPosZ = new System.Windows.Forms.PictureBox();
			this.panelNegX = new System.Windows.Forms.Panel();
			this.labelNegX = new System.Windows.Forms.Label();
			this.pictureBoxNegX = new System.Windows.Forms.PictureBox();
			this.panelPosY = new System.Windows.Forms.Panel();
			this.labelPosY = new System.Windows.Forms.Label();
			this.pictureBoxPosY = new System.Windows.Forms.PictureBox();
			this.textBoxCubeFile = new System.Windows.Forms.TextBox();
			this.textBoxPosX = new System.Windows.Forms.TextBox();
			this.textBoxNegX = new System.Windows.Forms.TextBox();
			this.textBoxNegY = new System.Windows.Forms.TextBox();
			this.textBoxPosY = new System.Windows.Forms.TextBox();
			this.textBoxNegZ = new System.Windows.Forms.TextBox();
			this.textBoxPosZ = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.buttonBrass = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownReloadCycle)).BeginInit();
			this.tabControlGems.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.tabPage4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarFloorBright)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarBgBright)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRepeatCount)).BeginInit();
			this.tabControlFloorImage.SuspendLayout();
			this.tabPageFile.SuspendLayout();
			this.panelFloorImage.SuspendLayout();
			this.tabPageDesktop.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tabControlBgImage.SuspendLayout();
			this.tabPageCubeMap.SuspendLayout();
			this.panelCubeMap.SuspendLayout();
			this.tabPageSixImage.SuspendLayout();
			this.panelNegY.SuspendLayout();
			this.panelNegZ.SuspendLayout();
			this.panelPosX.SuspendLayout();
			this.panelPosZ.SuspendLayout();
			this.panelNegX.SuspendLayout();
			this.panelPosY.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(296, 544);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(376, 544);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "ｷｬﾝｾﾙ";
			// 
			// linkLabelHome
			// 
			this.linkLabelHome.Location = new System.Drawing.Point(136, 544);
			this.linkLabelHome.Name = "linkLabelHome";
			this.linkLabelHome.Size = new System.Drawing.Size(136, 23);
			this.linkLabelHome.TabIndex = 18;
			this.linkLabelHome.TabStop = true;
			this.linkLabelHome.Text = "http://www.lorvovel.example/";
			this.linkLabelHome.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHome_LinkClicked);
			// 
			// textBoxImageFile
			// 
			this.textBoxImageFile.Location = new System.Drawing.Point(464, 16);
			this.textBoxImageFile.Name = "textBoxImageFile";
			this.textBoxImageFile.Size = new System.Drawing.Size(64, 19);
			this.textBoxImageFile.TabIndex = 5;
			this.textBoxImageFile.Text = "*";
			this.textBoxImageFile.Visible = false;
			this.textBoxImageFile.TextChanged += new System.EventHandler(this.textBoxImageFile_TextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 520);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(168, 24);
			this.label2.TabIndex = 22;
			this.label2.Text = "Lorvovel\'s Gems Screensaver v1.0";
			this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(256, 280);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 23);
			this.label3.TabIndex = 20;
			this.label3.Text = "プレビュー";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBoxPreview
			// 
			this.pictureBoxPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBoxPreview.Location = new System.Drawing.Point(256, 304);
			this.pictureBoxPreview.Name = "pictureBoxPreview";
			this.pictureBoxPreview.Size = new System.Drawing.Size(192, 192);
			this.pictureBoxPreview.TabIndex = 13;
			this.pictureBoxPreview.TabStop = false;
			// 
			// checkBoxImageReload
			// 
			this.checkBoxImageReload.Location = new System.Drawing.Point(8, 280);
			this.checkBoxImageReload.Name = "checkBoxImageReload";
			this.checkBoxImageReload.Size = new System.Drawing.Size(64, 24);
			this.checkBoxImageReload.TabIndex = 21;
			this.checkBoxImageReload.Text = "リロード";
			this.checkBoxImageReload.Visible = false;
			// 
			// numericUpDownReloadCycle
			// 
			this.numericUpDownReloadCycle.Location = new System.Drawing.Point(152, 280);
			this.numericUpDownReloadCycle.Maximum = new System.Decimal(new int[] {
																					 999,
																					 0,
																					 0,
																					 0});
			this.numericUpDownReloadCycle.Minimum = new System.Decimal(new int[] {
																					 1,
																					 0,
																					 0,
																					 0});
			this.numericUpDownReloadCycle.Name = "numericUpDownReloadCycle";
			this.numericUpDownReloadCycle.Size = new System.Drawing.Size(56, 19);
			this.numericUpDownReloadCycle.TabIndex = 22;
			this.numericUpDownReloadCycle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numericUpDownReloadCycle.Value = new System.Decimal(new int[] {
																				   10,
																				   0,
																				   0,
																				   0});
			this.numericUpDownReloadCycle.Visible = false;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(64, 280);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(96, 23);
			this.label10.TabIndex = 23;
			this.label10.Text = "リロード間隔（分）";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label10.Visible = false;
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 10;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// colorDialog1
			// 
			this.colorDialog1.FullOpen = true;
			// 
			// tabControlGems
			// 
			this.tabControlGems.Controls.Add(this.tabPage1);
			this.tabControlGems.Controls.Add(this.tabPage2);
			this.tabControlGems.Controls.Add(this.tabPage3);
			this.tabControlGems.Controls.Add(this.tabPage4);
			this.tabControlGems.Location = new System.Drawing.Point(8, 280);
			this.tabControlGems.Name = "tabControlGems";
			this.tabControlGems.SelectedIndex = 0;
			this.tabControlGems.Size = new System.Drawing.Size(240, 216);
			this.tabControlGems.TabIndex = 8;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.gemControlGem1);
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(232, 191);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Gem1";
			// 
			// gemControlGem1
			// 
			this.gemControlGem1.Location = new System.Drawing.Point(0, 0);
			this.gemControlGem1.Name = "gemControlGem1";
			this.gemControlGem1.Size = new System.Drawing.Size(240, 200);
			this.gemControlGem1.TabIndex = 0;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.gemControlGem2);
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(232, 191);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Gem2";
			// 
			// gemControlGem2
			// 
			this.gemControlGem2.Location = new System.Drawing.Point(0, 0);
			this.gemControlGem2.Name = "gemControlGem2";
			this.gemControlGem2.Size = new System.Drawing.Size(232, 192);
			this.gemControlGem2.TabIndex = 0;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.gemControlGem3);
			this.tabPage3.Location = new System.Drawing.Point(4, 21);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(232, 191);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Gem3";
			// 
			// gemControlGem3
			// 
			this.gemControlGem3.Location = new System.Drawing.Point(0, 0);
			this.gemControlGem3.Name = "gemControlGem3";
			this.gemControlGem3.Size = new System.Drawing.Size(232, 192);
			this.gemControlGem3.TabIndex = 0;
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.gemControlGem4);
			this.tabPage4.Location = new System.Drawing.Point(4, 21);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size(232, 191);
			this.tabPage4.TabIndex = 3;
			this.tabPage4.Text = "Gem4";
			// 
			// gemControlGem4
			// 
			this.gemControlGem4.Location = new System.Drawing.Point(0, 0);
			this.gemControlGem4.Name = "gemControlGem4";
			this.gemControlGem4.Size = new System.Drawing.Size(232, 192);
			this.gemControlGem4.TabIndex = 0;
			// 
			// checkBoxSoundEnable
			// 
			this.checkBoxSoundEnable.Location = new System.Drawing.Point(392, 272);
			this.checkBoxSoundEnable.Name = "checkBoxSoundEnable";
			this.checkBoxSoundEnable.Size = new System.Drawing.Size(64, 24);
			this.checkBoxSoundEnable.TabIndex = 7;
			this.checkBoxSoundEnable.Text = "効果音";
			// 
			// checkBoxBloomFilterEnable
			// 
			this.checkBoxBloomFilterEnable.Location = new System.Drawing.Point(392, 248);
			this.checkBoxBloomFilterEnable.Name = "checkBoxBloomFilterEnable";
			this.checkBoxBloomFilterEnable.Size = new System.Drawing.Size(64, 24);
			this.checkBoxBloomFilterEnable.TabIndex = 6;
			this.checkBoxBloomFilterEnable.Text = "ブルーム";
			// 
			// checkBoxAntiAliasEnable
			// 
			this.checkBoxAntiAliasEnable.Location = new System.Drawing.Point(296, 248);
			this.checkBoxAntiAliasEnable.Name = "checkBoxAntiAliasEnable";
			this.checkBoxAntiAliasEnable.Size = new System.Drawing.Size(96, 24);
			this.checkBoxAntiAliasEnable.TabIndex = 5;
			this.checkBoxAntiAliasEnable.Text = "アンチエイリアス";
			// 
			// trackBarFloorBright
			// 
			this.trackBarFloorBright.AutoSize = false;
			this.trackBarFloorBright.Location = new System.Drawing.Point(40, 192);
			this.trackBarFloorBright.Maximum = 100;
			this.trackBarFloorBright.Name = "trackBarFloorBright";
			this.trackBarFloorBright.Size = new System.Drawing.Size(136, 32);
			this.trackBarFloorBright.TabIndex = 1;
			this.trackBarFloorBright.TickFrequency = 10;
			this.trackBarFloorBright.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarFloorBright.Value = 100;
			this.trackBarFloorBright.ValueChanged += new System.EventHandler(this.trackBarFloorBright_ValueChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 200);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(32, 23);
			this.label7.TabIndex = 42;
			this.label7.Text = "明度";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelFloorBright
			// 
			this.labelFloorBright.Location = new System.Drawing.Point(172, 200);
			this.labelFloorBright.Name = "labelFloorBright";
			this.labelFloorBright.Size = new System.Drawing.Size(32, 23);
			this.labelFloorBright.TabIndex = 43;
			this.labelFloorBright.Text = "100%";
			this.labelFloorBright.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// trackBarBgBright
			// 
			this.trackBarBgBright.AutoSize = false;
			this.trackBarBgBright.Location = new System.Drawing.Point(40, 192);
			this.trackBarBgBright.Maximum = 100;
			this.trackBarBgBright.Name = "trackBarBgBright";
			this.trackBarBgBright.Size = new System.Drawing.Size(136, 32);
			this.trackBarBgBright.TabIndex = 1;
			this.trackBarBgBright.TickFrequency = 10;
			this.trackBarBgBright.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarBgBright.Value = 100;
			this.trackBarBgBright.ValueChanged += new System.EventHandler(this.trackBarBgBright_ValueChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 200);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(32, 23);
			this.label8.TabIndex = 48;
			this.label8.Text = "明度";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelBgBright
			// 
			this.labelBgBright.Location = new System.Drawing.Point(172, 200);
			this.labelBgBright.Name = "labelBgBright";
			this.labelBgBright.Size = new System.Drawing.Size(32, 23);
			this.labelBgBright.TabIndex = 49;
			this.labelBgBright.Text = "100%";
			this.labelBgBright.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// checkBoxFloorReflect
			// 
			this.checkBoxFloorReflect.Location = new System.Drawing.Point(232, 248);
			this.checkBoxFloorReflect.Name = "checkBoxFloorReflect";
			this.checkBoxFloorReflect.Size = new System.Drawing.Size(64, 24);
			this.checkBoxFloorReflect.TabIndex = 4;
			this.checkBoxFloorReflect.Text = "床反射";
			// 
			// buttonGold
			// 
			this.buttonGold.Location = new System.Drawing.Point(8, 496);
			this.buttonGold.Name = "buttonGold";
			this.buttonGold.Size = new System.Drawing.Size(24, 23);
			this.buttonGold.TabIndex = 9;
			this.buttonGold.Tag = "0";
			this.buttonGold.Text = "金";
			this.buttonGold.Click += new System.EventHandler(this.buttonMaterial_Click);
			// 
			// buttonGlass
			// 
			this.buttonGlass.Location = new System.Drawing.Point(192, 496);
			this.buttonGlass.Name = "buttonGlass";
			this.buttonGlass.Size = new System.Drawing.Size(40, 23);
			this.buttonGlass.TabIndex = 15;
			this.buttonGlass.Tag = "6";
			this.buttonGlass.Text = "ガラス";
			this.buttonGlass.Click += new System.EventHandler(this.buttonMaterial_Click);
			// 
			// buttonSilver
			// 
			this.buttonSilver.Location = new System.Drawing.Point(32, 496);
			this.buttonSilver.Name = "buttonSilver";
			this.buttonSilver.Size = new System.Drawing.Size(24, 23);
			this.buttonSilver.TabIndex = 10;
			this.buttonSilver.Tag = "1";
			this.buttonSilver.Text = "銀";
			this.buttonSilver.Click += new System.EventHandler(this.buttonMaterial_Click);
			// 
			// buttonAlumi
			// 
			this.buttonAlumi.Location = new System.Drawing.Point(144, 496);
			this.buttonAlumi.Name = "buttonAlumi";
			this.buttonAlumi.Size = new System.Drawing.Size(40, 23);
			this.buttonAlumi.TabIndex = 14;
			this.buttonAlumi.Tag = "5";
			this.buttonAlumi.Text = "アルミ";
			this.buttonAlumi.Click += new System.EventHandler(this.buttonMaterial_Click);
			// 
			// buttonIron
			// 
			this.buttonIron.Location = new System.Drawing.Point(56, 496);
			this.buttonIron.Name = "buttonIron";
			this.buttonIron.Size = new System.Drawing.Size(24, 23);
			this.buttonIron.TabIndex = 11;
			this.buttonIron.Tag = "2";
			this.buttonIron.Text = "鉄";
			this.buttonIron.Click += new System.EventHandler(this.buttonMaterial_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(232, 496);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(40, 23);
			this.button1.TabIndex = 16;
			this.button1.Tag = "7";
			this.button1.Text = "水晶";
			this.button1.Click += new System.EventHandler(this.buttonMaterial_Click);
			// 
			// buttonCopper
			// 
			this.buttonCopper.Location = new System.Drawing.Point(80, 496);
			this.buttonCopper.Name = "buttonCopper";
			this.buttonCopper.Size = new System.Drawing.Size(24, 23);
			this.buttonCopper.TabIndex = 12;
			this.buttonCopper.Tag = "3";
			this.buttonCopper.Text = "銅";
			this.buttonCopper.Click += new System.EventHandler(this.buttonMaterial_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(272, 496);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(40, 23);
			this.button2.TabIndex = 17;
			this.button2.Tag = "8";
			this.button2.Text = "ダイヤ";
			this.button2.Click += new System.EventHandler(this.buttonMaterial_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.trackBarRepeatCount);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.labelRepeatCount);
			this.groupBox1.Controls.Add(this.trackBarFloorBright);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.labelFloorBright);
			this.groupBox1.Controls.Add(this.checkBoxImageReload);
			this.groupBox1.Controls.Add(this.numericUpDownReloadCycle);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.tabControlFloorImage);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(216, 264);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "床画像";
			// 
			// trackBarRepeatCount
			// 
			this.trackBarRepeatCount.AutoSize = false;
			this.trackBarRepeatCount.Location = new System.Drawing.Point(40, 224);
			this.trackBarRepeatCount.Maximum = 32;
			this.trackBarRepeatCount.Minimum = 1;
			this.trackBarRepeatCount.Name = "trackBarRepeatCount";
			this.trackBarRepeatCount.Size = new System.Drawing.Size(136, 32);
			this.trackBarRepeatCount.TabIndex = 2;
			this.trackBarRepeatCount.TickFrequency = 4;
			this.trackBarRepeatCount.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarRepeatCount.Value = 32;
			this.trackBarRepeatCount.ValueChanged += new System.EventHandler(this.trackBarRepeatCount_ValueChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 232);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 23);
			this.label1.TabIndex = 55;
			this.label1.Text = "繰返";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelRepeatCount
			// 
			this.labelRepeatCount.Location = new System.Drawing.Point(172, 232);
			this.labelRepeatCount.Name = "labelRepeatCount";
			this.labelRepeatCount.Size = new System.Drawing.Size(32, 23);
			this.labelRepeatCount.TabIndex = 56;
			this.labelRepeatCount.Text = "32回";
			this.labelRepeatCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tabControlFloorImage
			// 
			this.tabControlFloorImage.AllowDrop = true;
			this.tabControlFloorImage.Appearance = System.Windows.Forms.TabAppearance.Buttons;
			this.tabControlFloorImage.Controls.Add(this.tabPageFile);
			this.tabControlFloorImage.Controls.Add(this.tabPageDesktop);
			this.tabControlFloorImage.Location = new System.Drawing.Point(8, 16);
			this.tabControlFloorImage.Name = "tabControlFloorImage";
			this.tabControlFloorImage.SelectedIndex = 0;
			this.tabControlFloorImage.Size = new System.Drawing.Size(200, 176);
			this.tabControlFloorImage.TabIndex = 0;
			this.tabControlFloorImage.DragDrop += new System.Windows.Forms.DragEventHandler(this.tabControlFloorImage_DragDrop);
			this.tabControlFloorImage.DragOver += new System.Windows.Forms.DragEventHandler(this.Control_DragOver);
			this.tabControlFloorImage.SelectedIndexChanged += new System.EventHandler(this.tabControlFloorImage_SelectedIndexChanged);
			// 
			// tabPageFile
			// 
			this.tabPageFile.Controls.Add(this.panelFloorImage);
			this.tabPageFile.Location = new System.Drawing.Point(4, 24);
			this.tabPageFile.Name = "tabPageFile";
			this.tabPageFile.Size = new System.Drawing.Size(192, 148);
			this.tabPageFile.TabIndex = 0;
			this.tabPageFile.Text = "画像ファイル";
			// 
			// panelFloorImage
			// 
			this.panelFloorImage.AllowDrop = true;
			this.panelFloorImage.Controls.Add(this.labelFloorImage);
			this.panelFloorImage.Controls.Add(this.pictureBoxFloorImage);
			this.panelFloorImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelFloorImage.Location = new System.Drawing.Point(0, 0);
			this.panelFloorImage.Name = "panelFloorImage";
			this.panelFloorImage.Size = new System.Drawing.Size(192, 148);
			this.panelFloorImage.TabIndex = 53;
			this.panelFloorImage.DragDrop += new System.Windows.Forms.DragEventHandler(this.panelFloorImage_DragDrop);
			this.panelFloorImage.DoubleClick += new System.EventHandler(this.pictureBoxFloorImage_DoubleClick);
			this.panelFloorImage.DragOver += new System.Windows.Forms.DragEventHandler(this.Control_DragOver);
			// 
			// labelFloorImage
			// 
			this.labelFloorImage.Location = new System.Drawing.Point(8, 64);
			this.labelFloorImage.Name = "labelFloorImage";
			this.labelFloorImage.Size = new System.Drawing.Size(176, 23);
			this.labelFloorImage.TabIndex = 30;
			this.labelFloorImage.Text = "ファイルをドロップするかダブルクリックしてファイルを選択できます。";
			this.labelFloorImage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelFloorImage.DoubleClick += new System.EventHandler(this.pictureBoxFloorImage_DoubleClick);
			// 
			// pictureBoxFloorImage
			// 
			this.pictureBoxFloorImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxFloorImage.Location = new System.Drawing.Point(8, 8);
			this.pictureBoxFloorImage.Name = "pictureBoxFloorImage";
			this.pictureBoxFloorImage.Size = new System.Drawing.Size(144, 144);
			this.pictureBoxFloorImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxFloorImage.TabIndex = 52;
			this.pictureBoxFloorImage.TabStop = false;
			this.pictureBoxFloorImage.DoubleClick += new System.EventHandler(this.pictureBoxFloorImage_DoubleClick);
			// 
			// tabPageDesktop
			// 
			this.tabPageDesktop.Controls.Add(this.pictureBoxDesktop);
			this.tabPageDesktop.Location = new System.Drawing.Point(4, 24);
			this.tabPageDesktop.Name = "tabPageDesktop";
			this.tabPageDesktop.Size = new System.Drawing.Size(192, 148);
			this.tabPageDesktop.TabIndex = 1;
			this.tabPageDesktop.Text = "デスクトップ";
			// 
			// pictureBoxDesktop
			// 
			this.pictureBoxDesktop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxDesktop.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxDesktop.Name = "pictureBoxDesktop";
			this.pictureBoxDesktop.Size = new System.Drawing.Size(192, 144);
			this.pictureBoxDesktop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxDesktop.TabIndex = 53;
			this.pictureBoxDesktop.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.tabControlBgImage);
			this.groupBox2.Controls.Add(this.trackBarBgBright);
			this.groupBox2.Controls.Add(this.label8);
			this.groupBox2.Controls.Add(this.labelBgBright);
			this.groupBox2.Location = new System.Drawing.Point(232, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(216, 240);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "背景画像";
			// 
			// tabControlBgImage
			// 
			this.tabControlBgImage.Appearance = System.Windows.Forms.TabAppearance.Buttons;
			this.tabControlBgImage.Controls.Add(this.tabPageCubeMap);
			this.tabControlBgImage.Controls.Add(this.tabPageSixImage);
			this.tabControlBgImage.Location = new System.Drawing.Point(8, 16);
			this.tabControlBgImage.Name = "tabControlBgImage";
			this.tabControlBgImage.SelectedIndex = 0;
			this.tabControlBgImage.Size = new System.Drawing.Size(202, 174);
			this.tabControlBgImage.TabIndex = 0;
			this.tabControlBgImage.SelectedIndexChanged += new System.EventHandler(this.tabControlBgImage_SelectedIndexChanged);
			// 
			// tabPageCubeMap
			// 
			this.tabPageCubeMap.Controls.Add(this.panelCubeMap);
			this.tabPageCubeMap.Location = new System.Drawing.Point(4, 24);
			this.tabPageCubeMap.Name = "tabPageCubeMap";
			this.tabPageCubeMap.Size = new System.Drawing.Size(194, 146);
			this.tabPageCubeMap.TabIndex = 0;
			this.tabPageCubeMap.Text = "ｷｭｰﾌﾞﾏｯﾌﾟ";
			// 
			// panelCubeMap
			// 
			this.panelCubeMap.AllowDrop = true;
			this.panelCubeMap.Controls.Add(this.labelCubeMap);
			this.panelCubeMap.Controls.Add(this.pictureBoxCubeMap);
			this.panelCubeMap.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelCubeMap.Location = new System.Drawing.Point(0, 0);
			this.panelCubeMap.Name = "panelCubeMap";
			this.panelCubeMap.Size = new System.Drawing.Size(194, 146);
			this.panelCubeMap.TabIndex = 29;
			this.panelCubeMap.DragDrop += new System.Windows.Forms.DragEventHandler(this.panelCubeMap_DragDrop);
			this.panelCubeMap.DoubleClick += new System.EventHandler(this.pictureBoxCubeMap_DoubleClick);
			this.panelCubeMap.DragOver += new System.Windows.Forms.DragEventHandler(this.Control_DragOver);
			// 
			// labelCubeMap
			// 
			this.labelCubeMap.Location = new System.Drawing.Point(8, 64);
			this.labelCubeMap.Name = "labelCubeMap";
			this.labelCubeMap.Size = new System.Drawing.Size(176, 23);
			this.labelCubeMap.TabIndex = 29;
			this.labelCubeMap.Text = "ファイルをドロップするかダブルクリックしてファイルを選択できます。";
			this.labelCubeMap.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelCubeMap.DoubleClick += new System.EventHandler(this.pictureBoxCubeMap_DoubleClick);
			// 
			// pictureBoxCubeMap
			// 
			this.pictureBoxCubeMap.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxCubeMap.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxCubeMap.Name = "pictureBoxCubeMap";
			this.pictureBoxCubeMap.Size = new System.Drawing.Size(192, 144);
			this.pictureBoxCubeMap.TabIndex = 28;
			this.pictureBoxCubeMap.TabStop = false;
			this.pictureBoxCubeMap.DoubleClick += new System.EventHandler(this.pictureBoxCubeMap_DoubleClick);
			// 
			// tabPageSixImage
			// 
			this.tabPageSixImage.Controls.Add(this.panelNegY);
			this.tabPageSixImage.Controls.Add(this.panelNegZ);
			this.tabPageSixImage.Controls.Add(this.panelPosX);
			this.tabPageSixImage.Controls.Add(this.panelPosZ);
			this.tabPageSixImage.Controls.Add(this.panelNegX);
			this.tabPageSixImage.Controls.Add(this.panelPosY);
			this.tabPageSixImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPageSixImage.Location = new System.Drawing.Point(4, 24);
			this.tabPageSixImage.Name = "tabPageSixImage";
			this.tabPageSixImage.Size = new System.Drawing.Size(194, 146);
			this.tabPageSixImage.TabIndex = 1;
			this.tabPageSixImage.Text = "６面個別指定";
			// 
			// panelNegY
			// 
			this.panelNegY.AllowDrop = true;
			this.panelNegY.Controls.Add(this.labelNegY);
			this.panelNegY.Controls.Add(this.pictureBoxNegY);
			this.panelNegY.Location = new System.Drawing.Point(48, 96);
			this.panelNegY.Name = "panelNegY";
			this.panelNegY.Size = new System.Drawing.Size(48, 48);
			this.panelNegY.TabIndex = 11;
			this.panelNegY.Tag = "3";
			this.panelNegY.DragDrop += new System.Windows.Forms.DragEventHandler(this.SixImage_DragDrop);
			this.panelNegY.DragOver += new System.Windows.Forms.DragEventHandler(this.SixImage_DragOver);
			// 
			// labelNegY
			// 
			this.labelNegY.Location = new System.Drawing.Point(8, 16);
			this.labelNegY.Name = "labelNegY";
			this.labelNegY.Size = new System.Drawing.Size(32, 23);
			this.labelNegY.TabIndex = 56;
			this.labelNegY.Text = "下面";
			this.labelNegY.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxNegY
			// 
			this.pictureBoxNegY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxNegY.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxNegY.Name = "pictureBoxNegY";
			this.pictureBoxNegY.Size = new System.Drawing.Size(48, 48);
			this.pictureBoxNegY.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxNegY.TabIndex = 3;
			this.pictureBoxNegY.TabStop = false;
			this.pictureBoxNegY.Tag = "3";
			this.pictureBoxNegY.DoubleClick += new System.EventHandler(this.SixImage_DoubleClick);
			this.pictureBoxNegY.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseMove);
			this.pictureBoxNegY.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseDown);
			// 
			// panelNegZ
			// 
			this.panelNegZ.AllowDrop = true;
			this.panelNegZ.Controls.Add(this.labelNegZ);
			this.panelNegZ.Controls.Add(this.pictureBoxNegZ);
			this.panelNegZ.Location = new System.Drawing.Point(144, 48);
			this.panelNegZ.Name = "panelNegZ";
			this.panelNegZ.Size = new System.Drawing.Size(48, 48);
			this.panelNegZ.TabIndex = 10;
			this.panelNegZ.Tag = "5";
			this.panelNegZ.DragDrop += new System.Windows.Forms.DragEventHandler(this.SixImage_DragDrop);
			this.panelNegZ.DragOver += new System.Windows.Forms.DragEventHandler(this.SixImage_DragOver);
			// 
			// labelNegZ
			// 
			this.labelNegZ.Location = new System.Drawing.Point(8, 16);
			this.labelNegZ.Name = "labelNegZ";
			this.labelNegZ.Size = new System.Drawing.Size(32, 23);
			this.labelNegZ.TabIndex = 58;
			this.labelNegZ.Text = "背面";
			this.labelNegZ.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxNegZ
			// 
			this.pictureBoxNegZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxNegZ.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxNegZ.Name = "pictureBoxNegZ";
			this.pictureBoxNegZ.Size = new System.Drawing.Size(48, 48);
			this.pictureBoxNegZ.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxNegZ.TabIndex = 5;
			this.pictureBoxNegZ.TabStop = false;
			this.pictureBoxNegZ.Tag = "5";
			this.pictureBoxNegZ.DoubleClick += new System.EventHandler(this.SixImage_DoubleClick);
			this.pictureBoxNegZ.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseMove);
			this.pictureBoxNegZ.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseDown);
			// 
			// panelPosX
			// 
			this.panelPosX.AllowDrop = true;
			this.panelPosX.Controls.Add(this.labelPosX);
			this.panelPosX.Controls.Add(this.pictureBoxPosX);
			this.panelPosX.Location = new System.Drawing.Point(96, 48);
			this.panelPosX.Name = "panelPosX";
			this.panelPosX.Size = new System.Drawing.Size(48, 48);
			this.panelPosX.TabIndex = 9;
			this.panelPosX.Tag = "0";
			this.panelPosX.DragDrop += new System.Windows.Forms.DragEventHandler(this.SixImage_DragDrop);
			this.panelPosX.DragOver += new System.Windows.Forms.DragEventHandler(this.SixImage_DragOver);
			// 
			// labelPosX
			// 
			this.labelPosX.Location = new System.Drawing.Point(8, 16);
			this.labelPosX.Name = "labelPosX";
			this.labelPosX.Size = new System.Drawing.Size(32, 23);
			this.labelPosX.TabIndex = 53;
			this.labelPosX.Text = "右面";
			this.labelPosX.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxPosX
			// 
			this.pictureBoxPosX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxPosX.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxPosX.Name = "pictureBoxPosX";
			this.pictureBoxPosX.Size = new System.Drawing.Size(48, 48);
			this.pictureBoxPosX.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxPosX.TabIndex = 1;
			this.pictureBoxPosX.TabStop = false;
			this.pictureBoxPosX.Tag = "0";
			this.pictureBoxPosX.DoubleClick += new System.EventHandler(this.SixImage_DoubleClick);
			this.pictureBoxPosX.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseMove);
			this.pictureBoxPosX.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseDown);
			// 
			// panelPosZ
			// 
			this.panelPosZ.AllowDrop = true;
			this.panelPosZ.Controls.Add(this.labelPosZ);
			this.panelPosZ.Controls.Add(this.pictureBoxPosZ);
			this.panelPosZ.Location = new System.Drawing.Point(48, 48);
			this.panelPosZ.Name = "panelPosZ";
			this.panelPosZ.Size = new System.Drawing.Size(48, 48);
			this.panelPosZ.TabIndex = 8;
			this.panelPosZ.Tag = "4";
			this.panelPosZ.DragDrop += new System.Windows.Forms.DragEventHandler(this.SixImage_DragDrop);
			this.panelPosZ.DragOver += new System.Windows.Forms.DragEventHandler(this.SixImage_DragOver);
			// 
			// labelPosZ
			// 
			this.labelPosZ.Location = new System.Drawing.Point(8, 16);
			this.labelPosZ.Name = "labelPosZ";
			this.labelPosZ.Size = new System.Drawing.Size(32, 23);
			this.labelPosZ.TabIndex = 57;
			this.labelPosZ.Text = "正面";
			this.labelPosZ.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxPosZ
			// 
			this.pictureBoxPosZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxPosZ.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxPosZ.Name = "pictureBoxPosZ";
			this.pictureBoxPosZ.Size = new System.Drawing.Size(48, 48);
			this.pictureBoxPosZ.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxPosZ.TabIndex = 4;
			this.pictureBoxPosZ.TabStop = false;
			this.pictureBoxPosZ.Tag = "4";
			this.pictureBoxPosZ.DoubleClick += new System.EventHandler(this.SixImage_DoubleClick);
			this.pictureBoxPosZ.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseMove);
			this.pictureBoxPosZ.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseDown);
			// 
			// panelNegX
			// 
			this.panelNegX.AllowDrop = true;
			this.panelNegX.Controls.Add(this.labelNegX);
			this.panelNegX.Controls.Add(this.pictureBoxNegX);
			this.panelNegX.Location = new System.Drawing.Point(0, 48);
			this.panelNegX.Name = "panelNegX";
			this.panelNegX.Size = new System.Drawing.Size(48, 48);
			this.panelNegX.TabIndex = 7;
			this.panelNegX.Tag = "1";
			this.panelNegX.DragDrop += new System.Windows.Forms.DragEventHandler(this.SixImage_DragDrop);
			this.panelNegX.DragOver += new System.Windows.Forms.DragEventHandler(this.SixImage_DragOver);
			// 
			// labelNegX
			// 
			this.labelNegX.Location = new System.Drawing.Point(8, 16);
			this.labelNegX.Name = "labelNegX";
			this.labelNegX.Size = new System.Drawing.Size(32, 23);
			this.labelNegX.TabIndex = 54;
			this.labelNegX.Text = "左面";
			this.labelNegX.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxNegX
			// 
			this.pictureBoxNegX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxNegX.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxNegX.Name = "pictureBoxNegX";
			this.pictureBoxNegX.Size = new System.Drawing.Size(48, 48);
			this.pictureBoxNegX.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxNegX.TabIndex = 0;
			this.pictureBoxNegX.TabStop = false;
			this.pictureBoxNegX.Tag = "1";
			this.pictureBoxNegX.DoubleClick += new System.EventHandler(this.SixImage_DoubleClick);
			this.pictureBoxNegX.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseMove);
			this.pictureBoxNegX.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseDown);
			// 
			// panelPosY
			// 
			this.panelPosY.AllowDrop = true;
			this.panelPosY.Controls.Add(this.labelPosY);
			this.panelPosY.Controls.Add(this.pictureBoxPosY);
			this.panelPosY.Location = new System.Drawing.Point(48, 0);
			this.panelPosY.Name = "panelPosY";
			this.panelPosY.Size = new System.Drawing.Size(48, 48);
			this.panelPosY.TabIndex = 6;
			this.panelPosY.Tag = "2";
			this.panelPosY.DragDrop += new System.Windows.Forms.DragEventHandler(this.SixImage_DragDrop);
			this.panelPosY.DragOver += new System.Windows.Forms.DragEventHandler(this.SixImage_DragOver);
			// 
			// labelPosY
			// 
			this.labelPosY.Location = new System.Drawing.Point(8, 16);
			this.labelPosY.Name = "labelPosY";
			this.labelPosY.Size = new System.Drawing.Size(32, 23);
			this.labelPosY.TabIndex = 55;
			this.labelPosY.Text = "上面";
			this.labelPosY.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxPosY
			// 
			this.pictureBoxPosY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxPosY.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxPosY.Name = "pictureBoxPosY";
			this.pictureBoxPosY.Size = new System.Drawing.Size(48, 48);
			this.pictureBoxPosY.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxPosY.TabIndex = 2;
			this.pictureBoxPosY.TabStop = false;
			this.pictureBoxPosY.Tag = "2";
			this.pictureBoxPosY.DoubleClick += new System.EventHandler(this.SixImage_DoubleClick);
			this.pictureBoxPosY.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseMove);
			this.pictureBoxPosY.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SixImage_MouseDown);
			// 
			// textBoxCubeFile
			// 
			this.textBoxCubeFile.Location = new System.Drawing.Point(464, 32);
			this.textBoxCubeFile.Name = "textBoxCubeFile";
			this.textBoxCubeFile.Size = new System.Drawing.Size(64, 19);
			this.textBoxCubeFile.TabIndex = 63;
			this.textBoxCubeFile.Text = "*";
			this.textBoxCubeFile.Visible = false;
			this.textBoxCubeFile.TextChanged += new System.EventHandler(this.textBoxCubeFile_TextChanged);
			// 
			// textBoxPosX
			// 
			this.textBoxPosX.Location = new System.Drawing.Point(464, 72);
			this.textBoxPosX.Name = "textBoxPosX";
			this.textBoxPosX.Size = new System.Drawing.Size(16, 19);
			this.textBoxPosX.TabIndex = 64;
			this.textBoxPosX.Tag = "0";
			this.textBoxPosX.Text = "*";
			this.textBoxPosX.Visible = false;
			this.textBoxPosX.TextChanged += new System.EventHandler(this.textBoxSixImage_TextChanged);
			// 
			// textBoxNegX
			// 
			this.textBoxNegX.Location = new System.Drawing.Point(480, 72);
			this.textBoxNegX.Name = "textBoxNegX";
			this.textBoxNegX.Size = new System.Drawing.Size(16, 19);
			this.textBoxNegX.TabIndex = 65;
			this.textBoxNegX.Tag = "1";
			this.textBoxNegX.Text = "*";
			this.textBoxNegX.Visible = false;
			this.textBoxNegX.TextChanged += new System.EventHandler(this.textBoxSixImage_TextChanged);
			// 
			// textBoxNegY
			// 
			this.textBoxNegY.Location = new System.Drawing.Point(512, 72);
			this.textBoxNegY.Name = "textBoxNegY";
			this.textBoxNegY.Size = new System.Drawing.Size(16, 19);
			this.textBoxNegY.TabIndex = 67;
			this.textBoxNegY.Tag = "3";
			this.textBoxNegY.Text = "*";
			this.textBoxNegY.Visible = false;
			this.textBoxNegY.TextChanged += new System.EventHandler(this.textBoxSixImage_TextChanged);
			// 
			// textBoxPosY
			// 
			this.textBoxPosY.Location = new System.Drawing.Point(496, 72);
			this.textBoxPosY.Name = "textBoxPosY";
			this.textBoxPosY.Size = new System.Drawing.Size(16, 19);
			this.textBoxPosY.TabIndex = 66;
			this.textBoxPosY.Tag = "2";
			this.textBoxPosY.Text = "*";
			this.textBoxPosY.Visible = false;
			this.textBoxPosY.TextChanged += new System.EventHandler(this.textBoxSixImage_TextChanged);
			// 
			// textBoxNegZ
			// 
			this.textBoxNegZ.Location = new System.Drawing.Point(544, 72);
			this.textBoxNegZ.Name = "textBoxNegZ";
			this.textBoxNegZ.Size = new System.Drawing.Size(16, 19);
			this.textBoxNegZ.TabIndex = 69;
			this.textBoxNegZ.Tag = "5";
			this.textBoxNegZ.Text = "*";
			this.textBoxNegZ.Visible = false;
			this.textBoxNegZ.TextChanged += new System.EventHandler(this.textBoxSixImage_TextChanged);
			// 
			// textBoxPosZ
			// 
			this.textBoxPosZ.Location = new System.Drawing.Point(528, 72);
			this.textBoxPosZ.Name = "textBoxPosZ";
			this.textBoxPosZ.Size = new System.Drawing.Size(16, 19);
			this.textBoxPosZ.TabIndex = 68;
			this.textBoxPosZ.Tag = "4";
			this.textBoxPosZ.Text = "*";
			this.textBoxPosZ.Visible = false;
			this.textBoxPosZ.TextChanged += new System.EventHandler(this.textBoxSixImage_TextChanged);
			// 
			// buttonBrass
			// 
			this.buttonBrass.Location = new System.Drawing.Point(104, 496);
			this.buttonBrass.Name = "buttonBrass";
			this.buttonBrass.Size = new System.Drawing.Size(40, 23);
			this.buttonBrass.TabIndex = 13;
			this.buttonBrass.Tag = "4";
			this.buttonBrass.Text = "真鍮";
			this.buttonBrass.Click += new System.EventHandler(this.buttonMaterial_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 544);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 24);
			this.label4.TabIndex = 70;
			this.label4.Text = "(C) 2006 Taro Example";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FormOptions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(458, 575);
			this.Controls.Add(this.buttonBrass);
			this.Controls.Add(this.textBoxNegZ);
			this.Controls.Add(this.textBoxPosZ);
			this.Controls.Add(this.textBoxNegY);
			this.Controls.Add(this.textBoxPosY);
			this.Controls.Add(this.textBoxNegX);
			this.Controls.Add(this.textBoxPosX);
			this.Controls.Add(this.textBoxCubeFile);
			this.Controls.Add(this.textBoxImageFile);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.buttonCopper);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.buttonIron);
			this.Controls.Add(this.buttonAlumi);
			this.Controls.Add(this.buttonSilver);
			this.Controls.Add(this.buttonGlass);
			this.Controls.Add(this.buttonGold);
			this.Controls.Add(this.checkBoxAntiAliasEnable);
			this.Controls.Add(this.checkBoxBloomFilterEnable);
			this.Controls.Add(this.checkBoxSoundEnable);
			this.Controls.Add(this.tabControlGems);
			this.Controls.Add(this.pictureBoxPreview);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.checkBoxFloorReflect);
			this.Controls.Add(this.linkLabelHome);
			this.Controls.Add(this.label4);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOptions";
			this.ShowInTaskbar = false;
			this.Text = "Lorvovel\'s Gems Sceeensaverの設定";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownReloadCycle)).EndInit();
			this.tabControlGems.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.tabPage4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackBarFloorBright)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarBgBright)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackBarRepeatCount)).EndInit();
			this.tabControlFloorImage.ResumeLayout(false);
			this.tabPageFile.ResumeLayout(false);
			this.panelFloorImage.ResumeLayout(false);
			this.tabPageDesktop.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.tabControlBgImage.ResumeLayout(false);
			this.tabPageCubeMap.ResumeLayout(false);
			this.panelCubeMap.ResumeLayout(false);
			this.tabPageSixImage.ResumeLayout(false);
			this.panelNegY.ResumeLayout(false);
			this.panelNegZ.ResumeLayout(false);
			this.panelPosX.ResumeLayout(false);
			this.panelPosZ.ResumeLayout(false);
			this.panelNegX.ResumeLayout(false);
			this.panelPosY.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Process.Start with the label text hands it to the shell, which opens it in the default
		/// handler.
		/// </summary>
		private void linkLabelHome_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// 訪問済みの色を付ける。
			linkLabelHome.LinkVisited = true;

			// ホームページを既定のブラウザで表示する。
			System.Diagnostics.Process.Start(linkLabelHome.Text);
		}

		// 設定情報の保存
		public void WriteConfig()
		{
			// A fresh Config is filled entirely from control state. File paths come from the
			// hidden text boxes, not from the picture boxes.
			Config config = new Config();
			config.floor_image = textBoxImageFile.Text;

			config.cube_image = textBoxCubeFile.Text;
			for(int i = 0; i < 6; i++)
			{
				config.six_image[i] = SixImageTextBoxList[i].Text;
			}
			config.repeat_count = trackBarRepeatCount.Value;
			config.reload_enable = checkBoxImageReload.Checked;
			config.sound_enable = checkBoxSoundEnable.Checked;
			config.antialias_enable = checkBoxAntiAliasEnable.Checked;
			config.bloom_filter_enable = checkBoxBloomFilterEnable.Checked;
			config.reload_cycle = (int)numericUpDownReloadCycle.Value;
			config.bg_bright = trackBarBgBright.Value;
			config.floor_bright = trackBarFloorBright.Value;
			config.floor_reflect = checkBoxFloorReflect.Checked;
			// Floor tab index 1 is the desktop page, and index 0 the image file page.
			config.use_desktop = (tabControlFloorImage.SelectedIndex == 1);
			// Background tab index 1 is the six-image page, and index 0 the single cube map file.
			config.use_six_image = (tabControlBgImage.SelectedIndex == 1);

			// 4玉分のデータを設定
			for(int i = 0; i < 4; i++)
			{
				// Track bars hold integers, so they are scaled to the stored floats: reflect and
				// refract are percent times 0.01, and refract index is tenths times 0.1 (a value
				// of 15 becomes 1.5).
				GemControl gc = GemControlList[i];
				config.ball_info[i] = new BallInfo(
					IColor.FromColor(gc.pictureBoxDiffuse.BackColor),
					IColor.FromColor(gc.pictureBoxSpecular.BackColor),
					gc.trackBarSpecularPower.Value,
					gc.trackBarReflect.Value * 0.01f,
					gc.trackBarRefract.Value * 0.01f,
					gc.trackBarRefractIndex.Value * 0.1f);
			}

			// Nothing is written until this call, so a failure in the loop above leaves the stored
			// settings unchanged.
			config.write();
		}

		// 設定情報の読み込み
		public void ReadConfig()
		{
			// Setting the hidden text boxes below fires their TextChanged handlers, which rebuild
			// the thumbnails from the stored paths.
			Config config = Config.read();
			textBoxImageFile.Text = config.floor_image;

			textBoxCubeFile.Text = config.cube_image;
			for(int i = 0; i < 6; i++)
			{
				SixImageTextBoxList[i].Text = config.six_image[i];
			}
			// Stored values are clamped to the bar's 1..32 range first, because setting
			// TrackBar.Value outside Minimum..Maximum throws ArgumentOutOfRangeException.
			int cnt = config.repeat_count;
			if(cnt < trackBarRepeatCount.Minimum)
			{
				cnt = trackBarRepeatCount.Minimum;
			}
			if(cnt > trackBarRepeatCount.Maximum)
			{
				cnt = trackBarRepeatCount.Maximum;
			}
			trackBarRepeatCount.Value = cnt;
			checkBoxImageReload.Checked = config.reload_enable;
			checkBoxSoundEnable.Checked = config.sound_enable;
			checkBoxAntiAliasEnable.Checked = config.antialias_enable;
			checkBoxBloomFilterEnable.Checked = config.bloom_filter_enable;
			// Same clamping for the 1..999 cycle; NumericUpDown.Value also throws when the value
			// is out of range.
			int cycle = config.reload_cycle;
			if(cycle < numericUpDownReloadCycle.Minimum)
			{
				cycle = (int)numericUpDownReloadCycle.Minimum;
			}
			if(cycle > numericUpDownReloadCycle.Maximum)
			{
				cycle = (int)numericUpDownReloadCycle.Maximum;
			}
			numericUpDownReloadCycle.Value = cycle;
			trackBarBgBright.Value = config.bg_bright;
			trackBarFloorBright.Value = config.floor_bright;
			checkBoxFloorReflect.Checked = config.floor_reflect;
			// Changing SelectedIndex fires the tab handlers, but they reload scene images only if
			// the preview device already exists.
			tabControlFloorImage.SelectedIndex = (config.use_desktop ? 1 : 0);
			tabControlBgImage.SelectedIndex = (config.use_six_image ? 1 : 0);

			BallInfo binfo;
			GemControl gc;
			for(int i = 0; i < 4; i++)
			{
				binfo = config.ball_info[i];
				gc = GemControlList[i];
				gc.pictureBoxDiffuse.BackColor = binfo.diffuse.GetColor();	// Diffuse
				gc.pictureBoxSpecular.BackColor = binfo.specular.GetColor();	// Specular
				// Inverse of the WriteConfig scaling: round, then clamp to the bar's range. For
				// example, refract_index 1.52 becomes 15.2, then 15, within 10..30 (1.0..3.0).
				// Math.Round rounds halves to even.
				gc.trackBarSpecularPower.Value = limit((int)Math.Round(binfo.specular_power),1,100);
				gc.trackBarReflect.Value = limit((int)Math.Round(binfo.reflect * 100),0,100);
				gc.trackBarRefract.Value = limit((int)Math.Round(binfo.refract * 100),0,100);
				gc.trackBarRefractIndex.Value = limit((int)Math.Round(binfo.refract_index * 10),10,30);
			}
		}
		/// <summary>
		/// Clamps v into [min, max] and assumes min &lt;= max; for example, limit(150, 0, 100)
		/// returns 100 and limit(-3, 0, 100) returns 0.
		/// </summary>
		private static int limit(int v, int min, int max)
		{
			if(v < min) v = min;
			else if(v > max) v = max;
			return v;
		}

		// 記録したパラメータを元にDirectXの環境を初期化する
		// プレビューウィンドウに描画される
		public bool InitializeGraphics()
		{
			// Returns false rather than throwing when Direct3D refuses the device, so callers can
			// decide whether to carry on or exit.
			bool result;
			try {
				// プレゼンテーションパラメータの初期化
				presentParams.PresentFlag = Microsoft.DirectX.Direct3D.PresentFlag.None;
				presentParams.Windowed = true;
				presentParams.SwapEffect = Microsoft.DirectX.Direct3D.SwapEffect.Discard;

				// デバイスの作成
				if(device != null) device.Dispose();
				// Any earlier device is disposed just above, so Render's recovery path can call
				// this method again. The preview picture box is the presentation window.
				device = new Device(
					0, 
					Microsoft.DirectX.Direct3D.DeviceType.Hardware, pictureBoxPreview,
					CreateFlags.SoftwareVertexProcessing, 
					new Microsoft.DirectX.Direct3D.PresentParameters[] { presentParams });

				// デバイスのリセット対応
				device.DeviceReset += new EventHandler(this.OnResetDevice);
				// リセットされた時に呼ばれるメソッドを実行する
				OnResetDevice(device, null);
				// Calling OnResetDevice directly builds the same buffers and scene assets that a
				// later DeviceReset event rebuilds.
				result = true;
			}
			catch(DirectXException) {
				result = false;
			}
			return result;
		}

		// デバイスがリセットされた時に呼ばれるメソッド
		public void OnResetDevice(object sender, EventArgs e)
		{
			try {
				// The device comes from sender, not the field, because the DeviceReset event
				// passes the device being reset.
				Device device = (Device)sender;

				// フレームバッファサイズの決定
				int w = (int)Math.Ceiling(Math.Log(this.pictureBoxPreview.Width, 2));
				int h = (int)Math.Ceiling(Math.Log(this.pictureBoxPreview.Height, 2));
				w = 1 << w;
				h = 1 << h;

				// フレームバッファの作成
				if(back_frame_buffer != null) back_frame_buffer.Dispose();
				// Default-pool render-target textures do not survive a device reset, which is why
				// they are created here rather than once.
				back_frame_buffer = new Texture(device, w, h, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);

				// デプスバッファ（Zバッファ）の作成
				if(back_depth_surface != null) back_depth_surface.Dispose();
				// Depth-stencil surface has the same w × h as the colour texture so the two can be
				// bound together in DrawFrame.
				back_depth_surface = device.CreateDepthStencilSurface(
					w, h, DepthFormat.D24S8, MultiSampleType.None, 0, true);

				// シーンの再読み込み
				if(scene != null)
				{
					// After the scene resources are rebuilt, the gems get presets 0 to 3 with the
					// same clamp-and-scale used elsewhere; Render overwrites them from the gem
					// editors on the next tick.
					scene.ResetDevice(device);
					BallInfo binfo;
					for(int i = 0 ; i < 4 ; i ++)
					{
						binfo = BallInfo.GetPreset(i);
						scene.SetBall(
							i,
							binfo.diffuse.GetColor(), 
							binfo.specular.GetColor(),
							limit((int)Math.Round(binfo.specular_power),1,100), 
							limit((int)Math.Round(binfo.reflect * 100),0,100) * 0.01f, 
							limit((int)Math.Round(binfo.refract * 100),0,100) * 0.01f,
							limit((int)Math.Round(binfo.refract_index * 10),10,30) * 0.1f);
					}
					// A null path together with the desktop bitmap selects the desktop floor;
					// otherwise the file path from the hidden text box is used.
					scene.LoadFloorImage(device, 
						(tabControlFloorImage.SelectedIndex == 1) ?
							null : textBoxImageFile.Text,
						desktop);
					LoadCubeImage();
				}
				// フィルターの再作成
				if(filter != null)
				{
					// Filter buffers are rebuilt at the same power-of-two size as the frame buffer
					// they read.
					filter.ResetDevice(device, w, h);
				}
			}
			catch(DirectXException) {
				// Any failure while rebuilding ends the whole process with code -1, including
				// failures raised from Scene or Filter.
				Environment.Exit(-1);
			}
			catch(System.Exception) {
				Environment.Exit(-1);
			}
		}
		

		// 画面窓の描画を行う
		private void Render()
		{
			// Timer ticks start as soon as the form exists, so this guard covers every tick before
			// InitializeGraphics has succeeded.
			if(device == null) return;

			// 経過時間を測る
			try {
				int t_new = System.Environment.TickCount;
				// Environment.TickCount is in milliseconds, so t is the time elapsed since the
				// previous tick, or 0 on the first one.
				int t = (last_tick < 0) ? (0) : (t_new - last_tick);
				// Each tick below, the camera target moves 20% of the remaining gap toward the gem
				// on the selected tab, which gives a smooth exponential follow.
				last_tick = t_new;

				// 表示しているボール
				int sel = tabControlGems.SelectedIndex;

				// カメラの位置の調整
				camera.position = camera.position * 0.8f
					+ scene.GetBallPosition(sel) * 0.2f;

				// カメラの移動
				camera.ry += t * 0x10000 / 1000 / 60;

				// カメラの距離
				distance_cnt += t * 0x10000 / 1000 / 30;
				// With t in ms, ry gains 0x10000 every 60 s; for example, t = 10 gives 655360 /
				// 1000 / 60 = 10 after integer division. The distance phase advances one 0x10000
				// cycle every 30 s, so the distance swings between 4000 and 6000.
				camera.distance = (float)(5000 + 1000 * Math.Sin((distance_cnt & 0xFFFF) * 2 * Math.PI / 0x10000));

				// プロジェクション行列の設定
				int x = pictureBoxPreview.Width;
				int y = pictureBoxPreview.Height;
				// The field of view is stored in degrees and converted to radians; the aspect
				// ratio comes from the preview size, 192/192 = 1.
				camera.pers = Matrix.PerspectiveFovLH(
					camera.gakaku * (float)Math.PI / 180.0f,
					(float)x / (float)y, 
					camera.z_near,
					camera.z_far);
				device.Transform.Projection = camera.pers;

				// カメラの行列を計算
				Matrix matrix = camera.get_matrix();
				
				// ビュー行列はモデルビュー行列から切り離して保存しておく
				Matrix view_matrix = Matrix.Invert(matrix);

				// Controls are read every frame instead of through change events, so slider,
				// checkbox and gem edits show up on the next tick.
				scene.repeat_count = trackBarRepeatCount.Value;
				scene.bg_bright = trackBarBgBright.Value / 100f;
				scene.floor_bright = trackBarFloorBright.Value / 100f;
				scene.floor_reflect = checkBoxFloorReflect.Checked;
				// 玉の設定を読み込む
				GemControl gc;
				for(int i = 0; i < 4; i++)
				{
					gc = GemControlList[i];
					// Same integer-to-float scaling as WriteConfig, applied directly without
					// clamping, because the bars already enforce their ranges.
					scene.SetBall(i, 
						gc.pictureBoxDiffuse.BackColor, 
						gc.pictureBoxSpecular.BackColor, 
						gc.trackBarSpecularPower.Value, 
						gc.trackBarReflect.Value * 0.01f, 
						gc.trackBarRefract.Value * 0.01f, 
						gc.trackBarRefractIndex.Value * 0.1f);
				}

				// DrawFrame is static and takes all its state as arguments, so the full
				// screensaver can share it.
				DrawFrame(device, camera, scene, filter, back_frame_buffer, back_depth_surface, view_matrix,
					checkBoxFloorReflect.Checked, checkBoxAntiAliasEnable.Checked, checkBoxBloomFilterEnable.Checked);

			} 
			catch(Microsoft.DirectX.DirectXException e) {
				// デバイス紛失
				if(!InitializeGraphics()) {
					// A DirectXException is treated as a lost device: the graphics are rebuilt,
					// and only if that fails does the process exit with the DirectX error code.
					System.Environment.Exit(e.ErrorCode);
				}
			}
		}

		// 一枚の画面の描画（設定画面のプレビューとスクリーンセーバーで共通）
		internal static void DrawFrame(Device device, Camera camera, Scene scene, Filter filter,
			Texture back_frame_buffer, Surface back_depth_surface, Matrix view_matrix,
			bool floor_reflect, bool antialias, bool bloom)
		{
			// シーンの描画
			device.BeginScene();

			// The normal view is set first: DrawCubeMap takes the camera position from it while it
			// renders each ball's reflection cube map, then puts back the render target.
			device.Transform.View = camera.view = view_matrix;

			// 背景
			scene.cull_flip = false;
			// The background is drawn with normal culling before any render target switch.
			scene.DrawCubeMap(device);

			// 元画面保存
			Surface back_buffer = device.GetRenderTarget(0);
			// The current target is kept so it can be restored later; level 0 of the off-screen
			// texture becomes the target for the gems.
			Surface frame_buffer = back_frame_buffer.GetSurfaceLevel(0);
			device.SetRenderTarget(0, frame_buffer);	//レンダーターゲット
			device.DepthStencilSurface = back_depth_surface;

			// The reflection pass runs first, so the mirrored gems are already in the frame buffer
			// before the normal pass draws over them.
			if(floor_reflect)
			{
				// 作画する他のオブジェクトとの整合性をとるために床に映る他の物体の描画を
				// 先に行う。
				device.Transform.View = camera.view = Matrix.Scaling(1, -1, 1) * view_matrix;
				// Scaling Y by -1 ahead of the view mirrors the world through the floor plane. The
				// clear sets the colour to 0, depth to 1.0 and stencil to 0.
				device.Clear(
					Microsoft.DirectX.Direct3D.ClearFlags.Target
					| Microsoft.DirectX.Direct3D.ClearFlags.ZBuffer,
					0, 1.0f, 0);
				// Mirroring reverses triangle winding, so the scene is told to flip its culling
				// for this pass.
				scene.cull_flip = true;
				// ボール（床に映る物）
				scene.Draw(device);
			}
			device.Transform.View = camera.view = view_matrix;
			// Only depth is cleared here, so the mirrored image stays as the backdrop while its
			// depth values no longer hide the real gems.
			device.Clear(
				Microsoft.DirectX.Direct3D.ClearFlags.ZBuffer,
				0, 1.0f, 0);
			scene.cull_flip = false;
			// ボール
			scene.Draw(device);
			// 直前の画面に戻す
			device.SetRenderTarget(0, back_buffer);
			// Rendering returns to the window's back buffer, and the off-screen depth surface is
			// detached from the device.
			device.DepthStencilSurface = null;
			// These surface objects were obtained in this call, so they are released here every
			// frame.
			frame_buffer.Dispose();
			back_buffer.Dispose();

			// アンチエイリアス
			if(antialias)
			{
				// The blur runs before the bloom, so when both are on, the bloom works on the
				// blurred image.
				filter.DrawBlur(device, back_frame_buffer);
			}
			// ブルーム
			if(bloom)
			{
				filter.DrawBloom(device, back_frame_buffer, false);
			}

			// 結果をバックバッファへ転送
			Filter.DrawBuffer(device, null, back_frame_buffer, -1);
				
			// シーンの終了
			device.EndScene();

			// 画面の表示
			device.Present();
		}

		// 画面を設定
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Fires every 10 ms (set on timer1), which gives at most about 100 preview frames per
			// second.
			Render();
		}

		private void trackBarFloorBright_ValueChanged(object sender, System.EventArgs e)
		{
			// The three label handlers reflect only the bar value in text; the scene reads the
			// bars itself in Render.
			labelFloorBright.Text = trackBarFloorBright.Value.ToString()+"%";
		}

		private void trackBarBgBright_ValueChanged(object sender, System.EventArgs e)
		{
			labelBgBright.Text = trackBarBgBright.Value.ToString()+"%";
		}

		private void trackBarRepeatCount_ValueChanged(object sender, System.EventArgs e)
		{
			labelRepeatCount.Text = trackBarRepeatCount.Value.ToString()+"回";
		}

		/// <summary>
		/// Switching the floor tab reloads the floor image at once; index 1 passes a null path so
		/// the desktop bitmap is used.
		/// </summary>
		private void tabControlFloorImage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(device != null)
			{
				scene.LoadFloorImage(device, 
					(tabControlFloorImage.SelectedIndex == 1) ?
						null : textBoxImageFile.Text,
					desktop);
			}
		}

		/// <summary>
		/// Fallback image reader for files that GDI+ cannot open. It returns null when the file is
		/// not a 2D texture or when any step fails.
		/// </summary>
		private Bitmap FloorImageTextureLoader(string fn)
		{
			Microsoft.DirectX.Direct3D.Device device = null;
			Bitmap bmp = null;

			try {
				// ファイル情報から画像サイズを取得する
				Microsoft.DirectX.Direct3D.ImageInformation info;
				try {
					info = Microsoft.DirectX.Direct3D.TextureLoader.ImageInformationFromFile(fn);
					// Only plain 2D textures are accepted; cube and volume files return null.
					if(info.ResourceType != Microsoft.DirectX.Direct3D.ResourceType.Textures)
						return null;	// 二次元テクスチャでない
				} catch {
					return null;	// 画像ファイルではない
				}
				int w = info.Width, h = info.Height;

				// Bitmap の作成
				bmp = new Bitmap(w, h);
				// DirectX 関係
				// プレゼンテーションパラメータの初期化
				Microsoft.DirectX.Direct3D.PresentParameters presentParams = new Microsoft.DirectX.Direct3D.PresentParameters();
				presentParams.PresentFlag = Microsoft.DirectX.Direct3D.PresentFlag.None;
				presentParams.Windowed = true;
				presentParams.SwapEffect = Microsoft.DirectX.Direct3D.SwapEffect.Discard;

				// デバイスの作成
				device = new Microsoft.DirectX.Direct3D.Device(
					0, 
					Microsoft.DirectX.Direct3D.DeviceType.Hardware, this,
					CreateFlags.SoftwareVertexProcessing, 
					new Microsoft.DirectX.Direct3D.PresentParameters[] { presentParams });
				// テクスチャの生成
				Microsoft.DirectX.Direct3D.Texture texture = Microsoft.DirectX.Direct3D.TextureLoader.FromFile(device,
					fn, w, h, 1, Microsoft.DirectX.Direct3D.Usage.None,
					Microsoft.DirectX.Direct3D.Format.X8R8G8B8, Microsoft.DirectX.Direct3D.Pool.Managed,
					Microsoft.DirectX.Direct3D.Filter.Box, Microsoft.DirectX.Direct3D.Filter.None, 0);
				// 画像データをテクスチャにロックする
				Microsoft.DirectX.GraphicsStream stream;
				try {
					stream = texture.LockRectangle(
						0, Microsoft.DirectX.Direct3D.LockFlags.ReadOnly);
					// ストリームから Bitmap の作成
					try {
						// Reads w × h pixels of 4 bytes each in row order, as blue, green, red and
						// an unused byte, and rebuilds them with SetPixel.
						for(int y = 0; y < h; y ++) {
							for(int x = 0; x < w; x ++) {
								int b = stream.ReadByte();
								int g = stream.ReadByte();
								int r = stream.ReadByte();
								stream.ReadByte();
								bmp.SetPixel(x, y, Color.FromArgb(r, g, b));
							}
						}
					} finally {
						if(stream != null) stream.Dispose();
					}

					// テクスチャのアンロック
					texture.UnlockRectangle(0);
				} finally {
					if(texture != null) texture.Dispose();
				}
			}
			catch(Exception) {
				// Any exception drops the partly filled bitmap and reports failure as null.
				bmp = null;
			} finally {
				// デバイスの解体
				if(device != null) device.Dispose();
			}
			return bmp;
		}

		/// <summary>
		/// Rebuilds the floor thumbnail whenever the hidden path changes, whether from ReadConfig,
		/// the file dialog or a drop.
		/// </summary>
		private void textBoxImageFile_TextChanged(object sender, System.EventArgs e)
		{
			// 画像ファイルが変更されたので、表示画像の変更を行う。
			toolTip1.SetToolTip(pictureBoxFloorImage, textBoxImageFile.Text);
			labelFloorImage.Visible = true;
			// 床の画像の表示
			if(pictureBoxFloorImage.Image != null)
			{
				// The previous thumbnail is disposed before it is replaced so its GDI+ resources
				// are freed.
				pictureBoxFloorImage.Image.Dispose();
			}
			// とりあえず画像を初期化しておく
			pictureBoxFloorImage.Image = null;
			try
			{
				Bitmap bmp = null;
				try {
					bmp = new Bitmap(textBoxImageFile.Text);
				} catch {
					// ローダーによる画像の読み込みを試みる
					bmp = FloorImageTextureLoader(textBoxImageFile.Text);
					if(bmp == null) {
						// Throwing here skips to the empty outer catch, leaving the hint label
						// visible and no image shown.
						throw new System.Exception("load failure");
					}
				}
				pictureBoxFloorImage.Image = bmp;
				// Compares the aspect ratio with 4:3: Width*3 < Height*4 means the image is taller
				// than 4:3. For example, 100×200 gives 300 < 800, so w = 100*148/200 = 74, h =
				// 148, both minus 4 is 70×144, placed at (63, 4).
				if((bmp.Width * 3) < (bmp.Height * 4))
				{
					// タブページより縦長
					int w = bmp.Width * tabPageFile.Height / bmp.Height;
					int h = w * bmp.Height / bmp.Width;
					w -= 4; h -= 4;
					pictureBoxFloorImage.Size = new Size(w, h);
					pictureBoxFloorImage.Location = new Point(
						2 + (tabPageFile.Width - w) / 2,
						2 + (tabPageFile.Height - h) / 2);
				}
				else
				{
					// タブページより横長
					int h = bmp.Height * tabPageFile.Width / bmp.Width;
					int w = h * bmp.Width / bmp.Height;
					w -= 4; h -= 4;
					pictureBoxFloorImage.Size = new Size(w, h);
					pictureBoxFloorImage.Location = new Point(
						2 + (tabPageFile.Width - w) / 2,
						2 + (tabPageFile.Height - h) / 2);
				}
				labelFloorImage.Visible = false;
			}
			catch
			{
			}
			// With no image, the picture box goes back to filling the page.
			if(pictureBoxFloorImage.Image == null)
			{
				pictureBoxFloorImage.Size = tabPageFile.Size;
				pictureBoxFloorImage.Location = new Point(0, 0);
			}
		}

		/// <summary>
		/// Builds a thumbnail of a cube map file, with its faces laid out as a 4×3 cross.
		/// </summary>
		private void textBoxCubeFile_TextChanged(object sender, System.EventArgs e)
		{
			Microsoft.DirectX.Direct3D.Device dev = null;
			toolTip1.SetToolTip(pictureBoxCubeMap, textBoxCubeFile.Text);
			if(pictureBoxCubeMap.Image != null)
			{
				pictureBoxCubeMap.Image.Dispose();
			}
			pictureBoxCubeMap.Image = null;
			labelCubeMap.Visible = true;

			try
			{
				Microsoft.DirectX.Direct3D.ImageInformation info;
				try {
					info = Microsoft.DirectX.Direct3D.TextureLoader.ImageInformationFromFile(textBoxCubeFile.Text);
					// Non-cube files return early; the finally block still runs, but dev is still
					// null then.
					if(info.ResourceType != Microsoft.DirectX.Direct3D.ResourceType.CubeTexture)
						return;
				} catch {
					return;
				}

				// ピクチャボックスのサイズからキューブマップ１面のサイズを取得
				int cell_size = pictureBoxCubeMap.Width / 4;
				int cell_size_2 = pictureBoxCubeMap.Height / 3;
				cell_size = Math.Min(cell_size, cell_size_2);
				// Each face is decoded at 64×64 into bmp2 and then scaled into its 48-pixel cell
				// by DrawImage.
				int size = 64;
				
				Bitmap bmp = new Bitmap(cell_size * 4, cell_size * 3);
				Bitmap bmp2 = new Bitmap(size, size);

				// DirectX 関係
				// プレゼンテーションパラメータの初期化
				Microsoft.DirectX.Direct3D.PresentParameters presentParams = new Microsoft.DirectX.Direct3D.PresentParameters();
				presentParams.PresentFlag = Microsoft.DirectX.Direct3D.PresentFlag.None;
				presentParams.Windowed = true;
				presentParams.SwapEffect = Microsoft.DirectX.Direct3D.SwapEffect.Discard;

				// デバイスの作成
				dev = new Microsoft.DirectX.Direct3D.Device(
					0, 
					Microsoft.DirectX.Direct3D.DeviceType.Hardware, this,
					Microsoft.DirectX.Direct3D.CreateFlags.SoftwareVertexProcessing,
					new Microsoft.DirectX.Direct3D.PresentParameters[] { presentParams });
				// テクスチャの生成
				Microsoft.DirectX.Direct3D.CubeTexture texture = Microsoft.DirectX.Direct3D.TextureLoader.FromCubeFile(dev,
					textBoxCubeFile.Text, size, 1, Microsoft.DirectX.Direct3D.Usage.None,
					Microsoft.DirectX.Direct3D.Format.X8R8G8B8, Microsoft.DirectX.Direct3D.Pool.Managed,
					Microsoft.DirectX.Direct3D.Filter.Box, Microsoft.DirectX.Direct3D.Filter.None, 0);
				// 各面を変換する
				try {
					// Face index f follows Direct3D's cube face order PosX, NegX, PosY, NegY,
					// PosZ, NegZ, which is also the order of units.
					for(int f = 0; f < 6; f ++) {
						// 六面の変換場所
						Point[] units = {new Point(2, 1), // PosX
											new Point(0, 1), // NegX
											new Point(1, 0), // PosY
											new Point(1, 2), // NegY
											new Point(1, 1), // PosZ
											new Point(3, 1)};// NegZ

						// 画像データをテクスチャにロックする
						Microsoft.DirectX.GraphicsStream stream;
						stream = texture.LockRectangle(
							(Microsoft.DirectX.Direct3D.CubeMapFace)f, 0,
							Microsoft.DirectX.Direct3D.LockFlags.ReadOnly);
						// ストリームから Bitmap の作成
						try {
							for(int y = 0; y < size; y ++) {
								for(int x = 0; x < size; x ++) {
									int b = stream.ReadByte();
									int g = stream.ReadByte();
									int r = stream.ReadByte();
									stream.ReadByte();
									bmp2.SetPixel(x, y, Color.FromArgb(r, g, b));
								}
							}
						} finally {
							if(stream != null) stream.Dispose();
						}
						// テクスチャのアンロック
						texture.UnlockRectangle((Microsoft.DirectX.Direct3D.CubeMapFace)f, 0);

						// ビットマップ結合
						Graphics grp = Graphics.FromImage(bmp);
						try {
							// Cell coordinates are multiplied by the cell size: PosX at (2,1)
							// lands at (96,48).
							grp.DrawImage(bmp2, new Rectangle(units[f].X * cell_size, units[f].Y * cell_size, cell_size, cell_size));
						} finally {
							if(grp != null) grp.Dispose();
						}
					}
				} finally {
					if(texture != null) texture.Dispose();
				}

				// bmpの縮小画像
				bmp2.Dispose();
			
				// bmp is set only after all six faces have been drawn, so a failure part way
				// leaves the picture box empty.
				pictureBoxCubeMap.Image = bmp;
				labelCubeMap.Visible = false;
			}
			catch(Exception)
			{
			}
			finally {
				// デバイスの解体
				if(dev != null) dev.Dispose();
			}
		}

		/// <summary>
		/// File drops are the only payload accepted, and they are shown as a copy.
		/// </summary>
		private void Control_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop)) {
				e.Effect = DragDropEffects.Copy;
			} else {
				e.Effect = DragDropEffects.None;
			}
		}
		/// <summary>
		/// An int payload is a face index from SixImage_MouseMove, meaning the user is swapping
		/// faces inside the form, so it is shown as a move; files are shown as a copy.
		/// </summary>
		private void SixImage_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(typeof(int))) {
				e.Effect = DragDropEffects.Move;
			} else if(e.Data.GetDataPresent(DataFormats.FileDrop)) {
				e.Effect = DragDropEffects.Copy;
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		private void pictureBoxFloorImage_DoubleClick(object sender, System.EventArgs e)
		{
			openFileDialog1.Title = "床画像ファイルの指定";
			openFileDialog1.Filter = "画像ファイル (*.bmp;*.jpg;*.png;*.dds)|*.bmp;*.jpg;*.png;*.dds"+
							"|すべてのファイル (*.*)|*.*";
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// Setting the path fires textBoxImageFile_TextChanged for the thumbnail; the scene
				// is then reloaded from the same path with no desktop bitmap.
				textBoxImageFile.Text = openFileDialog1.FileName;
				this.scene.LoadFloorImage(device, textBoxImageFile.Text, null);
			}
		}

		private void panelFloorImage_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop)) {
				string[] dropped_files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
				// The loop always breaks after the first entry, so only the first of several
				// dropped files is used.
				foreach(string s in dropped_files)
				{
					textBoxImageFile.Text = s;
					this.scene.LoadFloorImage(device, textBoxImageFile.Text, null);
					break;
				}
			}
		}

		/// <summary>
		/// The single cube file is used when tab 0 is selected; otherwise the six face paths are
		/// passed in PosX..NegZ order.
		/// </summary>
		private void LoadCubeImage()
		{
			if(tabControlBgImage.SelectedIndex == 0)
			{
				// キューブマップ使用時
				this.scene.LoadCubeImage(device, textBoxCubeFile.Text);
			}
			else
			{
				// ６面画像使用時
				this.scene.LoadCubeImage(device, new string[6] {
					textBoxPosX.Text, textBoxNegX.Text,
					textBoxPosY.Text, textBoxNegY.Text,
					textBoxPosZ.Text, textBoxNegZ.Text});

			}
		}

		private void tabControlBgImage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only reloads once the preview device exists.
			if(device != null)
			{
				LoadCubeImage();
			}
		}

		private void pictureBoxCubeMap_DoubleClick(object sender, System.EventArgs e)
		{
			openFileDialog1.Title = "背景画像ファイルの指定";
			openFileDialog1.Filter = "キューブマップファイル (*.dds)|*.dds"+
				"|すべてのファイル (*.*)|*.*";
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				textBoxCubeFile.Text = openFileDialog1.FileName;
				LoadCubeImage();
			}
		}

		private void panelCubeMap_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop)) {
				string[] dropped_files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
				foreach(string s in dropped_files)
				{
					textBoxCubeFile.Text = s;
					LoadCubeImage();
					break;
				}
			}
		}

		private void textBoxSixImage_TextChanged(object sender, System.EventArgs e)
		{
			TextBox tb = (TextBox)sender;
			// The Tag string is the face index into the three parallel arrays.
			int index = int.Parse((string)tb.Tag);
			toolTip1.SetToolTip(SixImagePictureBoxList[index],
				SixImageTextBoxList[index].Text);
			if(SixImagePictureBoxList[index].Image != null)
			{
				SixImagePictureBoxList[index].Image.Dispose();
			}
			// とりあえず画像を初期化しておく
			SixImagePictureBoxList[index].Image = null;
			SixImageLabelList[index].Visible = true;
			try
			{
				// Only GDI+ is tried here, so a face file that it cannot open, such as DDS, leaves
				// the caption label showing.
				SixImagePictureBoxList[index].Image = new Bitmap(SixImageTextBoxList[index].Text);
				SixImageLabelList[index].Visible = false;
			}
			catch
			{
			}
		}

		private void DropCubeImage(int drop_index, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(typeof(int))) {
				int drag_index = (int)e.Data.GetData(typeof(int));
				// Dropping a face onto itself does nothing.
				if(drop_index == drag_index) return;
				// 画像ファイル名を入れ替える。
				string dragged_name = SixImageTextBoxList[drag_index].Text;
				// Swaps the two paths; each assignment fires textBoxSixImage_TextChanged, so both
				// thumbnails refresh before the scene is reloaded.
				SixImageTextBoxList[drag_index].Text = SixImageTextBoxList[drop_index].Text;
				SixImageTextBoxList[drop_index].Text = dragged_name;
				this.scene.LoadCubeImage(device, new string[6] {
					textBoxPosX.Text, textBoxNegX.Text,
					textBoxPosY.Text, textBoxNegY.Text,
					textBoxPosZ.Text, textBoxNegZ.Text});
			} else if(e.Data.GetDataPresent(DataFormats.FileDrop)) {
				string[] dropped_files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
				foreach(string s in dropped_files)
				{
					// For file drops, only the first file replaces the path of the target face.
					SixImageTextBoxList[drop_index].Text = s;
					this.scene.LoadCubeImage(device, new string[6] {
						textBoxPosX.Text, textBoxNegX.Text,
						textBoxPosY.Text, textBoxNegY.Text,
						textBoxPosZ.Text, textBoxNegZ.Text});
					break;
				}
			}
		}

		private void SixImage_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Control c = (Control)sender;
			// The sender is the face panel, and its Tag matches the index of the picture box
			// inside it.
			int drop_index = int.Parse((string)c.Tag);
			DropCubeImage(drop_index, e);
		}

		private void buttonMaterial_Click(object sender, System.EventArgs e)
		{
			Button button = (Button)sender;
			// The button's Tag string is the preset index passed to BallInfo.GetPreset; the preset
			// applies to the gem on the selected tab only.
			int preset_index = int.Parse((string)button.Tag);
			BallInfo preset = BallInfo.GetPreset(preset_index);
			int index = tabControlGems.SelectedIndex;
			GemControl gc = GemControlList[index];
			gc.pictureBoxDiffuse.BackColor = preset.diffuse.GetColor();	// Diffuse
			gc.pictureBoxSpecular.BackColor = preset.specular.GetColor();	// Specular
			// Same round-and-clamp as ReadConfig, so presets stay within each bar's range; Render
			// shows the change on the next tick.
			gc.trackBarSpecularPower.Value = limit((int)Math.Round(preset.specular_power),1,100);
			gc.trackBarReflect.Value = limit((int)Math.Round(preset.reflect * 100),0,100);
			gc.trackBarRefract.Value = limit((int)Math.Round(preset.refract * 100),0,100);
			gc.trackBarRefractIndex.Value = limit((int)Math.Round(preset.refract_index * 10),10,30);
		}

		private void SixImage_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The pressed face and point, from which SixImage_MouseMove starts a drag.
			drag_index = int.Parse((string)((PictureBox)sender).Tag);
			drag_pos = new Point(e.X, e.Y);
		}

		private void SixImage_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A drag begins only while the left button is held and a face was pressed first.
			if((e.Button & MouseButtons.Left) !=0)
			{
				PictureBox pb = (PictureBox)sender;
				int index = int.Parse((string)pb.Tag);
				if(drag_index >= 0) {
					int xDiff = Math.Abs(e.X - drag_pos.X);
					int yDiff = Math.Abs(e.Y - drag_pos.Y);
					// The drag starts only after the pointer has moved beyond the system drag
					// rectangle, so an ordinary click or double-click does not start one.
					Size szDrag = SystemInformation.DragSize;
					// 十分移動したら
					if(xDiff > szDrag.Width || yDiff > szDrag.Height) {
						// ドラッグ開始
						SixImagePictureBoxList[index].DoDragDrop(drag_index,
							DragDropEffects.Move);
					}
				}
			}
		}

		private void SixImage_DoubleClick(object sender, System.EventArgs e)
		{
			PictureBox pb = (PictureBox)sender;
			// The face index comes from the Tag and picks both the caption for the title and the
			// text box to update.
			int index = int.Parse((string)pb.Tag);
			openFileDialog1.Title = "背景画像（"+SixImageNameList[index]+"）ファイルの指定";
			openFileDialog1.Filter = "画像ファイル (*.bmp;*.jpg;*.png;*.dds)|*.bmp;*.jpg;*.png;*.dds"+
				"|すべてのファイル (*.*)|*.*";
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				SixImageTextBoxList[index].Text = openFileDialog1.FileName;
				// LoadCubeImage uses the six face paths only while the six-image tab is selected;
				// otherwise it reloads the single cube file.
				LoadCubeImage();
			}
		}

		private void tabControlFloorImage_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] dropped_files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
				foreach(string s in dropped_files)
				{
					textBoxImageFile.Text = s;
					this.scene.LoadFloorImage(device, textBoxImageFile.Text, null);
					// A file dropped on the tab strip also switches to the file page; if the tab
					// changes, its SelectedIndexChanged handler loads the floor again.
					tabControlFloorImage.SelectedIndex = 0;
					break;
				}
			}
		}
	}
}
