using System;
using Microsoft.DirectX;

namespace DRATATIA
{
	public partial class Camera
	{
		public float gakaku;
		public Vector3 position;
		public float distance;
		public int ry;
		public int rx;
		public float z_near;
		public float z_far;
		public Matrix world;
		public Matrix view;
		public Matrix pers;

		public float fog_xscale;
		public float fog_xpos;

		public Camera()
		{
			reset();
		}

		/// <summary>
		/// The starting view, for balls of radius 1000 on a floor reaching 10000 each way; z_far
		/// reaches past the corners of the background cube drawn 50000 units around the eye.
		/// </summary>
		public void reset()
		{
			gakaku = 45f;
			z_near = 100f;
			z_far = 100000f;
			position = new Vector3(0f, 1000f, 0f);
			distance = 5000f;
			// 0x0c00 is about 17 degrees: the camera looks down on the floor.
			rx = 0x0c00;
			ry = 0;
			world = Matrix.Identity;
			view = Matrix.Identity;
			pers = Matrix.Identity;
		}

		public Matrix get_matrix()
		{
			Matrix T1 = Matrix.Translation(position);
			// Angles are 16-bit fractions of a full turn: 0x4000 is 90 degrees, and masking with
			// 0xffff wraps any int into one turn.
			Matrix Ry = Matrix.RotationY((float)(Math.PI * 2) * (ry & 0xffff) / 65536f);
			Matrix Rx = Matrix.RotationX((float)(Math.PI * 2) * (rx & 0xffff) / 65536f);
			Matrix D = Matrix.Translation(0, 0, -distance);
			// The camera sits distance units back along its own -Z, is rotated about X then Y,
			// then moved to position, orbiting the point at position.
			return D * Rx * Ry * T1;
		}

		public Matrix get_rot_matrix()
		{
			Matrix Ry = Matrix.RotationY((float)(Math.PI * 2) * (ry & 0xffff) / 65536f);
			Matrix Rx = Matrix.RotationX((float)(Math.PI * 2) * (rx & 0xffff) / 65536f);
			return Rx * Ry;
		}

		public void SetByMatrix(Matrix m)
		{
			position.X = m.M41;
			position.Y = m.M42;
			position.Z = m.M43;

			// Inverts get_matrix's rotation from the matrix's third row; the 0x8000 term adds half
			// a turn to the yaw.
			ry = (int)(0x8000 - Math.Atan2(m.M31, m.M33) * 65536 / (System.Math.PI * 2)) & 0xffff;
			rx = (int)(0 - Math.Atan2(m.M32, Math.Sqrt(m.M31 * m.M31 + m.M33 * m.M33)) * 65536 / (System.Math.PI * 2)) & 0xffff;
			distance = 50;

			Matrix M = get_rot_matrix();

			// With distance forced to 50, position is moved forward along the view direction so
			// the camera orbits a point 50 units ahead instead of its eye point.
			Vector3 trans = new Vector3(0, 0, distance);
			trans.TransformCoordinate(M);
			position += trans;

		}
	}
}
