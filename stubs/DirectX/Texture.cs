// Stand-in for Managed DirectX 9's surfaces and textures: they hold real pixels (32 bits, laid out
// B, G, R, A), made when a surface is first drawn into or locked; a level never written stays blank.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX.Direct3D
{
	public struct SurfaceDescription
	{
		public int Width;
		public int Height;
	}

	public class Surface : IDisposable
	{
		Bitmap pixels;
		byte[] locked;
		bool lockedReadOnly;

		internal Surface(int width, int height)
		{
			Description = new SurfaceDescription { Width = width, Height = height };
		}

		public SurfaceDescription Description { get; }

		internal bool Written { get { return pixels != null; } }

		internal Bitmap Pixels
		{
			get {
				if (pixels == null) pixels = new Bitmap(Description.Width, Description.Height, PixelFormat.Format32bppArgb);
				return pixels;
			}
		}

		public Graphics GetGraphics() { return Graphics.FromImage(Pixels); }

		/// <summary>Copies the image in, scaled to this surface's size.</summary>
		internal void Fill(Bitmap image)
		{
			using (Graphics g = GetGraphics())
			{
				g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
				g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
				using (ImageAttributes edges = new ImageAttributes())
				{
					// Samples past the image's edge repeat the edge instead of fading it out.
					edges.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
					g.DrawImage(image, new Rectangle(0, 0, Description.Width, Description.Height),
						0, 0, image.Width, image.Height, GraphicsUnit.Pixel, edges);
				}
			}
		}

		internal GraphicsStream Lock(LockFlags flags)
		{
			Rectangle all = new Rectangle(0, 0, Description.Width, Description.Height);
			BitmapData data = Pixels.LockBits(all, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			locked = new byte[all.Width * all.Height * 4];
			Marshal.Copy(data.Scan0, locked, 0, locked.Length);
			Pixels.UnlockBits(data);
			lockedReadOnly = (flags & LockFlags.ReadOnly) != 0;
			return new GraphicsStream(locked, 0, locked.Length, !lockedReadOnly);
		}

		internal void Unlock()
		{
			if (locked != null && !lockedReadOnly)
			{
				Rectangle all = new Rectangle(0, 0, Description.Width, Description.Height);
				BitmapData data = Pixels.LockBits(all, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
				Marshal.Copy(locked, 0, data.Scan0, locked.Length);
				Pixels.UnlockBits(data);
			}
			locked = null;
		}

		/// <summary>Releases the caller's reference only: the pixels live as long as their texture.</summary>
		public void Dispose() { }

		internal void Free()
		{
			if (pixels != null) pixels.Dispose();
			pixels = null;
		}
	}

	public class BaseTexture : IDisposable
	{
		internal readonly Surface[][] faces;

		/// <summary>levels 0 makes the whole chain down to 1 by 1.</summary>
		internal BaseTexture(int faceCount, int width, int height, int levels)
		{
			if (levels == 0)
			{
				for (int size = Math.Max(width, height); size > 0; size >>= 1) levels++;
			}
			faces = new Surface[faceCount][];
			for (int f = 0; f < faceCount; f++)
			{
				faces[f] = new Surface[levels];
				for (int i = 0; i < levels; i++)
				{
					faces[f][i] = new Surface(Math.Max(1, width >> i), Math.Max(1, height >> i));
				}
			}
		}

		/// <summary>Scales each face's top level into its lower levels.</summary>
		public void GenerateMipSubLevels()
		{
			foreach (Surface[] levels in faces)
			{
				if (!levels[0].Written) continue;
				for (int i = 1; i < levels.Length; i++)
				{
					levels[i].Fill(levels[0].Pixels);
				}
			}
		}

		public void Dispose()
		{
			foreach (Surface[] levels in faces)
			{
				foreach (Surface s in levels) s.Free();
			}
		}
	}

	public class Texture : BaseTexture
	{
		/// <summary>
		/// The device, usage, format and pool arguments are ignored here, so every level holds
		/// 32-bit pixels whatever format is named, whereas Direct3D creates the texture in the
		/// requested format and memory pool.
		/// </summary>
		public Texture(Device device, int width, int height, int numLevels, Usage usage, Format format, Pool pool)
			: base(1, width, height, numLevels) { }

		public Surface GetSurfaceLevel(int level) { return faces[0][level]; }
		public SurfaceDescription GetLevelDescription(int level) { return faces[0][level].Description; }
		public GraphicsStream LockRectangle(int level, LockFlags flags) { return faces[0][level].Lock(flags); }
		public void UnlockRectangle(int level) { faces[0][level].Unlock(); }
	}

	public class CubeTexture : BaseTexture
	{
		/// <summary>
		/// As with Texture, this stub ignores the device, usage, format and pool, and all six faces
		/// hold 32-bit pixels whatever format is requested.
		/// </summary>
		public CubeTexture(Device device, int edgeLength, int levels, Usage usage, Format format, Pool pool)
			: base(6, edgeLength, edgeLength, levels) { }

		public Surface GetCubeMapSurface(CubeMapFace faceType, int level) { return faces[(int)faceType][level]; }
		public GraphicsStream LockRectangle(CubeMapFace faceType, int level, LockFlags flags)
		{
			return faces[(int)faceType][level].Lock(flags);
		}
		public void UnlockRectangle(CubeMapFace faceType, int level) { faces[(int)faceType][level].Unlock(); }
	}
}
