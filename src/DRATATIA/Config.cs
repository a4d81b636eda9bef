/*
 * User settings kept as XML in config.xml, in the same directory as the executable. Field
 * initializers and the constructor supply the defaults, and the four balls start as presets 0–3.
 * read deserializes the file and falls back to a default Config on any failure. write serializes
 * the public fields back, overwriting the old file, and shows a message box if it fails.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace DRATATIA
{
	public class Config
	{
		// メインオブジェクト用　テクスチャ画像
		public string floor_image = "";
		// キューブマップ用　テクスチャ画像
		public string cube_image = "cubemap.dds";
		// イメージリプレッション実行回数
		public int repeat_count = 1;
		// 自動リロードを行うか
		public bool reload_enable = false;
		// 自動リロードサイクル
		public int reload_cycle = 5;
		public bool sound_enable = true;
		public bool antialias_enable = true;
		public bool bloom_filter_enable = true;

		// 各ボールの設定
		public BallInfo[] ball_info = new BallInfo[4];

		// 背景の明るさ(%)
		public int bg_bright = 85;
		public int floor_bright = 85;

		// リフレクションを行うか
		public bool floor_reflect = true;

		public bool use_desktop = true;

		public bool use_six_image = false;
		public string[] six_image = new string[6];

		/// <summary>
		/// Stores references to the shared preset objects rather than copies, so editing a ball
		/// here also alters the preset table that BallInfo.GetPreset returns from.
		/// </summary>
		public Config() {
			for (int i = 0; i < 4; i++) {
				ball_info[i] = BallInfo.GetPreset(i);
			}
			for (int i = 0; i < 6; i++) {
				six_image[i] = "";
			}
		}

		public static string get_config_name() {
			string cmd = Environment.GetCommandLineArgs()[0];
			string filename = Path.GetDirectoryName(cmd) + "\\" + "config.xml";
			return filename;
		}
		public void write() {
			try {
				XmlSerializer s = new XmlSerializer(typeof(Config));
				using (FileStream w = new FileStream(get_config_name(), FileMode.Create, FileAccess.Write)) {
					s.Serialize(w, this);
				}
			} catch (Exception e) {
				System.Windows.Forms.MessageBox.Show(e.Message, "設定を保存できませんでした。");
			}
		}
		/// <summary>
		/// A missing or malformed file is silently ignored. XmlSerializer runs the constructor
		/// first, so fields absent from the file keep their defaults.
		/// </summary>
		public static Config read() {
			Config c = null;
			try {
				XmlSerializer s = new XmlSerializer(typeof(Config));
				using (FileStream r = new FileStream(get_config_name(), FileMode.Open, FileAccess.Read)) {
					c = (Config)s.Deserialize(r);
				}
			} catch (Exception) { }
			if (c == null) c = new Config();
			return c;
		}
	}
}
