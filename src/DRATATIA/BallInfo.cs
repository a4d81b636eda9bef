/*
 * Describes ball materials for rendering. IColor holds an RGB triple and can be built from a
 * packed 0xRRGGBB integer or from a System.Drawing color. BallInfo pairs two such colors with
 * scalar specular, reflection and refraction factors. A static table of nine presets is built from
 * packed colors, and GetPreset returns its entries by index.
 */
using System.Drawing;

namespace DRATATIA
{
	public struct IColor
	{
		// RGB成分の強度
		public int R;
		public int G;
		public int B;
		public IColor(int r, int g, int b) {
			this.R = r;
			this.G = g;
			this.B = b;
		}
		/// <summary>
		/// Color.FromArgb throws ArgumentException when a component lies outside 0–255; FromRgb and
		/// FromColor always stay in range, but the constructor does not check.
		/// </summary>
		public Color GetColor() {
			return Color.FromArgb(R, G, B);
		}
		/// <summary>
		/// Each byte is shifted down and masked, so 0x123456 gives R 0x12, G 0x34, B 0x56; bits
		/// above the low 24 are dropped.
		/// </summary>
		public static IColor FromRgb(int rgb) {
			int r = (rgb >> 16) & 0xff;
			int g = (rgb >> 8) & 0xff;
			int b = (rgb) & 0xff;
			return new IColor(r, g, b);
		}
		public static IColor FromColor(Color c) {
			return new IColor(c.R, c.G, c.B);
		}
	}

	public class BallInfo
	{
		public BallInfo() { }
		public BallInfo(IColor diffuse, IColor specular, float specular_power, float reflect, float refract, float refract_index) {
			this.diffuse = diffuse;
			this.specular = specular;
			this.specular_power = specular_power;
			this.reflect = reflect;
			this.refract = refract;
			this.refract_index = refract_index;
		}
		static BallInfo[] PresetBallInfoList = new BallInfo[] {
			new BallInfo(IColor.FromRgb(0x93780D), IColor.FromRgb(0x707070), 40.0f, 0.4f, 0.0f, 1.0f),
			new BallInfo(IColor.FromRgb(0x808080), IColor.FromRgb(0x8E8E8E), 40.0f, 0.5f, 0.0f, 1.0f),
			new BallInfo(IColor.FromRgb(0x202020), IColor.FromRgb(0xC0C0C0), 40.0f, 0.7f, 0.0f, 1.0f),
			new BallInfo(IColor.FromRgb(0x511F04), IColor.FromRgb(0x909090), 30.0f, 0.5f, 0.0f, 1.0f),
			new BallInfo(IColor.FromRgb(0x5B4604), IColor.FromRgb(0x909090), 30.0f, 0.5f, 0.0f, 1.0f),
			new BallInfo(IColor.FromRgb(0xA0A0A0), IColor.FromRgb(0x303030), 5.0f, 0.1f, 0.0f, 1.0f),
			new BallInfo(IColor.FromRgb(0x040404), IColor.FromRgb(0x505050), 15.0f, 0.3f, 0.8f, 1.7f),
			new BallInfo(IColor.FromRgb(0x040404), IColor.FromRgb(0xB0B0B0), 60.0f, 0.3f, 0.8f, 1.5f),
			new BallInfo(IColor.FromRgb(0x020202), IColor.FromRgb(0xC0C0C0), 90.0f, 0.4f, 0.8f, 2.4f),
		};

		// ボールの材質に対する、光の反射光成分の強度
		public IColor diffuse;
		// ボールの材質に対する、それ以外の反射光成分の強度
		public IColor specular;
		// ボールの材質に対する、指数関数部分の正反射光強度増加係数
		public float specular_power;
		// ボールの反射率
		public float reflect;
		// ボールの屈折光の強さ
		public float refract;
		// ボールの屈折率
		public float refract_index;


		/// <summary>
		/// Returns the shared table entry itself, not a copy, so a caller that edits its fields
		/// changes that preset for every later caller; n outside 0–8 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static BallInfo GetPreset(int n) {
			return PresetBallInfoList[n];
		}
	}
}
