// Stand-in for Managed DirectX 9's DirectSound, a sound device that is not rebuilt here: the buffer
// takes the wave data from its stream, and playing it makes no sound.
using System;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound
{
	public enum CooperativeLevel { Priority }
	public enum BufferPlayFlags { Default }

	public class Device
	{
		public void SetCooperativeLevel(Control owner, CooperativeLevel level) { }
	}

	public class BufferDescription : IDisposable
	{
		public bool ControlVolume { get; set; }
		public void Dispose() { }
	}

	public class SecondaryBuffer
	{
		public SecondaryBuffer(Stream source, int length, BufferDescription desc, Device parent)
		{
			byte[] wave = new BinaryReader(source).ReadBytes(length);
			if (wave.Length < 12 || System.Text.Encoding.ASCII.GetString(wave, 8, 4) != "WAVE")
			{
				throw new ArgumentException("the stream holds no wave data");
			}
		}

		public int Volume { get; set; }
		public void Stop() { }
		public void SetCurrentPosition(int newPosition) { }
		public void Play(int priority, BufferPlayFlags flags) { }
	}
}
