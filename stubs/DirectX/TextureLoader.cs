// Stand-in for Managed DirectX 9's D3DX texture loader: reads what System.Drawing reads, plus
// uncompressed 32-bit .dds files, cube maps included.
using System;
using System.Drawing;
using System.IO;

namespace Microsoft.DirectX.Direct3D
{
	public struct ImageInformation
	{
		public int Width;
		public int Height;
		public ResourceType ResourceType;
	}

	public static class TextureLoader
	{
		public static ImageInformation ImageInformationFromFile(string srcFile)
		{
			Bitmap[] faces = Read(srcFile);
			ImageInformation info = new ImageInformation {
				Width = faces[0].Width,
				Height = faces[0].Height,
				ResourceType = faces.Length == 6 ? ResourceType.CubeTexture : ResourceType.Textures
			};
			foreach (Bitmap b in faces) b.Dispose();
			return info;
		}

		public static Texture FromFile(Device device, string srcFile)
		{
			return FromFile(device, srcFile, 0, 0, 1, Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.Box, Filter.Box, 0);
		}

		/// <summary>A width and height of 0 take the image's own size.</summary>
		public static Texture FromFile(Device device, string srcFile, int width, int height, int mipLevels, Usage usage,
			Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
		{
			Bitmap[] faces = Read(srcFile);
			if (width == 0)
			{
				width = faces[0].Width;
				height = faces[0].Height;
			}
			Texture t = new Texture(device, width, height, mipLevels, usage, format, pool);
			t.faces[0][0].Fill(faces[0]);
			foreach (Bitmap b in faces) b.Dispose();
			t.GenerateMipSubLevels();
			return t;
		}

		public static CubeTexture FromCubeFile(Device device, string srcFile)
		{
			return FromCubeFile(device, srcFile, 0, 1, Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.Box, Filter.Box, 0);
		}

		/// <summary>A size of 0 takes the faces' own size.</summary>
		public static CubeTexture FromCubeFile(Device device, string srcFile, int size, int mipLevels, Usage usage,
			Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
		{
			Bitmap[] faces = Read(srcFile);
			if (faces.Length != 6)
			{
				throw new DirectXException(srcFile + " is not a cube map");
			}
			CubeTexture t = new CubeTexture(device, size == 0 ? faces[0].Width : size, mipLevels, usage, format, pool);
			for (int f = 0; f < 6; f++)
			{
				t.faces[f][0].Fill(faces[f]);
				faces[f].Dispose();
			}
			t.GenerateMipSubLevels();
			return t;
		}

		/// <summary>The file's top-level image: one for a 2D image, six for a cube map (+X, -X, +Y, -Y, +Z, -Z).</summary>
		static Bitmap[] Read(string file)
		{
			using (FileStream fs = File.OpenRead(file))
			{
				BinaryReader r = new BinaryReader(fs);
				if (fs.Length >= 128 && r.ReadUInt32() == 0x20534444) // "DDS "
				{
					return ReadDds(r);
				}
				fs.Position = 0;
				try {
					using (Image image = Image.FromStream(fs))
					{
						return new Bitmap[] { new Bitmap(image) };
					}
				} catch (ArgumentException) {
					throw new DirectXException(file + " is not an image");
				}
			}
		}

		static Bitmap[] ReadDds(BinaryReader r)
		{
			uint[] h = new uint[31];	// DDS_HEADER, after the magic number
			for (int i = 0; i < h.Length; i++) h[i] = r.ReadUInt32();
			int height = (int)h[2], width = (int)h[3];
			int levels = (h[1] & 0x20000) != 0 ? Math.Max(1, (int)h[6]) : 1;	// DDSD_MIPMAPCOUNT
			uint pfFlags = h[19], bits = h[21];
			uint[] masks = { h[24], h[23], h[22], h[25] };	// B, G, R, A
			if ((pfFlags & 0x40) == 0 || bits != 32)	// DDPF_RGB
			{
				throw new DirectXException("only uncompressed 32-bit .dds files are read");
			}
			bool cube = (h[27] & 0x200) != 0;	// DDSCAPS2_CUBEMAP
			Bitmap[] faces = new Bitmap[cube ? 6 : 1];
			for (int f = 0; f < faces.Length; f++)
			{
				byte[] bgra = new byte[width * height * 4];
				for (int p = 0; p < width * height; p++)
				{
					uint v = r.ReadUInt32();
					for (int c = 0; c < 4; c++)
					{
						bgra[p * 4 + c] = masks[c] == 0 ? (byte)255 : (byte)((v & masks[c]) >> Shift(masks[c]));
					}
				}
				Surface s = new Surface(width, height);
				s.Lock(LockFlags.None).Write(bgra, 0, bgra.Length);
				s.Unlock();
				faces[f] = s.Pixels;
				// the face's smaller levels follow it
				for (int i = 1; i < levels; i++)
				{
					r.ReadBytes(Math.Max(1, width >> i) * Math.Max(1, height >> i) * 4);
				}
			}
			return faces;
		}

		static int Shift(uint mask)
		{
			int shift = 0;
			while ((mask & 1) == 0) { mask >>= 1; shift++; }
			return shift;
		}
	}
}
