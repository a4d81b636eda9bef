// Stand-in for Managed DirectX 9's Direct3D device, a renderer that is not rebuilt here: draw calls,
// Clear and Present draw nothing. The device keeps what the program sets and reads back: the
// transforms, render, texture and sampler states, the render target (at first a back buffer of the
// control's client size) and the depth surface.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
	public class PresentParameters
	{
		public bool Windowed { get; set; }
		public SwapEffect SwapEffect { get; set; }
		public PresentFlag PresentFlag { get; set; }
	}

	public class Transforms
	{
		public Matrix World { get; set; }
		public Matrix View { get; set; }
		public Matrix Projection { get; set; }
	}

	public class RenderStates
	{
		public bool AlphaBlendEnable { get; set; }
		public Blend SourceBlend { get; set; }
		public Blend DestinationBlend { get; set; }
		public bool FogEnable { get; set; }
		public bool AlphaTestEnable { get; set; }
		public Compare AlphaFunction { get; set; }
		public int ReferenceAlpha { get; set; }
		public bool ZBufferWriteEnable { get; set; }
		public bool ZBufferEnable { get; set; }
		public bool Lighting { get; set; }
		public ColorSource DiffuseMaterialSource { get; set; }
		public ShadeMode ShadeMode { get; set; }
		public Cull CullMode { get; set; }
		public FillMode FillMode { get; set; }
	}

	public class TextureStateManager
	{
		public TextureOperation ColorOperation { get; set; }
		public TextureArgument ColorArgument1 { get; set; }
		public TextureArgument ColorArgument2 { get; set; }
		public TextureOperation AlphaOperation { get; set; }
		public TextureArgument AlphaArgument1 { get; set; }
	}

	public class SamplerStateManager
	{
		public TextureFilter MagFilter { get; set; }
		public TextureFilter MinFilter { get; set; }
		public TextureAddress AddressU { get; set; }
		public TextureAddress AddressV { get; set; }
	}

	/// <summary>One state object per stage, made when a stage is first named.</summary>
	public class StageStates<T> where T : new()
	{
		readonly Dictionary<int, T> stages = new Dictionary<int, T>();
		public T this[int stage]
		{
			get {
				T s;
				if (!stages.TryGetValue(stage, out s)) stages[stage] = s = new T();
				return s;
			}
		}
	}

	public class Device : IDisposable
	{
		Surface renderTarget;

		public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags,
			params PresentParameters[] presentationParameters)
		{
			renderTarget = new Surface(renderWindow.ClientSize.Width, renderWindow.ClientSize.Height);
		}

#pragma warning disable 67
		/// <summary>Never raised: the stand-in device is never lost.</summary>
		public event EventHandler DeviceReset;
#pragma warning restore 67

		public Transforms Transform { get; } = new Transforms();
		public RenderStates RenderState { get; } = new RenderStates();
		public StageStates<TextureStateManager> TextureState { get; } = new StageStates<TextureStateManager>();
		public StageStates<SamplerStateManager> SamplerState { get; } = new StageStates<SamplerStateManager>();
		public Surface DepthStencilSurface { get; set; }
		public VertexDeclaration VertexDeclaration { get; set; }
		public VertexFormats VertexFormat { get; set; }

		public Surface GetRenderTarget(int renderTargetIndex) { return renderTarget; }
		public void SetRenderTarget(int renderTargetIndex, Surface newRenderTarget) { renderTarget = newRenderTarget; }

		public Surface CreateDepthStencilSurface(int width, int height, DepthFormat format,
			MultiSampleType multiSample, int multiSampleQuality, bool discard)
		{
			return new Surface(width, height);
		}

		public void SetTexture(int stage, BaseTexture texture) { }
		public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes) { }
		public void Clear(ClearFlags flags, int color, float zdepth, int stencil) { }
		public void BeginScene() { }
		public void EndScene() { }
		public void Present() { }
		public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount) { }
		public void DrawUserPrimitives(PrimitiveType primitiveType, int primitiveCount, object vertexStreamZeroData) { }
		public void Dispose() { }
	}

	public class VertexBuffer : IDisposable
	{
		readonly byte[] data;

		public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage, VertexFormats vertexFormat, Pool pool)
		{
			data = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeVertexType) * numVerts];
		}

		public int SizeInBytes { get { return data.Length; } }
		public GraphicsStream Lock(int offsetToLock, int sizeToLock, LockFlags flags)
		{
			return new GraphicsStream(data, offsetToLock, sizeToLock, (flags & LockFlags.ReadOnly) == 0);
		}
		public void Unlock() { }
		public void Dispose() { }
	}

	public struct VertexElement
	{
		public short Stream, Offset;
		public DeclarationType DeclarationType;
		public DeclarationMethod DeclarationMethod;
		public DeclarationUsage DeclarationUsage;
		public byte UsageIndex;

		public VertexElement(short stream, short offset, DeclarationType declType, DeclarationMethod declMethod,
			DeclarationUsage declUsage, byte usageIndex)
		{
			Stream = stream; Offset = offset; DeclarationType = declType;
			DeclarationMethod = declMethod; DeclarationUsage = declUsage; UsageIndex = usageIndex;
		}

		public static readonly VertexElement VertexDeclarationEnd =
			new VertexElement(0xff, 0, DeclarationType.Unused, DeclarationMethod.Default, 0, 0);
	}

	public class VertexDeclaration
	{
		public VertexDeclaration(Device device, VertexElement[] elements) { }
	}

	public class CustomVertex
	{
		public struct PositionOnly
		{
			public float X, Y, Z;
			public const VertexFormats Format = VertexFormats.Position;
		}

		public struct PositionTextured
		{
			public float X, Y, Z, Tu, Tv;
		}

		public struct TransformedColoredTextured
		{
			public float X, Y, Z, Rhw;
			public int Color;
			public float Tu, Tv;
			public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse | VertexFormats.Texture1;
		}
	}

	public class EffectHandle { }

	/// <summary>Takes any source text; hands out one handle per technique or parameter name and
	/// reports one pass.</summary>
	public class Effect
	{
		readonly Dictionary<string, EffectHandle> handles = new Dictionary<string, EffectHandle>();

		public static Effect FromString(Device device, string sourceData, object includeFile, string skipConstants,
			ShaderFlags flags, object pool, out string compilationErrors)
		{
			compilationErrors = "";
			return new Effect();
		}

		EffectHandle Handle(string name)
		{
			EffectHandle h;
			if (!handles.TryGetValue(name, out h)) handles[name] = h = new EffectHandle();
			return h;
		}

		public EffectHandle Technique { get; set; }
		public EffectHandle GetTechnique(string name) { return Handle(name); }
		public EffectHandle GetParameter(EffectHandle parameter, string name) { return Handle(name); }
		public void SetValue(EffectHandle parameter, object value) { }
		public int Begin(int flags) { return 1; }
		public void BeginPass(int pass) { }
		public void EndPass() { }
		public void End() { }
	}
}
