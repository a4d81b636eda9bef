// Stand-in for the Direct3D enumerations of Managed DirectX 9: only the values the program names.
using System;

namespace Microsoft.DirectX.Direct3D
{
	public enum DeviceType { Hardware }
	public enum CreateFlags { SoftwareVertexProcessing }
	public enum SwapEffect { Discard }
	public enum PresentFlag { None }
	[Flags] public enum Usage { None = 0, RenderTarget = 1, AutoGenerateMipMap = 0x400 }
	public enum Format { A8R8G8B8, X8R8G8B8 }
	public enum Pool { Default, Managed }
	public enum DepthFormat { D24S8 }
	public enum MultiSampleType { None }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
	public enum ResourceType { Textures = 3, CubeTexture = 5 }
	public enum CubeMapFace { PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }
	public enum ShaderFlags { None }
	public enum DeclarationType { Float2, Float3, Unused }
	public enum DeclarationMethod { Default }
	public enum DeclarationUsage { Position, Normal, TextureCoordinate }
	[Flags] public enum VertexFormats { Position = 2, Transformed = 4, Normal = 0x10, Diffuse = 0x40, Texture1 = 0x100, Texture2 = 0x200 }
	public enum PrimitiveType { TriangleList, TriangleStrip }
	[Flags] public enum LockFlags { None = 0, ReadOnly = 0x10 }
	public enum Blend { One, SourceAlpha, InvSourceAlpha }
	public enum Compare { Greater }
	public enum ColorSource { Color1 }
	public enum ShadeMode { Flat }
	public enum Cull { None, Clockwise, CounterClockwise }
	public enum FillMode { Solid }
	public enum TextureOperation { Disable, SelectArg1, Modulate }
	public enum TextureArgument { Diffuse, TextureColor }
	public enum TextureFilter { Linear }
	public enum TextureAddress { Clamp }
	public enum Filter { None, Box }
}
