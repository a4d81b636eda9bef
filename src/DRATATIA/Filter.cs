/*
 * Post-processes a Direct3D texture by drawing screen-aligned textured quads between render
 * targets of decreasing size. ResetDevice must run before the draw methods, because it records the
 * width and height used for every quad and allocates one half-size target and two quarter-size
 * ones. DrawBlur shrinks src_texture into the half target and blends a bilinear upscale of it back
 * over the original. DrawBloom shrinks it further, isolates bright areas by darkening and repeated
 * squaring, spreads them with sixteen offset additive taps and adds the result back. Each draw
 * method sets its own fixed-function state and restores the original render target.
 */
using Microsoft.DirectX.Direct3D;

namespace DRATATIA {
	public class Filter {
		/// <summary>
		/// Half-size target shared by DrawBlur and DrawBloom; it stays null until ResetDevice runs.
		/// </summary>
		Texture half = null;
		/// <summary>
		/// Quarter-size pair for the bloom passes: each pass samples one of them and renders into
		/// the other, so no texture is read and written in the same draw.
		/// </summary>
		Texture q0 = null, q1 = null;

		/// <summary>
		/// One bloom tap: x and y are multiplied by xyOffset to shift the texture coordinates, and
		/// p becomes the gray level of the vertex color that scales the tap.
		/// </summary>
		struct BlurInfo {
			public float x, y, p;
			public BlurInfo(float x, float y, float p) {
				this.x = x; this.y = y; this.p = p;
			}
		};

		/// <summary>
		/// Sixteen taps: eight at unit distance with weight 1 and eight at twice that distance with
		/// weight 0.5. The diagonals use 0.7 and 1.4 so that their length stays near 1 and 2
		/// (0.7·√2 ≈ 0.99). Under additive blending the weights sum to 12.
		/// </summary>
		BlurInfo[] blur = {
			new BlurInfo( 1.0f, 0.0f, 1.0f),
			new BlurInfo(-1.0f, 0.0f, 1.0f),
			new BlurInfo(0.0f, 1.0f, 1.0f),
			new BlurInfo(0.0f, -1.0f, 1.0f),
			new BlurInfo(0.7f, 0.7f, 1.0f),
			new BlurInfo(-0.7f, -0.7f, 1.0f),
			new BlurInfo(-0.7f, 0.7f, 1.0f),
			new BlurInfo(0.7f, -0.7f, 1.0f),
			new BlurInfo(2.0f, 0.0f, 0.5f),
			new BlurInfo(-2.0f, 0.0f, 0.5f),
			new BlurInfo(0.0f, 2.0f, 0.5f),
			new BlurInfo(0.0f, -2.0f, 0.5f),
			new BlurInfo( 1.4f, 1.4f, 0.5f),
			new BlurInfo(-1.4f, -1.4f, 0.5f),
			new BlurInfo(-1.4f, 1.4f, 0.5f),
			new BlurInfo( 1.4f, -1.4f, 0.5f)		};

		int width;
		int height;

		/// <summary>
		/// Records the size used for all quads and reallocates the three targets, disposing the old
		/// ones first. Integer division truncates: w=1024, h=768 gives half 512×384 and q0 and q1
		/// 256×192, while w=801 gives a half width of 400.
		/// </summary>
		public void ResetDevice(Device device, int w, int h) {
			width = w; height = h;
			if (half != null) half.Dispose();
			half = new Texture(device, w / 2, h / 2, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
			if (q0 != null) q0.Dispose();
			q0 = new Texture(device, w / 4, h / 4, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
			if (q1 != null) q1.Dispose();
			q1 = new Texture(device, w / 4, h / 4, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
		}

		public void DrawBlur(Device device, Texture src_texture) {
			// State for flat 2D quads: with no fog, depth test, depth writes or lighting, every
			// pixel of a quad is written exactly as the texture stage produces it.
			device.RenderState.FillMode = FillMode.Solid;
			device.RenderState.FogEnable = false;
			device.RenderState.AlphaTestEnable = false;
			device.RenderState.ZBufferWriteEnable = false;
			device.RenderState.Lighting = false;
			device.RenderState.ZBufferEnable = false;
			device.RenderState.DiffuseMaterialSource = ColorSource.Color1;
	
			device.RenderState.ShadeMode = ShadeMode.Flat;	// パフォーマンス対策
			device.RenderState.CullMode = Cull.None;

			device.VertexDeclaration = null;
			device.VertexFormat =	CustomVertex.TransformedColoredTextured.Format;

			// Stage 0 multiplies each texel by the vertex color, so the vertex color acts as a
			// per-pass brightness scale; stage 1 is disabled so only one texture contributes.
			device.TextureState[0].ColorOperation = TextureOperation.Modulate;
			device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			// Alpha comes only from the vertex color, so each draw's vertex alpha sets the blend
			// weight regardless of the texture's own alpha.
			device.TextureState[0].AlphaOperation = TextureOperation.SelectArg1;
			device.TextureState[0].AlphaArgument1 = TextureArgument.Diffuse;

			// Bilinear filtering smooths each upscale from a smaller target, which is where the
			// blur comes from. Clamp stops coordinates shifted past an edge from wrapping around
			// to the opposite side.
			device.SamplerState[0].MagFilter = TextureFilter.Linear;
			device.SamplerState[0].MinFilter = TextureFilter.Linear;
			device.SamplerState[0].AddressU = TextureAddress.Clamp;
			device.SamplerState[0].AddressV = TextureAddress.Clamp;
			device.SetTexture(1, null);
			device.TextureState[1].ColorOperation = TextureOperation.Disable;
			device.TextureState[1].AlphaOperation = TextureOperation.Disable;

			device.SetTexture(0, src_texture);
			device.RenderState.AlphaBlendEnable = false;
			
			{ // ぼかしをかける

				Surface old_buffer = device.GetRenderTarget(0);
				Surface src_surface = src_texture.GetSurfaceLevel(0);
				Surface dst_surface = half.GetSurfaceLevel(0);

				device.SetRenderTarget(0, dst_surface);
				
				CustomVertex.TransformedColoredTextured[] vertexData = new CustomVertex.TransformedColoredTextured[4];

				// Index y*2+x yields the corners (0,0), (w,0), (0,h), (w,h), which is the order a
				// two-triangle strip needs to cover the rectangle. Tu and Tv run from 0 to 1 so
				// the whole source fills it. This quad is half the size, so src shrinks into half.
				for (int y = 0; y < 2; y++) {
					for (int x = 0; x < 2; x++) {
						vertexData[y*2+x].X = x*width/2;
						vertexData[y*2+x].Y = y*height/2;
						vertexData[y*2+x].Z = 0.5F;
						vertexData[y*2+x].Rhw = 1.0F;
						vertexData[y*2+x].Tu = x;
						vertexData[y*2+x].Tv = y;
						vertexData[y*2+x].Color = unchecked((int)0xffffffff);
					}
				}
				device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);

				// half is bound as the texture before src becomes the render target, so src is
				// never sampled while it is being written.
				device.SetTexture(0, half);
				device.SetRenderTarget(0, src_surface);

				device.RenderState.AlphaBlendEnable = true;
				device.RenderState.SourceBlend = Blend.SourceAlpha;
				device.RenderState.DestinationBlend = Blend.InvSourceAlpha;

				for (int y = 0; y < 2; y++) {
					for (int x = 0; x < 2; x++) {
						vertexData[y*2+x].X = x*width;
						vertexData[y*2+x].Y = y*height;
						vertexData[y*2+x].Z = 0.5F;
						vertexData[y*2+x].Rhw = 1.0F;
						vertexData[y*2+x].Tu = x;
						vertexData[y*2+x].Tv = y;
						// Alpha 0x60 is 96, so each pixel ends up as about 38% of the upscaled
						// half image and 62% of the original.
						vertexData[y*2+x].Color = 0x60ffffff;
					}
				}
				device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);

				device.SetRenderTarget(0, old_buffer);
				src_surface.Dispose();
				dst_surface.Dispose();
				old_buffer.Dispose();
			}
		}

		public void DrawBloom(Device device, Texture src_texture, bool bloom_only) {
			device.RenderState.FillMode = FillMode.Solid;
			device.RenderState.FogEnable = false;
			device.RenderState.AlphaTestEnable = false;
			device.RenderState.ZBufferWriteEnable = false;
			device.RenderState.Lighting = false;
			device.RenderState.ZBufferEnable = false;
			device.RenderState.DiffuseMaterialSource = ColorSource.Color1;
	
			device.RenderState.ShadeMode = ShadeMode.Flat;	// パフォーマンス対策
			device.RenderState.CullMode = Cull.None;

			device.VertexDeclaration = null;
			device.VertexFormat =	CustomVertex.TransformedColoredTextured.Format;

			device.TextureState[0].ColorOperation = TextureOperation.Modulate;
			device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			device.TextureState[0].AlphaOperation = TextureOperation.SelectArg1;
			device.TextureState[0].AlphaArgument1 = TextureArgument.Diffuse;

			device.SamplerState[0].MagFilter = TextureFilter.Linear;
			device.SamplerState[0].MinFilter = TextureFilter.Linear;
			device.SamplerState[0].AddressU = TextureAddress.Clamp;
			device.SamplerState[0].AddressV = TextureAddress.Clamp;
			
			device.SetTexture(1, null);
			device.TextureState[1].ColorOperation = TextureOperation.Disable;
			device.TextureState[1].AlphaOperation = TextureOperation.Disable;

			device.SetTexture(0, src_texture);
			device.RenderState.AlphaBlendEnable = false;

			{ // ブルームフィルタ
				// 0xffffffff exceeds int.MaxValue, so the unchecked cast keeps the bits as -1: an
				// opaque white vertex color that leaves texels unscaled.
				int background_color = unchecked((int)0xffffffff);
				int bg_bright = 192;
				int bloom_count = 3;					// ブルームフィルタの反復回数
				// 0.0075 in texture coordinates, so a tap with x=2 shifts by 0.015, for example
				// about 4.8 texels on a 320-wide quarter target.
				float xyOffset = 0.75f / 100;				// ブラーオフセット
				Surface old_buffer = device.GetRenderTarget(0);
				Surface src_surface = src_texture.GetSurfaceLevel(0);
				Surface half_surface = half.GetSurfaceLevel(0);
				Surface q0_surface = q0.GetSurfaceLevel(0);
				Surface q1_surface = q1.GetSurfaceLevel(0);

				// フレームバッファの1/2スケールにする
				device.SetRenderTarget(0, half_surface);
				CustomVertex.TransformedColoredTextured[] vertexData = new CustomVertex.TransformedColoredTextured[4];

				for (int y = 0; y < 2; y++) {
					for (int x = 0; x < 2; x++) {
						vertexData[y*2+x].X = x*width/2;
						vertexData[y*2+x].Y = y*height/2;
						vertexData[y*2+x].Z = 0.5F;
						vertexData[y*2+x].Rhw = 1.0F;
						// Sampling is shifted by 2/width of the texture, for example 0.0025 when
						// width is 800; the last draw back into src applies the same shift.
						vertexData[y*2+x].Tu = x + 2.0f/width;
						vertexData[y*2+x].Tv = y + 2.0f/height;
						vertexData[y*2+x].Color = background_color;
					}
				}
				device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);
				device.SetTexture(0, half);

				// 輝度抽出
				device.SetRenderTarget(0, q0_surface);
				for (int y = 0; y < 2; y++) {
					for (int x = 0; x < 2; x++) {
						vertexData[y*2+x].X = x * width/4;
						vertexData[y*2+x].Y = y * height/4;
						vertexData[y*2+x].Z = 0.5F;
						vertexData[y*2+x].Rhw = 1.0F;
						vertexData[y*2+x].Tu = x + 1.0f/width;
						vertexData[y*2+x].Tv = y + 1.0f/height;
						// Opaque gray with 192 in each channel, so modulation scales the
						// downsampled image by 192/255 ≈ 0.75 before the squaring passes.
						vertexData[y*2+x].Color = unchecked((int)0xff000000) + (bg_bright<<16) + (bg_bright<<8) + (bg_bright);
					}
				}
				device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);

				for (int y = 0; y < 2; y++) {
					for (int x = 0; x < 2; x++) {
						vertexData[y*2+x].X = x * width/4;
						vertexData[y*2+x].Y = y * height/4;
						vertexData[y*2+x].Z = 0.5f;
						vertexData[y*2+x].Rhw = 1.0f;
						vertexData[y*2+x].Tu = x + 1.0f/width;
						vertexData[y*2+x].Tv = y + 1.0f/height;
						vertexData[y*2+x].Color = background_color;
					}
				}

				// Each iteration first modulates q0 by itself into q1, since both arguments are
				// the texel, which squares every channel. It then copies q1 back into q0 with
				// white diffuse. Three iterations raise the scaled value to the 8th power: a
				// source of 1.0 becomes 0.75 and then about 0.10, while 0.5 becomes 0.376 and then
				// about 0.0004. Only bright areas keep a visible value.
				for (int k = 0; k < bloom_count; k++) {
					device.TextureState[0].ColorArgument2 = TextureArgument.TextureColor;
					device.SetTexture(0, q0);
					device.SetRenderTarget(0, q1_surface);
					device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);

					device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
					device.SetTexture(0, q1);
					device.SetRenderTarget(0, q0_surface);
					device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);
				}

				// 最終結果から輝度抽出フィルタの除去
				device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
				// Leaves q0 equal to q1 as the unshifted centre of the bloom. q1 stays bound as
				// the texture and q0 as the target for the additive taps below.
				device.SetTexture(0, q1);
				device.SetRenderTarget(0, q0_surface);
				for (int y = 0; y < 2; y++) {
					for (int x = 0; x < 2; x++) {
						vertexData[y*2+x].X = x * width/4;
						vertexData[y*2+x].Y = y * height/4;
						vertexData[y*2+x].Z = 0.5f;
						vertexData[y*2+x].Rhw = 1.0f;
						vertexData[y*2+x].Tu = x + 1.0f/width;
						vertexData[y*2+x].Tv = y + 1.0f/height;
						vertexData[y*2+x].Color = background_color;
					}
				}
				device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);

				// 加算ブレンディングをオンにする。
				device.RenderState.AlphaBlendEnable = true;
				// SourceAlpha with One adds each tap on top of what q0 holds. The tap colors are
				// opaque, so the whole weighted tap is added, and sums saturate at full brightness
				// in the 8-bit target.
				device.RenderState.SourceBlend = Blend.SourceAlpha;
				device.RenderState.DestinationBlend = Blend.One;

				// 複数のブラーを重ねる
				foreach (BlurInfo info in blur) {
					for (int y = 0; y < 2; y++) {
						for (int x = 0; x < 2; x++) {
							vertexData[y*2+x].X = x * width/4;
							vertexData[y*2+x].Y = y * height/4;
							vertexData[y*2+x].Z = 0.5f;
							vertexData[y*2+x].Rhw = 1.0f;
							vertexData[y*2+x].Tu = x + 1.0f/width+(info.x)*xyOffset;
							vertexData[y*2+x].Tv = y + 1.0f/height+(info.y)*xyOffset;
							// Truncating cast: a p of 1.0 gives 255 and a p of 0.5 gives 127,
							// placed in all three channels of an opaque gray.
							int c = (int)(info.p*255);
							vertexData[y*2+x].Color = unchecked((int)0xff000000) + (c<<16) + (c<<8) + (c);
						}
					}
					device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);
				}

				// 加算ブレンディングをオフにする。
				device.RenderState.AlphaBlendEnable = false;

				{ // 結果を戻す
					// Upscales the quarter-size bloom from q0 into half with blending off; half is
					// then drawn over src at full size.
					device.SetTexture(0, q0);			
					device.SetRenderTarget(0, half_surface);
					{
						for (int y = 0; y < 2; y++) {
							for (int x = 0; x < 2; x++) {
								vertexData[y*2+x].X = x * width/2;
								vertexData[y*2+x].Y = y * height/2;
								vertexData[y*2+x].Z = 0.5f;
								vertexData[y*2+x].Rhw = 1.0f;
								vertexData[y*2+x].Tu = x + 1.0f/width;
								vertexData[y*2+x].Tv = y + 1.0f/height;
								vertexData[y*2+x].Color = background_color;
							}
						}
						device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);

						device.SetTexture(0, half);
						device.SetRenderTarget(0, src_surface);
						// With blending on, SourceAlpha/One adds the bloom onto src's own image.
						// When bloom_only is true, blending is off and src is replaced by the
						// bloom alone.
						device.RenderState.AlphaBlendEnable = (!bloom_only);
						device.RenderState.SourceBlend = Blend.SourceAlpha;
						device.RenderState.DestinationBlend = Blend.One;
						{
							for (int y = 0; y < 2; y++) {
								for (int x = 0; x < 2; x++) {
									vertexData[y*2+x].X = (x*width);
									vertexData[y*2+x].Y = y*height;
									vertexData[y*2+x].Z = 0.5F;
									vertexData[y*2+x].Rhw = 1.0F;
									vertexData[y*2+x].Tu = x + 2.0f/width;
									vertexData[y*2+x].Tv = y + 2.0f/height;
									vertexData[y*2+x].Color = background_color;
								}
							}
							device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);
							device.SetRenderTarget(0, old_buffer);
							src_surface.Dispose();
							half_surface.Dispose();
							q0_surface.Dispose();
							q1_surface.Dispose();
							old_buffer.Dispose();

						}
					}
				}
			}
		}

		/// <summary>
		/// Draws tex as a quad that fills either render_surface or, when that is null, the current
		/// target. The quad is tinted by the RGB of color and blended by its alpha; 0x80ffffff, for
		/// example, mixes the texture roughly half and half with what is already there.
		/// </summary>
		public static void DrawBuffer(Device device, Surface render_surface, Texture tex, int color) {
			Surface buffer = device.GetRenderTarget(0);
			if (render_surface != null) {
				device.SetRenderTarget(0, render_surface);
			} else {
				render_surface = buffer;
			}
			// Size is read from the target surface itself, so this method needs no ResetDevice and
			// works for targets of any size.
			int width = render_surface.Description.Width;
			int height = render_surface.Description.Height;
			CustomVertex.TransformedColoredTextured[] vertexData =	new CustomVertex.TransformedColoredTextured[4];

			for (int y = 0; y < 2; y++) {
				for (int x = 0; x < 2; x++) {
					vertexData[y*2+x].X = (x*width);
					vertexData[y*2+x].Y = y*height;
					vertexData[y*2+x].Z = 0.5F;
					vertexData[y*2+x].Rhw = 1.0F;
					vertexData[y*2+x].Tu = x;
					vertexData[y*2+x].Tv = y;
					vertexData[y*2+x].Color = color;
				}
			}
			device.RenderState.AlphaBlendEnable = true;
			device.RenderState.SourceBlend = Blend.SourceAlpha;
			device.RenderState.DestinationBlend = Blend.InvSourceAlpha;

			device.RenderState.FillMode = FillMode.Solid;
			device.RenderState.FogEnable = false;
			device.RenderState.AlphaTestEnable = false;
			device.RenderState.ZBufferWriteEnable = false;
			device.RenderState.Lighting = false;
			device.RenderState.ZBufferEnable = false;
			device.RenderState.DiffuseMaterialSource = ColorSource.Color1;
			device.RenderState.ShadeMode = ShadeMode.Flat;	// パフォーマンス対策
			device.RenderState.CullMode = Cull.None;

			device.VertexDeclaration = null;
			device.VertexFormat =	CustomVertex.TransformedColoredTextured.Format;

			device.SetTexture(0, tex);
			
			device.TextureState[0].ColorOperation = TextureOperation.Modulate;
			device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			device.TextureState[0].AlphaOperation = TextureOperation.SelectArg1;
			device.TextureState[0].AlphaArgument1 = TextureArgument.Diffuse;

			device.SamplerState[0].MagFilter = TextureFilter.Linear;
			device.SamplerState[0].MinFilter = TextureFilter.Linear;
			device.SamplerState[0].AddressU = TextureAddress.Clamp;
			device.SamplerState[0].AddressV = TextureAddress.Clamp;
		
			device.SetTexture(1, null);
			device.TextureState[1].ColorOperation = TextureOperation.Disable;
			device.TextureState[1].AlphaOperation = TextureOperation.Disable;

			device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertexData);

			// render_surface is non-null in both branches above, so the original target is set
			// back on every call; alpha blending stays enabled afterwards.
			if (render_surface != null) {
				device.SetRenderTarget(0, buffer);
			}
			buffer.Dispose();
		}


	}
}
