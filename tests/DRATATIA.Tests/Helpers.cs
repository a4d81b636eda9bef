using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Xunit;

// Windows Forms and the shared config.xml: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRATATIA.Tests
{
	static class Private
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static T Get<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, Any).GetValue(o);
		}

		public static void Set(object o, string name, object value)
		{
			o.GetType().GetField(name, Any).SetValue(o, value);
		}

		public static object Call(object o, string name, params object[] args)
		{
			Type type = o as Type ?? o.GetType();
			try {
				return type.GetMethod(name, Any).Invoke(o is Type ? null : o, args);
			} catch (TargetInvocationException e) {
				throw e.InnerException;
			}
		}
	}

	static class Loop
	{
		/// <summary>A message loop of its own, which no other test's Application.Exit has told to quit.</summary>
		public static void OnThreadOfItsOwn(Action run)
		{
			Exception failure = null;
			Thread ui = new Thread(() => {
				try { run(); } catch (Exception e) { failure = e; }
			});
			ui.Start();
			ui.Join();
			if (failure != null) throw failure;
		}
	}

	static class Files
	{
		public static string Temp(string name)
		{
			string dir = Path.Combine(Path.GetTempPath(), "dratatia-tests");
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, name);
		}

		public static string Png(string name, int width, int height, Color color)
		{
			string path = Temp(name);
			using (Bitmap b = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(b)) g.Clear(color);
				b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			}
			return path;
		}

		/// <summary>An uncompressed 32-bit A8R8G8B8 .dds, one face or a cube map of six, each one colour.</summary>
		public static string Dds(string name, int width, int height, params Color[] faces)
		{
			string path = Temp(name);
			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				uint[] h = new uint[31];
				h[0] = 124; h[1] = 0x100f; h[2] = (uint)height; h[3] = (uint)width; h[4] = (uint)width * 4;
				h[18] = 32; h[19] = 0x41; h[21] = 32;
				h[22] = 0xff0000; h[23] = 0xff00; h[24] = 0xff; h[25] = 0xff000000;
				h[26] = 0x1000;
				if (faces.Length == 6) { h[26] |= 0x8; h[27] = 0xfe00; }
				w.Write(0x20534444u);
				foreach (uint v in h) w.Write(v);
				foreach (Color c in faces)
				{
					for (int p = 0; p < width * height; p++) w.Write(c.ToArgb());
				}
			}
			return path;
		}
	}
}
