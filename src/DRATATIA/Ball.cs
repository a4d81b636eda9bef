using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace DRATATIA
{
    public partial class Scene
    {
        private partial class Ball
        {
            public Ball(Device device, Vector3 position, float radius,
                        Color diffuse, Color specular, float specular_power,
                        float reflect, float refract, float refract_index)
            {
                this.position = position;
                this.radius = radius;
                this.diffuse = diffuse;
                this.specular = specular;
                this.specular_power = specular_power;
                this.reflect = reflect;
                this.refract = refract;
                this.refract_index = refract_index;
                // The ball's own view of its surroundings: MakeCubeMap renders each face and then
                // has the mip levels generated.
                cube = new CubeTexture(device, edge_length, 0,
                            Usage.RenderTarget | Usage.AutoGenerateMipMap,
                            Format.A8R8G8B8,
                            Pool.Default);
            }
        }
    }
}
