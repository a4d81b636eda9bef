/*
 * Edits a gem's material through a user control with four track bars and two colour swatches, each
 * paired with a readout label. Each track bar's ValueChanged handler rewrites its label from the
 * current value. Clicking a swatch opens one shared colour dialog; accepting it sets the swatch's
 * BackColor, and that swatch's change handler then writes the RGB text. The track bars and
 * swatches are public, so the owning code can read or set the values directly.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DRATATIA
{
	/// <summary>
	/// GemControl の概要の説明です。
	/// </summary>
	public class GemControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Setting Value or BackColor from outside still runs the handlers below, so the readout
		/// labels stay in step.
		/// </summary>
		public System.Windows.Forms.TrackBar trackBarReflect;
		public System.Windows.Forms.PictureBox pictureBoxSpecular;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label5;
		public System.Windows.Forms.PictureBox pictureBoxDiffuse;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		public System.Windows.Forms.TrackBar trackBarSpecularPower;
		public System.Windows.Forms.TrackBar trackBarRefract;
		private System.Windows.Forms.Label label9;
		public System.Windows.Forms.TrackBar trackBarRefractIndex;
		private System.Windows.Forms.Label labelReflect;
		private System.Windows.Forms.Label labelRefract;
		/// <summary>
		/// Both swatches use this one dialog, so each click handler loads it with that swatch's
		/// colour before showing it.
		/// </summary>
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.Label labelRefractIndex;
		private System.Windows.Forms.Label labelSpecularPower;
		private System.Windows.Forms.Label labelDiffuse;
		private System.Windows.Forms.Label labelSpecular;
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public GemControl()
		{
			// この呼び出しはデザイナ用です。
			InitializeComponent();
		}

		/// <summary> 
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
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

		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.trackBarReflect = new System.Windows.Forms.TrackBar();
			this.pictureBoxSpecular = new System.Windows.Forms.PictureBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.pictureBoxDiffuse = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.trackBarSpecularPower = new System.Windows.Forms.TrackBar();
			this.trackBarRefract = new System.Windows.Forms.TrackBar();
			this.label9 = new System.Windows.Forms.Label();
			this.trackBarRefractIndex = new System.Windows.Forms.TrackBar();
			this.labelReflect = new System.Windows.Forms.Label();
			this.labelRefract = new System.Windows.Forms.Label();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.labelRefractIndex = new System.Windows.Forms.Label();
			this.labelSpecularPower = new System.Windows.Forms.Label();
			this.labelDiffuse = new System.Windows.Forms.Label();
			this.labelSpecular = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.trackBarReflect)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSpecularPower)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRefract)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRefractIndex)).BeginInit();
			this.SuspendLayout();
			// 
			// trackBarReflect
			// 
			this.trackBarReflect.AutoSize = false;
			this.trackBarReflect.Location = new System.Drawing.Point(64, 88);
			this.trackBarReflect.Maximum = 100;
			this.trackBarReflect.Name = "trackBarReflect";
			this.trackBarReflect.Size = new System.Drawing.Size(136, 32);
			this.trackBarReflect.TabIndex = 1;
			this.trackBarReflect.TickFrequency = 10;
			this.trackBarReflect.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarReflect.Value = 100;
			this.trackBarReflect.ValueChanged += new System.EventHandler(this.trackBarReflect_ValueChanged);
			// 
			// pictureBoxSpecular
			// 
			this.pictureBoxSpecular.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxSpecular.Location = new System.Drawing.Point(72, 32);
			this.pictureBoxSpecular.Name = "pictureBoxSpecular";
			this.pictureBoxSpecular.Size = new System.Drawing.Size(48, 16);
			this.pictureBoxSpecular.TabIndex = 30;
			this.pictureBoxSpecular.TabStop = false;
			this.pictureBoxSpecular.Click += new System.EventHandler(this.pictureBoxSpecular_Click);
			this.pictureBoxSpecular.BackColorChanged += new System.EventHandler(this.pictureBoxSpecular_BackColorChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(0, 72);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(64, 16);
			this.label6.TabIndex = 34;
			this.label6.Text = "コントラスト";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(8, 56);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(56, 16);
			this.label11.TabIndex = 39;
			this.label11.Text = "ハイライト";
			this.label11.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(0, 24);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 23);
			this.label5.TabIndex = 33;
			this.label5.Text = "ハイライト色";
			this.label5.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// pictureBoxDiffuse
			// 
			this.pictureBoxDiffuse.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxDiffuse.Location = new System.Drawing.Point(72, 8);
			this.pictureBoxDiffuse.Name = "pictureBoxDiffuse";
			this.pictureBoxDiffuse.Size = new System.Drawing.Size(48, 16);
			this.pictureBoxDiffuse.TabIndex = 27;
			this.pictureBoxDiffuse.TabStop = false;
			this.pictureBoxDiffuse.Click += new System.EventHandler(this.pictureBoxDiffuse_Click);
			this.pictureBoxDiffuse.BackColorChanged += new System.EventHandler(this.pictureBoxDiffuse_BackColorChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(0, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 23);
			this.label4.TabIndex = 32;
			this.label4.Text = "マテリアル色";
			this.label4.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(16, 96);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(48, 23);
			this.label7.TabIndex = 35;
			this.label7.Text = "反射率";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(16, 128);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(48, 23);
			this.label8.TabIndex = 36;
			this.label8.Text = "透過率";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// trackBarSpecularPower
			// 
			this.trackBarSpecularPower.AutoSize = false;
			this.trackBarSpecularPower.Location = new System.Drawing.Point(64, 56);
			this.trackBarSpecularPower.Maximum = 100;
			this.trackBarSpecularPower.Minimum = 1;
			this.trackBarSpecularPower.Name = "trackBarSpecularPower";
			this.trackBarSpecularPower.Size = new System.Drawing.Size(136, 32);
			this.trackBarSpecularPower.TabIndex = 0;
			this.trackBarSpecularPower.TickFrequency = 10;
			this.trackBarSpecularPower.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarSpecularPower.Value = 40;
			this.trackBarSpecularPower.ValueChanged += new System.EventHandler(this.trackBarSpecularPower_ValueChanged);
			// 
			// trackBarRefract
			// 
			this.trackBarRefract.AutoSize = false;
			this.trackBarRefract.Location = new System.Drawing.Point(64, 120);
			this.trackBarRefract.Maximum = 100;
			this.trackBarRefract.Name = "trackBarRefract";
			this.trackBarRefract.Size = new System.Drawing.Size(136, 32);
			this.trackBarRefract.TabIndex = 2;
			this.trackBarRefract.TickFrequency = 10;
			this.trackBarRefract.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarRefract.Value = 100;
			this.trackBarRefract.ValueChanged += new System.EventHandler(this.trackBarRefract_ValueChanged);
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(16, 160);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(48, 23);
			this.label9.TabIndex = 38;
			this.label9.Text = "屈折率";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// trackBarRefractIndex
			// 
			this.trackBarRefractIndex.AutoSize = false;
			this.trackBarRefractIndex.Location = new System.Drawing.Point(64, 152);
			this.trackBarRefractIndex.Maximum = 30;
			this.trackBarRefractIndex.Minimum = 10;
			this.trackBarRefractIndex.Name = "trackBarRefractIndex";
			this.trackBarRefractIndex.Size = new System.Drawing.Size(136, 32);
			this.trackBarRefractIndex.TabIndex = 3;
			this.trackBarRefractIndex.TickFrequency = 5;
			this.trackBarRefractIndex.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarRefractIndex.Value = 13;
			this.trackBarRefractIndex.ValueChanged += new System.EventHandler(this.trackBarRefractIndex_ValueChanged);
			// 
			// labelReflect
			// 
			this.labelReflect.Location = new System.Drawing.Point(196, 96);
			this.labelReflect.Name = "labelReflect";
			this.labelReflect.Size = new System.Drawing.Size(32, 23);
			this.labelReflect.TabIndex = 40;
			this.labelReflect.Text = "100%";
			this.labelReflect.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelRefract
			// 
			this.labelRefract.Location = new System.Drawing.Point(196, 128);
			this.labelRefract.Name = "labelRefract";
			this.labelRefract.Size = new System.Drawing.Size(32, 23);
			this.labelRefract.TabIndex = 41;
			this.labelRefract.Text = "100%";
			this.labelRefract.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// colorDialog1
			// 
			this.colorDialog1.FullOpen = true;
			// 
			// labelRefractIndex
			// 
			this.labelRefractIndex.Location = new System.Drawing.Point(196, 160);
			this.labelRefractIndex.Name = "labelRefractIndex";
			this.labelRefractIndex.Size = new System.Drawing.Size(32, 23);
			this.labelRefractIndex.TabIndex = 42;
			this.labelRefractIndex.Text = "1.3";
			this.labelRefractIndex.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelSpecularPower
			// 
			this.labelSpecularPower.Location = new System.Drawing.Point(196, 64);
			this.labelSpecularPower.Name = "labelSpecularPower";
			this.labelSpecularPower.Size = new System.Drawing.Size(32, 23);
			this.labelSpecularPower.TabIndex = 43;
			this.labelSpecularPower.Text = "40";
			this.labelSpecularPower.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelDiffuse
			// 
			this.labelDiffuse.Location = new System.Drawing.Point(128, 6);
			this.labelDiffuse.Name = "labelDiffuse";
			this.labelDiffuse.Size = new System.Drawing.Size(112, 23);
			this.labelDiffuse.TabIndex = 44;
			this.labelDiffuse.Text = "R:100 G:100 B:100";
			this.labelDiffuse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelSpecular
			// 
			this.labelSpecular.Location = new System.Drawing.Point(128, 30);
			this.labelSpecular.Name = "labelSpecular";
			this.labelSpecular.Size = new System.Drawing.Size(112, 23);
			this.labelSpecular.TabIndex = 45;
			this.labelSpecular.Text = "R:100 G:100 B:100";
			this.labelSpecular.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GemControl
			// 
			this.Controls.Add(this.trackBarReflect);
			this.Controls.Add(this.pictureBoxSpecular);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.pictureBoxDiffuse);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.trackBarSpecularPower);
			this.Controls.Add(this.trackBarRefract);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.trackBarRefractIndex);
			this.Controls.Add(this.labelReflect);
			this.Controls.Add(this.labelRefract);
			this.Controls.Add(this.labelDiffuse);
			this.Controls.Add(this.labelSpecular);
			this.Controls.Add(this.labelSpecularPower);
			this.Controls.Add(this.labelRefractIndex);
			this.Name = "GemControl";
			this.Size = new System.Drawing.Size(232, 192);
			((System.ComponentModel.ISupportInitialize)(this.trackBarReflect)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSpecularPower)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRefract)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRefractIndex)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void trackBarSpecularPower_ValueChanged(object sender, System.EventArgs e)
		{
			// The minimum of 1 keeps this readout at 1 or above; the other two percentage bars can
			// reach 0.
			labelSpecularPower.Text = trackBarSpecularPower.Value.ToString();
		}

		private void trackBarReflect_ValueChanged(object sender, System.EventArgs e)
		{
			labelReflect.Text = trackBarReflect.Value.ToString()+"%";
		}

		private void trackBarRefract_ValueChanged(object sender, System.EventArgs e)
		{
			labelRefract.Text = trackBarRefract.Value.ToString()+"%";
		}

		private void trackBarRefractIndex_ValueChanged(object sender, System.EventArgs e)
		{
			// The 10 to 30 range maps to 1.0 to 3.0 in steps of 0.1; for example, 13 gives 1.3f,
			// which is shown as "1.3" with one decimal.
			labelRefractIndex.Text = (trackBarRefractIndex.Value*0.1f).ToString("f1");
		}

		private void pictureBoxDiffuse_BackColorChanged(object sender, System.EventArgs e)
		{
			labelDiffuse.Text = ColorToString(pictureBoxDiffuse.BackColor);
		}

		private void pictureBoxSpecular_BackColorChanged(object sender, System.EventArgs e)
		{
			labelSpecular.Text = ColorToString(pictureBoxSpecular.BackColor);
		}
		private string ColorToString(Color c)
		{
			// Alpha is left out; for example, Color.FromArgb(255, 10, 20, 30) gives "R:10 G:20
			// B:30".
			return "R:"+c.R+" G:"+c.G+" B:"+c.B;
		}
		
		private void pictureBoxDiffuse_Click(object sender, System.EventArgs e)
		{
			colorDialog1.Color = pictureBoxDiffuse.BackColor;
			// Cancelling leaves the swatch as it was; on OK the new BackColor raises
			// BackColorChanged, which refreshes labelDiffuse.
			if(colorDialog1.ShowDialog()==DialogResult.OK)
				pictureBoxDiffuse.BackColor = colorDialog1.Color;
		}

		private void pictureBoxSpecular_Click(object sender, System.EventArgs e)
		{
			colorDialog1.Color = pictureBoxSpecular.BackColor;
			if(colorDialog1.ShowDialog()==DialogResult.OK)
				pictureBoxSpecular.BackColor = colorDialog1.Color;
		}
	}
}
