// Stand-in for Managed DirectX 9's GraphicsStream: a stream over the bytes of a locked surface or
// vertex buffer; Write(Array) copies the array's structures in as they lie in memory.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX
{
	public class GraphicsStream : MemoryStream
	{
		internal GraphicsStream(byte[] buffer, int index, int count, bool writable)
			: base(buffer, index, count, writable) { }

		public void Write(Array data)
		{
			int size = Marshal.SizeOf(data.GetType().GetElementType()) * data.Length;
			byte[] bytes = new byte[size];
			GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
			try {
				Marshal.Copy(handle.AddrOfPinnedObject(), bytes, 0, size);
			} finally {
				handle.Free();
			}
			Write(bytes, 0, size);
		}
	}
}
