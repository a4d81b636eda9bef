using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Xunit;

namespace DRATATIA.Tests
{
	/// <summary>The ball physics, through Scene as OnResetDevice sets it up on the stand-in device.</summary>
	public class SceneTests
	{
		const float radius = 1000f;
		readonly Scene scene = new Scene();
		readonly Matrix camera = new Camera().get_matrix();
		readonly List<int> sounds = new List<int>();
		readonly Array balls;

		public SceneTests()
		{
			Device device = new Device(0, DeviceType.Hardware, new Control(), CreateFlags.SoftwareVertexProcessing, new PresentParameters());
			scene.ResetDevice(device);
			// a 2:1 desktop image gives a floor reaching 20000 in x and 10000 in z
			scene.LoadFloorImage(device, null, new Bitmap(128, 64));
			scene.PlaySound += (s, e) => sounds.Add(((Scene.SeEventArgs)e).type);
			balls = Private.Get<Array>(scene, "balls");
		}

		void Place(int ix, Vector3 position, Vector3 velocity)
		{
			object ball = balls.GetValue(ix);
			Private.Set(ball, "position", position);
			Private.Set(ball, "velocity", velocity);
		}

		Vector3 Velocity(int ix) { return Private.Get<Vector3>(balls.GetValue(ix), "velocity"); }

		[Fact]
		public void StoppedBallsAreSetRollingAndStayOnTheFloor()
		{
			Vector3[] before = new Vector3[4];
			for (int i = 0; i < 4; i++) before[i] = scene.GetBallPosition(i);

			// 20 seconds: the balls wait, are pushed, roll into edges and each other, slow down
			for (int frame = 0; frame < 1000; frame++)
			{
				scene.Update(20, camera);
				for (int i = 0; i < 4; i++)
				{
					Vector3 p = scene.GetBallPosition(i);
					Assert.Equal(radius, p.Y);
					Assert.InRange(p.X, -20000f + radius, 20000f - radius);
					Assert.InRange(p.Z, -10000f + radius, 10000f - radius);
				}
			}
			for (int i = 0; i < 4; i++)
			{
				Assert.NotEqual(before[i].X, scene.GetBallPosition(i).X);
			}
		}

		[Fact]
		public void TouchingBallsArePushedApartAndExchangeSpeed()
		{
			Place(0, new Vector3(0f, radius, 0f), new Vector3(30f, 0f, 0f));
			Place(1, new Vector3(1900f, radius, 0f), new Vector3());

			scene.Update(5, camera);

			Vector3 d = scene.GetBallPosition(1) - scene.GetBallPosition(0);
			Assert.True(d.Length() >= 2 * radius - 0.01f);
			Assert.True(Velocity(0).X < 1f);
			Assert.True(Velocity(1).X > 29f);
			Assert.Equal(new[] { 0 }, sounds);
		}

		[Fact]
		public void BallsMovingApartRaiseNoSound()
		{
			Place(0, new Vector3(0f, radius, 0f), new Vector3(-30f, 0f, 0f));
			Place(1, new Vector3(1900f, radius, 0f), new Vector3(30f, 0f, 0f));

			scene.Update(5, camera);

			Assert.Empty(sounds);
			Assert.True(Velocity(0).X < -29f);
		}

		[Fact]
		public void ABallAtTheFloorsEdgeIsTurnedBack()
		{
			Place(0, new Vector3(0f, radius, 10000f - radius - 10f), new Vector3(0f, 0f, 30f));

			scene.Update(5, camera);

			Assert.True(Velocity(0).Z < 0f);
			Assert.Equal(10000f - radius, scene.GetBallPosition(0).Z);
			Assert.Equal(new[] { 1 }, sounds);
		}
	}
}
