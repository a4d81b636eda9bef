/*
 * Runs and draws a Direct3D scene of four balls rolling on a textured floor inside a cube-mapped
 * background. ResetDevice must run before Update or any drawing: it creates the balls, decrypts
 * and compiles the effect from an embedded resource, looks up its techniques and parameters, and
 * builds the vertex buffers. LoadCubeImage and LoadFloorImage supply the background cube map and
 * the floor texture, and the floor image's aspect ratio sets the floor's size and the balls'
 * bounds. Update advances the physics in fixed 5 ms steps, raises PlaySound on impacts, and turns
 * the shared light angle. DrawCubeMap renders the scene into each ball's own cube map from its
 * centre, and Draw renders the main view, where the balls sample those maps.
 */
using System;
using System.Text;
using System.Windows.Forms;

using System.IO;
using System.Drawing;

using System.Reflection;
using System.Resources;
using System.Security.Cryptography;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace DRATATIA
{
    public partial class Scene
    {
        /// <summary>
        /// Light heading in units of 1/65536 turn; only the low 16 bits are read. Update adds 1 per
        /// 5 ms step (65536*5 is 327680, /1000 gives 327, /200 gives 1), so a full turn takes 65536
        /// steps, about 328 seconds.
        /// </summary>
        private int light_dir = 0;

        /// <summary>
        /// Steps per second of Update's 5 ms cycle (200 × 5 ms = 1 s); here it only scales the
        /// light rotation.
        /// </summary>
        public const int fix_fps = 200;

        /// <summary>
        /// Half the floor's width before aspect scaling: the floor spans ±base_edge×edge_rate_x in
        /// X and ±base_edge×edge_rate_z in Z, and the balls bounce inside that.
        /// </summary>
        private const float base_edge = 10000f;

        /// <summary>
        /// Corners of a 2-unit cube around the origin; in each index bit 0 sets +X, bit 1 sets +Y
        /// and bit 2 sets −Z, so 0 is (−1,−1,1) and 7 is (1,1,−1).
        /// </summary>
        public static Vector3[] cube_vertex = {
                                      new Vector3(-1f,-1f, 1f),
                                      new Vector3( 1f,-1f, 1f),
                                      new Vector3(-1f, 1f, 1f),
                                      new Vector3( 1f, 1f, 1f),
                                      new Vector3(-1f,-1f,-1f),
                                      new Vector3( 1f,-1f,-1f),
                                      new Vector3(-1f, 1f,-1f),
                                      new Vector3( 1f, 1f,-1f)};

        /// <summary>
        /// Four cube_vertex indices per face in strip order: corners 0,1,2 make one triangle and
        /// 3,2,1 the other.
        /// </summary>
        public static int[,] cube_poly = new int[,] {
                                {0, 1, 2, 3},
                                {4, 6, 5, 7},
                                {0, 2, 4, 6},
                                {1, 5, 3, 7},
                                {2, 3, 6, 7},
                                {0, 4, 1, 5}};

        /// <summary>
        /// Texture coordinates indexed [face, corner, u or v], with the corner order of the same
        /// cube_poly row.
        /// </summary>
        public static float[,,] cube_uv = new float[,,] { // {+X, -X, +Y, -Y, +Z, -Z}
                                { // +X
                                    { 1f, 1f},
                                    { 0f, 1f},
                                    { 1f, 0f},
                                    { 0f, 0f}},
                                { // -X
                                    { 0f, 1f},
                                    { 0f, 0f},
                                    { 1f, 1f},
                                    { 1f, 0f}},
                                { // +Y
                                    { 0f, 1f},
                                    { 0f, 0f},
                                    { 1f, 1f},
                                    { 1f, 0f}},
                                { // -Y
                                    { 1f, 1f},
                                    { 0f, 1f},
                                    { 1f, 0f},
                                    { 0f, 0f}},
                                { // +Z
                                    { 1f, 1f},
                                    { 0f, 1f},
                                    { 1f, 0f},
                                    { 0f, 0f}},
                                { // -Z
                                    { 0f, 1f},
                                    { 0f, 0f},
                                    { 1f, 1f},
                                    { 1f, 0f}}};

        private partial class Ball
        {
            /// <summary>
            /// Centre of the ball; UpdateBalls resets Y to radius every step so the ball rests on
            /// the floor at Y = 0.
            /// </summary>
            public Vector3 position;
            /// <summary>
            /// Displacement per 5 ms step, not per second.
            /// </summary>
            public Vector3 velocity;
            /// <summary>
            /// Push for the next step only: UpdateBalls adds it to velocity and then clears it.
            /// </summary>
            public Vector3 accel;
            public float radius;
            /// <summary>
            /// Width and height of the depth surface ResetDevice creates for rendering into the
            /// balls' cube faces.
            /// </summary>
            public static int edge_length = 128;
            /// <summary>
            /// Only R, G and B of these colours are read, so a colour built from a 24-bit value
            /// with alpha 0 still works.
            /// </summary>
            public Color diffuse;
            public Color specular;
            public float specular_power;
            /// <summary>
            /// Sent to the ball technique as x and y of g_MaterialParam, with refract_index sent as
            /// its reciprocal; refract also reaches the floor technique, times 3, through
            /// g_MaterialRefract.
            /// </summary>
            public float reflect;
            public float refract;
            public float refract_index;
            /// <summary>
            /// Cube map that MakeCubeMap renders this ball's surroundings into and DrawCheckerScene
            /// binds when drawing this ball.
            /// </summary>
            public CubeTexture cube;
            /// <summary>
            /// Colour bytes scaled to 0–1 with w fixed at 1; 0xA08000 gives about (0.63, 0.50, 0,
            /// 1).
            /// </summary>
            public Vector4 GetDiffuse()
            {
                return new Vector4(diffuse.R / 255f, diffuse.G / 255f, diffuse.B / 255f, 1f);
            }
            /// <summary>
            /// Same scaling as GetDiffuse, with the specular power carried in w.
            /// </summary>
            public Vector4 GetSpecular()
            {
                return new Vector4(specular.R / 255f, specular.G / 255f, specular.B / 255f, specular_power);
            }
            /// <summary>
            /// Turns the unit sphere from CreateSphereVertexBuffer into this ball: scale by radius
            /// first, then move to position.
            /// </summary>
            public Matrix GetMatrix()
            {
                return Matrix.Scaling(radius, radius, radius) * Matrix.Translation(position);
            }
            /// <summary>
            /// Adds a push of length l toward target; Y is dropped after normalising, so a target
            /// above or below the ball would give a horizontal push shorter than l. The one call in
            /// UpdateBalls passes target Y equal to radius.
            /// </summary>
            public void AddAccel(Vector3 target, float l)
            {
                accel += l * Vector3.Normalize(target - position);
                accel.Y = 0f;
            }
        }

        /// <summary>
        /// When set, the floor is drawn without blending and the cull modes of both the floor and
        /// the balls are swapped.
        /// </summary>
        public bool cull_flip = false;

        /// <summary>
        /// Background cube map from LoadCubeImage, drawn by DrawBG.
        /// </summary>
        private CubeTexture cube = null;
        /// <summary>
        /// Floor texture from LoadFloorImage.
        /// </summary>
        private Texture checker_color = null;
        /// <summary>
        /// 36-vertex background cube; the two sphere buffers are unit spheres with 32 and 16
        /// divisions.
        /// </summary>
        private VertexBuffer vb_cube = null;
        private VertexBuffer vb_sphere_high = null;
        private VertexBuffer vb_sphere_low = null;
        /// <summary>
        /// Four balls made by InitBalls; hBall has room for four, one per ball.
        /// </summary>
        private Ball[] balls = null;
        /// <summary>
        /// Depth buffer sized Ball.edge_length square, used by MakeCubeMap.
        /// </summary>
        private Surface ball_depth_surface = null;

        /// <summary>
        /// Effect compiled in ResetDevice; the handles below are looked up by name from it there
        /// and belong to that effect.
        /// </summary>
        Effect basicEffect = null;
        EffectHandle hColorTexture = null;
        EffectHandle hCubeTexture = null;
        EffectHandle hWorld = null;
        EffectHandle hWorldView = null;
        EffectHandle hWorldViewProj = null;
        EffectHandle hTechniqueRenderBG = null;
        EffectHandle hTechniqueRenderChecker = null;
        EffectHandle hTechniqueRenderBall = null;
        EffectHandle hCampos = null;
        EffectHandle hLightDir = null;
        EffectHandle hAmbientColor = null;
        EffectHandle hDiffuseColor = null;
        EffectHandle hSpecularColor = null;
        EffectHandle hMaterialParam = null;
        EffectHandle hMaterialRefract = null;
        EffectHandle h_fog = null;
        /// <summary>
        /// One handle per ball for g_Ball_0 to g_Ball_3, each set to the ball's centre with its
        /// radius in w.
        /// </summary>
        EffectHandle[] hBall = new EffectHandle[4];

        /// <summary>
        /// Layout of the background cube's vertices, 44 bytes: position, normal, the face's
        /// texture-u direction from CreateCubeVertexBuffer, then one UV pair.
        /// </summary>
        public struct PosNrmTexVertex
        {
            public float X, Y, Z;
            public float NX, NY, NZ;
            public float BX, BY, BZ;
            public float Tu, Tv;

            public static readonly VertexFormats FVF = VertexFormats.Position | VertexFormats.Normal | VertexFormats.Texture2;
        };

        /// <summary>
        /// Declaration DrawBG sets for vb_cube; offsets 0, 12, 24 and 36 follow the struct's
        /// fields, and the BX..BZ vector goes in as a second normal with usage index 1.
        /// </summary>
        VertexElement[] PosNrmTexElements =
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
            new VertexElement(0, 24, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 1),
            new VertexElement(0, 36, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
            VertexElement.VertexDeclarationEnd
        };

        VertexDeclaration PosNrmTexDecl;

        /// <summary>
        /// Floor size factors from the floor image's aspect ratio, set by LoadFloorImage; a 64×32
        /// image gives 2 and 1. Both stay 0 until it runs, so it must run before Update or drawing.
        /// </summary>
        private float edge_rate_x;
        private float edge_rate_z;

        /// <summary>
        /// Used only for the spread and strength of the push given to stopped balls.
        /// </summary>
        private Random random = new Random();

        /// <summary>
        /// Times the floor texture repeats along each axis.
        /// </summary>
        public int repeat_count;
        /// <summary>
        /// bg_bright is the background's ambient grey; floor_bright and floor_reflect go to the
        /// floor technique through g_MaterialParam, floor_reflect as w = 0.8 when set or 1 when
        /// not.
        /// </summary>
        public float bg_bright;
        public float floor_bright;
        public bool floor_reflect;

        public Scene()
        {
        }

        /// <summary>
        /// Consecutive 5 ms steps in which every ball has been slower than stop_speed.
        /// </summary>
        private int stop_time = 0;

        /// <summary>
        /// Decodes Base64 text, decrypts it with DES and reads the result as UTF-8. The same key
        /// bytes serve as key and IV, each cut or zero-padded to DES's 8-byte length, so only the
        /// first 8 bytes of the key's UTF-8 form count. Format and decryption errors are not caught
        /// here.
        /// </summary>
        public static string DecryptString(string str, string key)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] keyIV = Encoding.UTF8.GetBytes(key);
            des.Key = ResizeBytesArray(keyIV, des.Key.Length);
            des.IV = ResizeBytesArray(keyIV, des.IV.Length);

            byte[] bytesStr = Convert.FromBase64String(str);

            MemoryStream ms = new MemoryStream(bytesStr);
            ICryptoTransform decrypt = des.CreateDecryptor();
            CryptoStream cs = new CryptoStream(ms, decrypt, CryptoStreamMode.Read);
            // Reading through the CryptoStream decrypts as it goes; closing the reader also closes
            // the streams beneath it.
            StreamReader sr = new StreamReader(cs, Encoding.UTF8);
            string ret = sr.ReadToEnd();
            sr.Close();
            cs.Close();
            ms.Close();

            return ret;
        }

        // The bytes cut, or padded with zeros, to size.
        private static byte[] ResizeBytesArray(byte[] bytes, int size)
        {
            byte[] ret = new byte[size];
            Array.Copy(bytes, ret, Math.Min(bytes.Length, size));
            return ret;
        }

        /// <summary>
        /// Rebuilds what is tied to the device, in order: new balls from InitBalls, replacing
        /// earlier ones and any SetBall settings, then the cube-face depth buffer, the effect and
        /// its handles, the vertex declaration and the three vertex buffers.
        /// </summary>
        public void ResetDevice(Microsoft.DirectX.Direct3D.Device device)
        {
            InitBalls(device);

            if (ball_depth_surface != null)
            {
                ball_depth_surface.Dispose();
            }
            // A depth buffer must be at least as large as the render target it is used with, here
            // a ball's cube face.
            ball_depth_surface = device.CreateDepthStencilSurface(Ball.edge_length, Ball.edge_length, DepthFormat.D24S8, MultiSampleType.None, 0, true);

            string err = null;
            try
            {
                // The effect source is kept as Base64 ciphertext in an embedded resource;
                // DecryptString turns it back into HLSL text that Effect.FromString compiles.
                Stream strm = Assembly.GetExecutingAssembly().GetManifestResourceStream("DRATATIA.BasicHLSL.fxe");
                StreamReader sr = new StreamReader(strm, Encoding.ASCII);
                string s_encrypted = sr.ReadToEnd();
                sr.Close();
                strm.Close();
                string s = DecryptString(s_encrypted, "EFFECT_KEY_PLACEHOLDER");
                basicEffect = Effect.FromString(device, s, null, null, ShaderFlags.None, null, out err);
            }
            catch (Exception)
            {
                // Any failure to read, decrypt or compile ends the process with exit code −1
                // instead of going on without an effect.
                Environment.Exit(-1);
            }

            // These names must match techniques and parameters in the effect; every draw method
            // reuses the handles.
            hTechniqueRenderBG = basicEffect.GetTechnique("RenderBG");
            hTechniqueRenderChecker = basicEffect.GetTechnique("RenderChecker");
            hTechniqueRenderBall = basicEffect.GetTechnique("RenderBall");

            hWorld = basicEffect.GetParameter(null, "g_mWorld");
            hWorldView = basicEffect.GetParameter(null, "g_mWorldView");
            hWorldViewProj = basicEffect.GetParameter(null, "g_mWorldViewProjection");


            hColorTexture = basicEffect.GetParameter(null, "g_ColorTexture");
            hCubeTexture = basicEffect.GetParameter(null, "g_CubeTexture");

            hAmbientColor = basicEffect.GetParameter(null, "g_MaterialAmbientColor");
            hDiffuseColor = basicEffect.GetParameter(null, "g_MaterialDiffuseColor");
            hSpecularColor = basicEffect.GetParameter(null, "g_MaterialSpecularColor");
            hMaterialParam = basicEffect.GetParameter(null, "g_MaterialParam");
            hMaterialRefract = basicEffect.GetParameter(null, "g_MaterialRefract");

            hLightDir = basicEffect.GetParameter(null, "g_LightDir");
            hCampos = basicEffect.GetParameter(null, "g_campos");
            h_fog = basicEffect.GetParameter(null, "g_fog");

            hBall[0] = basicEffect.GetParameter(null, "g_Ball_0");
            hBall[1] = basicEffect.GetParameter(null, "g_Ball_1");
            hBall[2] = basicEffect.GetParameter(null, "g_Ball_2");
            hBall[3] = basicEffect.GetParameter(null, "g_Ball_3");

            PosNrmTexDecl = new VertexDeclaration(device, PosNrmTexElements);

            if (vb_sphere_high != null) vb_sphere_high.Dispose();
            // 32 divisions for the main view, 16 for the cheaper cube-map passes.
            vb_sphere_high = CreateSphereVertexBuffer(device, 32);
            if (vb_sphere_low != null) vb_sphere_low.Dispose();
            vb_sphere_low = CreateSphereVertexBuffer(device, 16);
            CreateCubeVertexBuffer(device);
        }

        /// <summary>
        /// Builds the background cube from six image files taken in CubeMapFace order: PositiveX,
        /// NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ. A face whose file fails to load
        /// stays black, and all errors are swallowed.
        /// </summary>
        public void LoadCubeImage(Device device, string[] fns)
        {
            if (cube != null) cube.Dispose();
            cube = null;

            // 画像のサイズを調べる (最大画像サイズを得る)
            int size = 32;
            // The face size is the largest width or height among files that read as 2D textures,
            // at least 32; unreadable files are skipped.
            for (int i = 0; i < 6; i++)
            {
                try
                {
                    ImageInformation ii = TextureLoader.ImageInformationFromFile(fns[i]);
                    if (ii.ResourceType == ResourceType.Textures)
                    {
                        if (ii.Width > size) size = ii.Width;
                        if (ii.Height > size) size = ii.Height;
                    }
                }
                catch { }
            }
            // 2^sizeにする
            int size_pow = (int)Math.Ceiling(Math.Log(size, 2));
            // Rounds up to a power of two: a largest side of 300 gives log2 ≈ 8.23, ceiling 9,
            // size 512.
            size = 1 << size_pow;

            // キューブマップ作成
            try
            {
                // One mip level in the managed pool, which Direct3D restores itself after a device
                // reset.
                cube = new CubeTexture(device,
                            size,
                            1,
                            0,
                            Format.X8R8G8B8,
                            Pool.Managed);

                for (int i = 0; i < 6; i++)
                {
                    // キューブの面を取得
                    using (Surface s = cube.GetCubeMapSurface((CubeMapFace)i, 0))
                    {
                        // 転送用Graphicsを取得
                        using (Graphics g = s.GetGraphics())
                        {
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            // Cleared first so a face whose file cannot be opened stays black.
                            g.Clear(Color.Black);
                            try
                            {
                                using (Bitmap b = new Bitmap(fns[i]))
                                {
                                    // The first draw, one pixel larger than the face, gives colour
                                    // to the last row and column; the second lays the exact fit
                                    // over it.
                                    g.DrawImage(b, new Rectangle(0, 0, size + 1, size + 1));
                                    g.DrawImage(b, new Rectangle(0, 0, size, size));
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Loads one cube-map file, looked up in the executable's folder when the path is not found
        /// as given. If it does not load or is not a cube map, a 32-pixel black cube takes its
        /// place.
        /// </summary>
        public void LoadCubeImage(Device device, string fn)
        {
            if (cube != null) cube.Dispose();
            cube = null;
            // 起動ディレクトリを取得して、あわせる
            if (!File.Exists(fn))
            {
                // Element 0 of the command line is the program's path; its folder is joined to fn.
                string starter = Environment.GetCommandLineArgs()[0];
                fn = Path.GetDirectoryName(starter) + @"\" + fn;
            }
            try
            {
                ImageInformation ii = TextureLoader.ImageInformationFromFile(fn);
                if (ii.ResourceType != ResourceType.CubeTexture)
                {
                    throw new Exception("not cubemap");
                }
                cube = TextureLoader.FromCubeFile(device, fn);
            }
            catch
            {
                // テクスチャだけ作っておく
                cube = new CubeTexture(device,
                            32,
                            1,
                            0,
                            Format.X8R8G8B8,
                            Pool.Managed);
                for (int i = 0; i < 6; i++)
                {
                    // キューブの面を取得
                    using (Surface s = cube.GetCubeMapSurface((CubeMapFace)i, 0))
                    {
                        // 転送用Graphicsを取得
                        using (Graphics g = s.GetGraphics())
                        {
                            g.Clear(Color.Black);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Copies a bitmap into a new texture whose sides are each rounded up to a power of two,
        /// stretching the image to fit: 800×600 becomes 1024×1024. The smaller mip levels are then
        /// built from level 0.
        /// </summary>
        private Texture LoadFloorImageFromBitmap(Device device, Bitmap b)
        {
            // 2^sizeにフィットさせる
            int size_x = (int)Math.Ceiling(Math.Log(b.Width, 2));
            size_x = 1 << size_x;
            int size_y = (int)Math.Ceiling(Math.Log(b.Height, 2));
            size_y = 1 << size_y;

            Texture t = new Texture(device,
                        size_x,
                        size_y,
                        0,
                        Usage.AutoGenerateMipMap,
                        Format.X8R8G8B8,
                        Pool.Managed);

            using (Surface s = t.GetSurfaceLevel(0))
            {
                using (Graphics g = s.GetGraphics())
                {
                    g.DrawImage(b, new Rectangle(0, 0, size_x + 1, size_y + 1));
                    g.DrawImage(b, new Rectangle(0, 0, size_x, size_y));
                }
            }

            t.GenerateMipSubLevels();

            return t;
        }


        /// <summary>
        /// Sets the floor texture and the floor's proportions. With fn null the desktop bitmap is
        /// used; otherwise the file goes through TextureLoader if it reads as a 2D texture, else
        /// through a GDI+ Bitmap. If all of that throws, a 32×32 checker is made instead.
        /// </summary>
        public void LoadFloorImage(Device device, string fn, Bitmap desktop)
        {
            if (checker_color != null) checker_color.Dispose();
            checker_color = null;

            int tex_x = 1;
            int tex_y = 1;
            try
            {
                if (fn == null)
                {
                    checker_color = LoadFloorImageFromBitmap(device, desktop);
                    tex_x = desktop.Width;
                    tex_y = desktop.Height;
                }
                else
                {
                    if (!File.Exists(fn))
                    {
                        // Relative names are resolved against the executable's folder, as in
                        // LoadCubeImage.
                        string starter = Environment.GetCommandLineArgs()[0];
                        fn = Path.GetDirectoryName(starter) + @"\" + fn;
                    }
                    try
                    {
                        ImageInformation ii = TextureLoader.ImageInformationFromFile(fn);
                        if (ii.ResourceType != ResourceType.Textures)
                        {
                            throw new Exception("not texture");
                        }
                        tex_x = ii.Width;
                        tex_y = ii.Height;
                        checker_color = TextureLoader.FromFile(device, fn);
                    }
                    catch
                    {
                        // For files TextureLoader rejects or cannot read; if Bitmap also fails,
                        // the exception reaches the outer catch and the checker is made.
                        using (Bitmap b = new Bitmap(fn))
                        {
                            checker_color = LoadFloorImageFromBitmap(device, b);
                            tex_x = b.Width;
                            tex_y = b.Height;
                        }
                    }
                    if (checker_color == null)
                    {
                        throw new Exception("can not load");
                    }
                }
            }
            catch (Exception)
            {
                try
                {
                    // 読み込みに失敗したら、チェッカーパターンを作る
                    tex_x = tex_y = 32;
                    checker_color = new Texture(device,
                                                tex_x,
                                                tex_y,
                                                1,
                                                Usage.AutoGenerateMipMap,
                                                Format.A8R8G8B8,
                                                Pool.Managed);
                    using (GraphicsStream g = checker_color.LockRectangle(0, LockFlags.None))
                    {
                        for (int y = 0; y < tex_y; y++)
                        {
                            for (int x = 0; x < tex_x; x++)
                            {
                                // Each coordinate times 2 over the size is 0 in the first half and
                                // 1 in the second, so the parity of their sum makes four 16×16
                                // squares of two alternating colours; x = 20, y = 5 gives 1 + 0,
                                // odd, the second colour.
                                int col = ((x * 2 / tex_x + y * 2 / tex_y) & 1) == 0 ? (255 << 16) + (128 << 8) + 128 : (128 << 16) + (255 << 8) + (128 << 0);
                                // Bytes go out blue, green, red, then alpha 255, the memory order
                                // of A8R8G8B8.
                                g.WriteByte((byte)((col >> 0) & 255));
                                g.WriteByte((byte)((col >> 8) & 255));
                                g.WriteByte((byte)((col >> 16) & 255));
                                g.WriteByte((byte)255);
                            }
                        }
                    }
                    checker_color.UnlockRectangle(0);
                    checker_color.GenerateMipSubLevels();
                }
                catch { }
            }

            {
                // フロアのサイズを決める。
                // テクスチャのアスペクト比を維持する
                SurfaceDescription d = checker_color.GetLevelDescription(0);
                {
                    // The source image's own size is used, not the power-of-two texture size, and
                    // dividing by the shorter side sets that axis to 1: 64×32 gives 2 and 1, a
                    // floor of 40000 by 20000 units.
                    float e = Math.Min(tex_x, tex_y);
                    edge_rate_x = tex_x / e;
                    edge_rate_z = tex_y / e;
                }
            }

        }

        /// <summary>
        /// Draws the background as a cube of half-size 50000 centred on the camera, so it never
        /// moves relative to the viewer. Depth writes and culling are off, so its inside faces show
        /// without covering anything later.
        /// </summary>
        public void DrawBG(Device device)
        {
            device.RenderState.FogEnable = false;
            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.AlphaTestEnable = false;
            device.RenderState.ZBufferWriteEnable = false;
            device.RenderState.Lighting = false;
            device.RenderState.DiffuseMaterialSource = ColorSource.Color1;
            device.RenderState.ShadeMode = ShadeMode.Flat;
            device.RenderState.CullMode = Cull.None;

            basicEffect.Technique = hTechniqueRenderBG;
            device.VertexDeclaration = PosNrmTexDecl;

            // Inverting the view gives the camera's world matrix, whose fourth row M41..M43 is the
            // camera position.
            Matrix m = device.Transform.View;
            m.Invert();

            // Under MakeCubeMap's far plane of 100000, even the cube's corners, 50000×√3 ≈ 86600
            // away, stay inside.
            float n = 50000f;
            Matrix w = Matrix.Scaling(n, n, n) * Matrix.Translation(m.M41, m.M42, m.M43);
            basicEffect.SetValue(hWorld, w);
            basicEffect.SetValue(hWorldViewProj, w * device.Transform.View * device.Transform.Projection);
            basicEffect.SetValue(hCubeTexture, cube);
            basicEffect.SetValue(hAmbientColor, new Vector4(bg_bright, bg_bright, bg_bright, 1.0f));

            int passes, pass;
            for (passes = basicEffect.Begin(0), pass = 0; pass < passes; pass++)
            {
                basicEffect.BeginPass(pass);
                device.SetStreamSource(0, vb_cube, 0);
                // 12 triangles, the 36 vertices of vb_cube.
                device.DrawPrimitives(PrimitiveType.TriangleList, 0, 12);
                basicEffect.EndPass();
            }
            basicEffect.End();
        }

        /// <summary>
        /// Valid only after ResetDevice has made the balls; ix runs 0 to 3.
        /// </summary>
        public Vector3 GetBallPosition(int ix)
        {
            return balls[ix].position;
        }

        /// <summary>
        /// Changes only a ball's material; its position and motion are kept. ResetDevice later
        /// replaces the balls and drops these values.
        /// </summary>
        public void SetBall(int ix,
                    Color diffuse,
                    Color specular, float specular_power,
                    float reflect,
                    float refract, float refract_index)
        {
            Ball b = balls[ix];
            b.diffuse = diffuse;
            b.specular = specular;
            b.specular_power = specular_power;
            b.reflect = reflect;
            b.refract = refract;
            b.refract_index = refract_index;
        }

        /// <summary>
        /// Four balls of radius 1000 with centre Y 1000, resting on the floor; only ball 3 refracts
        /// (0.8 with index 1.7).
        /// </summary>
        private void InitBalls(Device device)
        {
            balls = new Ball[4];
            for (int i = 0; i < balls.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        balls[i] = new Ball(device,
                                new Vector3(-2000f, 1000f, -1000f), 1000f,
                                Color.FromArgb(0xA08000), Color.FromArgb(0x707070), 40f,
                                0.3f, 0.0f, 1.0f);
                        break;
                    case 1:
                        balls[i] = new Ball(device,
                                new Vector3(3000f, 1000f, -700f), 1000f,
                                Color.FromArgb(0xA0A0A8), Color.FromArgb(0x181818), 2f,
                                0.15f, 0.0f, 1.0f);
                        break;
                    case 2:
                        balls[i] = new Ball(device,
                                new Vector3(1000f, 1000f, 2000f), 1000f,
                                Color.FromArgb(0x202020), Color.FromArgb(0xC0C0C0), 40f,
                                0.8f, 0.0f, 1.0f);
                        break;
                    case 3:
                        balls[i] = new Ball(device,
                                new Vector3(-3000f, 1000f, 1000f), 1000f,
                                Color.FromArgb(0x040404), Color.FromArgb(0x707070), 30f,
                                0.3f, 0.8f, 1.7f);
                        break;
                }
            }
        }

        /// <summary>
        /// Raised synchronously from Update with an SeEventArgs; handlers receive it as EventArgs
        /// and must cast it to read type and volume.
        /// </summary>
        public event EventHandler PlaySound;

        /// <summary>
        /// type 0 is a hit between balls and 1 a bounce at the floor's edge; volume comes from
        /// SoundVolume.
        /// </summary>
        protected virtual void OnPlaySound(int type, int volume)
        {
            SeEventArgs e = new SeEventArgs();
            e.type = type; e.volume = volume;
            if (PlaySound != null)
            {
                PlaySound(this, e);
            }
        }

        public class SeEventArgs : System.EventArgs
        {
            public int type;
            public int volume;
        }

        /// <summary>
        /// Renders the scene from each ball's centre into the six faces of that ball's cube map,
        /// leaving that ball out and drawing the others as low-detail spheres. Balls go in array
        /// order, so a later ball sees earlier ones with this frame's maps and earlier ones see
        /// later ones with their previous maps. View, projection and render target are restored at
        /// the end.
        /// </summary>
        public void MakeCubeMap(Device device)
        {
            // This reference to the current render target is disposed after it is set back, below.
            Surface ref_buffer = device.GetRenderTarget(0);
            // The cube faces have their own size, so they need the Ball.edge_length depth buffer
            // rather than the main one.
            device.DepthStencilSurface = ball_depth_surface;

            Matrix view_bak = device.Transform.View;
            Matrix projection_bak = device.Transform.Projection;

            for (int repeat = 0; repeat < 1; repeat++)
            {
                for (int p = 0; p < balls.Length; p++)
                {
                    Ball b = balls[p];
                    for (int i = 0; i < 6; i++)
                    {
                        using (Surface s = b.cube.GetCubeMapSurface((CubeMapFace)i, 0))
                        {
                            Vector3 hsi = new Vector3();
                            Vector3 vsi = new Vector3();
                            // A look direction and up vector per face for the look-at matrix
                            // below.
                            switch ((CubeMapFace)i)
                            {
                                case CubeMapFace.PositiveX:
                                    hsi = new Vector3(1f, 0f, 0f);
                                    vsi = new Vector3(0f, 1f, 0f);
                                    break;
                                case CubeMapFace.NegativeX:
                                    hsi = new Vector3(-1f, 0f, 0f);
                                    vsi = new Vector3(0f, 1f, 0f);
                                    break;
                                case CubeMapFace.PositiveY:
                                    hsi = new Vector3(0f, 1f, 0f);
                                    vsi = new Vector3(0f, 0f, 1f);
                                    break;
                                case CubeMapFace.NegativeY:
                                    hsi = new Vector3(0f, -1f, 0f);
                                    vsi = new Vector3(0f, 0f, -1f);
                                    break;
                                case CubeMapFace.PositiveZ:
                                    hsi = new Vector3(0f, 0f, -1f);
                                    vsi = new Vector3(0f, 1f, 0f);
                                    break;
                                case CubeMapFace.NegativeZ:
                                    hsi = new Vector3(0f, 0f, 1f);
                                    vsi = new Vector3(0f, 1f, 0f);
                                    break;
                            }
                            Matrix cm = Matrix.LookAtRH(new Vector3(0f, 0f, 0f), hsi, vsi);
                            cm.Invert();
                            // Translating by the ball's negated centre first puts the eye at the
                            // ball, then the inverted look-at matrix turns toward the face.
                            device.Transform.View = Matrix.Translation(-b.position) * cm;
                            // A π/2 field of view with aspect 1 makes each face cover one sixth of
                            // the surroundings; near 10, far 100000.
                            device.Transform.Projection = Matrix.PerspectiveFovLH((float)Math.PI / 2f, 1, 10f, 100000f);

                            device.SetRenderTarget(0, s);
                            // Colour black, depth 1, stencil 0.
                            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, 0x00000000, 1, 0);
                            DrawCheckerScene(device, p);
                        }
                        // Rebuilds the smaller mip levels from the freshly drawn level 0.
                        b.cube.GenerateMipSubLevels();
                    }
                }
            }
            device.Transform.View = view_bak;
            device.Transform.Projection = projection_bak;
            device.SetRenderTarget(0, ref_buffer);
            ref_buffer.Dispose();
        }

        /// <summary>
        /// Draws the floor, every ball but except_ball, then the background. except_ball −1 is the
        /// main view, with all balls at 32 divisions; any other value is a cube-map pass at 16. The
        /// floor technique also gets each ball's centre, radius and refraction factor.
        /// </summary>
        public void DrawCheckerScene(Device device, int except_ball)
        {
            device.RenderState.AlphaBlendEnable = !cull_flip;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.DestinationBlend = Blend.InvSourceAlpha;

            device.RenderState.FogEnable = false;
            // Only pixels with alpha above 128 (256 × 0.5) are kept.
            device.RenderState.AlphaTestEnable = true;
            device.RenderState.AlphaFunction = Compare.Greater;
            device.RenderState.ReferenceAlpha = (int)(256f * 0.5f);
            device.RenderState.ZBufferWriteEnable = true;
            device.RenderState.ZBufferEnable = true;
            device.RenderState.Lighting = false;
            device.RenderState.DiffuseMaterialSource = ColorSource.Color1;
            device.RenderState.ShadeMode = ShadeMode.Flat;
            // The floor and the balls use opposite cull modes; cull_flip swaps both.
            device.RenderState.CullMode = cull_flip ? Cull.Clockwise : Cull.CounterClockwise;
            device.VertexDeclaration = null;
            device.VertexFormat = VertexFormats.Texture1 | VertexFormats.Position;

            CustomVertex.PositionTextured[] vertices = new CustomVertex.PositionTextured[4];

            basicEffect.Technique = hTechniqueRenderChecker;
            basicEffect.SetValue(hColorTexture, checker_color);

            // The floor's vertices are in world space, so the world matrix is the identity.
            device.Transform.World = Matrix.Identity;
            basicEffect.SetValue(hWorld, device.Transform.World);
            basicEffect.SetValue(hWorldViewProj, device.Transform.World * device.Transform.View * device.Transform.Projection);

            int i;
            for (i = 0; i < balls.Length; i++)
            {
                // x, y and z hold the centre and w the radius; with hBall four long, this relies
                // on there being four balls.
                basicEffect.SetValue(hBall[i], new Vector4(balls[i].position.X, balls[i].position.Y, balls[i].position.Z, balls[i].radius));
            }
            float[] r = new float[4];
            for (int n = 0; n < balls.Length; n++)
            {
                // Three times each ball's refract; with InitBalls' values only ball 3 gives a
                // non-zero 2.4.
                r[n] = 3 * balls[n].refract;
            }
            basicEffect.SetValue(hMaterialRefract, new Vector4(r[0], r[1], r[2], r[3]));
            basicEffect.SetValue(hMaterialParam, new Vector4(floor_bright, 0, 0, (floor_reflect ? 0.8f : 1f)));

            int passes, pass;
            for (passes = basicEffect.Begin(0), pass = 0; pass < passes; pass++)
            {
                basicEffect.BeginPass(pass);
                for (int x = 0; x < 2; x++)
                {
                    for (int z = 0; z < 2; z++)
                    {
                        // The corners, at index x*2+z, are (−,−), (−,+), (+,−), (+,+) in X and Z,
                        // a two-triangle strip; texture coordinates run 0 to repeat_count, with v
                        // falling as Z grows.
                        vertices[x * 2 + z].X = (x * 2 - 1) * base_edge * edge_rate_x;
                        vertices[x * 2 + z].Y = 0.0f;
                        vertices[x * 2 + z].Z = (z * 2 - 1) * base_edge * edge_rate_z;
                        vertices[x * 2 + z].Tu = x * repeat_count;
                        vertices[x * 2 + z].Tv = (1 - z) * repeat_count;
                    }
                }


                device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertices);
                basicEffect.EndPass();
            }
            basicEffect.End();

            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.CullMode = cull_flip ? Cull.CounterClockwise : Cull.Clockwise;

            basicEffect.Technique = hTechniqueRenderBall;
            // Overwritten per ball below; DrawBG sets the environment cube again.
            basicEffect.SetValue(hCubeTexture, cube);
            for (i = 0; i < balls.Length; i++)
            {
                if (i != except_ball)
                {
                    Ball b = balls[i];
                    basicEffect.SetValue(hCubeTexture, b.cube);
                    basicEffect.SetValue(hDiffuseColor, b.GetDiffuse());
                    basicEffect.SetValue(hSpecularColor, b.GetSpecular());
                    // 1/refract_index: ball 3's 1.7 gives about 0.588.
                    basicEffect.SetValue(hMaterialParam, new Vector4(b.reflect, b.refract, 1 / b.refract_index, 1));
                    if (except_ball == -1)
                    {
                        DrawSphere(device, b.GetMatrix(), vb_sphere_high, 32);
                    }
                    else
                    {
                        DrawSphere(device, b.GetMatrix(), vb_sphere_low, 16);
                    }
                }
            }

            // Drawn last, with depth testing still on from the floor setup and its own depth
            // writes off.
            DrawBG(device);
        }

        /// <summary>
        /// Adds delta_tick milliseconds to a running remainder and runs one fixed step per whole 5
        /// ms, carrying the rest: with 2 left over, a delta of 12 runs two steps and leaves 4. Each
        /// step turns the light one unit and moves the balls.
        /// </summary>
        public void Update(int delta_tick, Matrix iv)
        {
            const int target_cycle = 5;     // 目標更新周期をミリ秒で指定

            rest_tick += delta_tick;        // 経過時間を更新
            while (rest_tick >= target_cycle)
            {
                light_dir += 65536 * target_cycle / 1000 / fix_fps; // 光源方向を回転
                UpdateBalls(iv);                          // 玉の位置を更新
                rest_tick -= target_cycle;
            }
        }

        /// <summary>
        /// 0.998 per step over 200 steps is about 0.67, so two thirds of a ball's speed survives
        /// each second.
        /// </summary>
        private const float friction = 0.998f;  // speed kept after each 5 ms step
        private const float stop_speed = 1f;    // a ball slower than this (per step) has nearly stopped
        /// <summary>
        /// 400 steps of 5 ms is 2 seconds.
        /// </summary>
        private const int stop_wait = 400;      // steps all the balls stay stopped before they are pushed

        // One 5 ms step of the balls rolling on the floor; iv is the camera's matrix.
        private void UpdateBalls(Matrix iv)
        {
            // Decided from speeds after friction but before collisions and bounces.
            bool moving = false;
            foreach (Ball b in balls)
            {
                // accel is applied once then cleared, so AddAccel gives a one-step push.
                b.velocity = (b.velocity + b.accel) * friction;
                b.accel = new Vector3();
                b.position += b.velocity;
                b.position.Y = b.radius;
                if (b.velocity.Length() >= stop_speed) moving = true;
            }

            // Two balls that touch are pushed apart and exchange their speed along the line
            // between their centres.
            for (int i = 0; i < balls.Length; i++)
            {
                for (int j = i + 1; j < balls.Length; j++)
                {
                    Ball a = balls[i], c = balls[j];
                    Vector3 d = c.position - a.position;
                    float len = d.Length();
                    float overlap = a.radius + c.radius - len;
                    // Skips pairs that are apart or only touching, and coincident centres, where
                    // no direction exists.
                    if (overlap <= 0f || len == 0f) continue;
                    Vector3 n = d * (1f / len);
                    // Each ball moves back half the overlap along the line between centres.
                    a.position -= n * (overlap / 2);
                    c.position += n * (overlap / 2);
                    // Positive when they approach along n; moving that amount from a to c swaps
                    // their speeds along n as for equal masses: a at (4,0,0) hitting c at rest
                    // with n = (1,0,0) leaves a at rest and c at (4,0,0), volume 10.
                    float speed = Vector3.Dot(a.velocity - c.velocity, n);
                    if (speed > 0f)
                    {
                        a.velocity -= n * speed;
                        c.velocity += n * speed;
                        OnPlaySound(0, SoundVolume(speed));
                    }
                }
            }

            // A centre's limits are the floor's half-widths less the ball's radius.
            float ex = base_edge * edge_rate_x;
            float ez = base_edge * edge_rate_z;
            foreach (Ball b in balls)
            {
                Bounce(ref b.position.X, ref b.velocity.X, ex - b.radius);
                Bounce(ref b.position.Z, ref b.velocity.Z, ez - b.radius);
            }

            if (moving)
            {
                stop_time = 0;
                return;
            }
            // Only after 400 consecutive slow steps are the balls pushed; the count then restarts.
            if (++stop_time < stop_wait) return;
            stop_time = 0;
            // Push the balls toward points on the floor in front of the camera, where they are seen.
            Vector3 eye = new Vector3(iv.M41, 0f, iv.M43);
            Vector3 front = Vector3.Normalize(new Vector3(iv.M31, 0f, iv.M33));
            Vector3 center = eye + front * 5000f;
            foreach (Ball b in balls)
            {
                // Each target lies within ±3000 of that point in X and Z, clamped to where a
                // centre may go; the push is 10 to 40 per step.
                Vector3 target = new Vector3(
                    Clamp(center.X + (float)(random.NextDouble() * 2 - 1) * 3000f, ex - b.radius),
                    b.radius,
                    Clamp(center.Z + (float)(random.NextDouble() * 2 - 1) * 3000f, ez - b.radius));
                b.AddAccel(target, 10f + (float)random.NextDouble() * 30f);
            }
        }

        // Keeps a ball's centre within edge of the floor's middle; one moving out is turned back.
        private void Bounce(ref float p, ref float v, float edge)
        {
            // Inside the limits nothing changes.
            if (p >= -edge && p <= edge) return;
            p = Clamp(p, edge);
            // Reverses only while still heading outward, so a ball already turned back is not
            // reversed again.
            if (p * v > 0f)
            {
                v = -v;
                OnPlaySound(1, SoundVolume(Math.Abs(v)));
            }
        }

        /// <summary>
        /// Limits p to the range −edge to edge.
        /// </summary>
        private static float Clamp(float p, float edge)
        {
            return Math.Max(-edge, Math.Min(edge, p));
        }

        // 0 to 100, growing with the impact speed.
        private static int SoundVolume(float speed)
        {
            // A speed of 20 per step gives 50; 40 or more gives 100.
            return Math.Min(100, (int)(speed * 100f / 40f));
        }

        /// <summary>
        /// Sends the light direction and the main camera's position to the effect, then fills the
        /// balls' cube maps; the position is read before MakeCubeMap changes the view, so the cube
        /// passes keep the main camera's position.
        /// </summary>
        public void DrawCubeMap(Device device)
        {
            // The low 16 bits of light_dir as an angle, 16384 being a quarter turn. The light
            // starts as +Y tilted 45° about X, then spins about Y, so its height stays cos 45° ≈
            // 0.707 while it circles.
            float rot = (float)(2 * Math.PI * (light_dir & 65535) / 65536);
            Vector3 lightdir = Vector3.TransformNormal(new Vector3(0f, 1f, 0f), Matrix.RotationX((float)(Math.PI / 4)) * Matrix.RotationY(rot));
            basicEffect.SetValue(hLightDir, new Vector4(lightdir.X, lightdir.Y, lightdir.Z, 1f));

            Matrix m = device.Transform.View;
            m.Invert();
            basicEffect.SetValue(hCampos, new Vector4(m.M41, m.M42, m.M43, 1.0f));

            MakeCubeMap(device);
        }

        /// <summary>
        /// Same light and camera setup as DrawCubeMap, then the main view with every ball at full
        /// detail.
        /// </summary>
        public void Draw(Device device)
        {
            float rot = (float)(2 * Math.PI * (light_dir & 65535) / 65536);
            Vector3 lightdir = Vector3.TransformNormal(new Vector3(0f, 1f, 0f), Matrix.RotationX((float)(Math.PI / 4)) * Matrix.RotationY(rot));
            basicEffect.SetValue(hLightDir, new Vector4(lightdir.X, lightdir.Y, lightdir.Z, 1f));

            Matrix m = device.Transform.View;
            m.Invert();
            basicEffect.SetValue(hCampos, new Vector4(m.M41, m.M42, m.M43, 1.0f));

            DrawCheckerScene(device, -1);
        }

        /// <summary>
        /// Milliseconds not yet used by a 5 ms step; below 5 after each Update.
        /// </summary>
        int rest_tick = 0;

        // 六面体の頂点バッファを初期化する
        private void CreateCubeVertexBuffer(Device device)
        {
            if (vb_cube != null) vb_cube.Dispose();
            // 六面体
            vb_cube = new VertexBuffer(typeof(PosNrmTexVertex), 36, device, 0, PosNrmTexVertex.FVF, Pool.Managed);
            PosNrmTexVertex[] vertices = new PosNrmTexVertex[36];
            int vertices_ix = 0;
            for (int face = 0; face < 6; face++)
            {
                for (int r = 0; r < 2; r++)
                {
                    // Edges from corner 0 to corners 1 and 2 give the face normal by their cross
                    // product; face 0: (2,0,0) × (0,2,0) = (0,0,4), normalised (0,0,1).
                    Vector3 eu = cube_vertex[cube_poly[face, 1]] - cube_vertex[cube_poly[face, 0]];
                    Vector3 ev = cube_vertex[cube_poly[face, 2]] - cube_vertex[cube_poly[face, 0]];
                    Vector3 en = Vector3.Cross(eu, ev);
                    en.Normalize();
                    // Solves for the 3D direction in which texture u grows: with UV steps a1 and
                    // a2 along eu and ev, eb = (a2.v·eu − a1.v·ev)/det. Face 0 gives a1 = (−1,0),
                    // a2 = (0,−1), det 1, eb = −eu, normalised (−1,0,0), as u falls from 1 to 0
                    // while X grows.
                    Vector2 a1 = new Vector2(cube_uv[face, 1, 0] - cube_uv[face, 0, 0], cube_uv[face, 1, 1] - cube_uv[face, 0, 1]);
                    Vector2 a2 = new Vector2(cube_uv[face, 2, 0] - cube_uv[face, 0, 0], cube_uv[face, 2, 1] - cube_uv[face, 0, 1]);
                    float m2 = a2.Y * a1.X - a1.Y * a2.X;
                    float f2 = a2.Y / m2;
                    float l2 = -a1.Y / m2;
                    Vector3 eb = eu * f2 + ev * l2;
                    eb.Normalize();

                    for (int v = 0; v < 3; v++)
                    {
                        // The second triangle takes corners 3, 2, 1, which winds the same way as
                        // 0, 1, 2.
                        int v_idash = r == 0 ? v : 3 - v;
                        Vector3 p = cube_vertex[cube_poly[face, v_idash]];
                        vertices[vertices_ix].X = p.X;
                        vertices[vertices_ix].Y = p.Y;
                        vertices[vertices_ix].Z = p.Z;
                        vertices[vertices_ix].Tu = cube_uv[face, v_idash, 0];
                        vertices[vertices_ix].Tv = cube_uv[face, v_idash, 1];

                        vertices[vertices_ix].NX = en.X;
                        vertices[vertices_ix].NY = en.Y;
                        vertices[vertices_ix].NZ = en.Z;

                        vertices[vertices_ix].BX = eb.X;
                        vertices[vertices_ix].BY = eb.Y;
                        vertices[vertices_ix].BZ = eb.Z;

                        vertices_ix++;
                    }
                }
            }
            // The whole buffer is written from the array under one lock.
            GraphicsStream stream = vb_cube.Lock(0, vb_cube.SizeInBytes, LockFlags.None);
            stream.Write(vertices);
            vb_cube.Unlock();
            stream.Dispose();
        }

        /// <summary>
        /// Builds a unit sphere as div bands of longitude, each one triangle strip of 2·div
        /// vertices: the north pole, then a pair at columns j and j+1 for each inner ring, then the
        /// south pole. div 16 gives 32 vertices per band, 512 in all.
        /// </summary>
        private VertexBuffer CreateSphereVertexBuffer(Device device, int div)
        {

            VertexBuffer vb = new VertexBuffer(typeof(CustomVertex.PositionOnly), div * 2 * div, device, 0, CustomVertex.PositionOnly.Format, Pool.Managed);
            CustomVertex.PositionOnly[] vertices = new CustomVertex.PositionOnly[div * 2 * div];
            int vertices_ix = 0;
            for (int j = 0; j < div; j++)
            {
                for (int k = 0; k <= div; k++)
                {
                    // Ring angle from the +Y pole: k = 0 is Y = 1 and k = div is Y = −1.
                    float sin1 = (float)Math.Sin(Math.PI * k / div);
                    float cos1 = (float)Math.Cos(Math.PI * k / div);
                    if (k > 0)
                    {
                        float sin2 = (float)Math.Sin(Math.PI * 2 * j / div);
                        float cos2 = (float)Math.Cos(Math.PI * 2 * j / div);
                        // The column angle turns around Y; every point has length 1.
                        Vector3 v = new Vector3(sin1 * sin2, cos1, -sin1 * cos2);
                        vertices[vertices_ix].X = v.X;
                        vertices[vertices_ix].Y = v.Y;
                        vertices[vertices_ix].Z = v.Z;
                        vertices_ix++;
                    }
                    if (k < div)
                    {
                        float sin2 = (float)Math.Sin(Math.PI * 2 * (j + 1) / div);
                        float cos2 = (float)Math.Cos(Math.PI * 2 * (j + 1) / div);
                        Vector3 v = new Vector3(sin1 * sin2, cos1, -sin1 * cos2);
                        vertices[vertices_ix].X = v.X;
                        vertices[vertices_ix].Y = v.Y;
                        vertices[vertices_ix].Z = v.Z;
                        vertices_ix++;
                    }
                }
            }
            using (GraphicsStream stream = vb.Lock(0, vb.SizeInBytes, LockFlags.None))
            {
                stream.Write(vertices);
                vb.Unlock();
            }
            return vb;
        }

        /// <summary>
        /// Sets the three transforms, then draws one strip per band, starting at vertex 2·div·j
        /// with 2·div − 2 triangles (30 for div 16); div must match the one vb was built with.
        /// </summary>
        private void DrawSphere(Device device, Matrix mat, VertexBuffer vb, int div)
        {
            basicEffect.SetValue(hWorld, mat);
            basicEffect.SetValue(hWorldView, mat * device.Transform.View);
            basicEffect.SetValue(hWorldViewProj, mat * device.Transform.View * device.Transform.Projection);

            device.VertexDeclaration = null;
            device.VertexFormat = CustomVertex.PositionOnly.Format;

            int passes, pass;
            for (passes = basicEffect.Begin(0), pass = 0; pass < passes; pass++)
            {
                basicEffect.BeginPass(pass);
                for (int j = 0; j < div; j++)
                {
                    device.SetStreamSource(0, vb, 0);
                    device.DrawPrimitives(PrimitiveType.TriangleStrip, div * 2 * j, div * 2 - 2);
                }
                basicEffect.EndPass();
            }
            basicEffect.End();
        }
    }
}
