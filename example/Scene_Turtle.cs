// The _Turtle heal scene: the turtle lies on its feet low on the floor; its two leg handles pull it
// by a foot (a spring joint on the leg's grab point), and turned upside down it lies still to finish.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Turtle()
		{
			HealScene();

			GameObject floor = Obj("Floor", null, 0, -3.8f, 0);
			floor.Add<BoxCollider>(c => c.size = new Vector3(16, 1, 2));

			GameObject turtle = Obj("Turtle", null, 0, -2.5f, 0);
			Rigidbody body = turtle.Add<Rigidbody>(b => b.drag = 2);
			turtle.Add<BoxCollider>(c => c.size = new Vector3(3, 1.6f, 1));
			Animation anim = Anim(turtle, "ShellTurn:1", "Bounche:1");
			Sprite(turtle, "Idle0:4:8", "Idle1:6:8", "Idle2:4:8", "Happy:6:12", "PickUp:3:12", "HappyTurnAround:8:12");
			Audio(turtle);
			AudioSource other = Audio(turtle);
			turtle.Add<Heal_Turtle>(h =>
			{
				h.SpeedClips = Clips("TurtleWhoosh1", "TurtleWhoosh2");
				h.ThumpClips = Clips("TurtleThump1", "TurtleThump2");
				h.DoneClip = Clip("TurtleDone", 2);
				h.JumpClip = Clip("TurtleJump", 0.5f);
				h.FailClip = Clips("TurtleFail1", "TurtleFail2");
				h.OtherAudio = other;
				h.angSpeedThreshold = 4;
				h.linearSpeedThreshold = 4;
				h.speedTForFailSound = 9;
			});

			TurtleLeg("FrontLeg", body, 1.1f);
			TurtleLeg("BackLeg", body, -1.1f);
		}

		/// <summary>A leg of the turtle (root, end and its idle-animated rest foot) and its grab handle.</summary>
		static void TurtleLeg(string name, Rigidbody turtle, float x)
		{
			GameObject grab = Obj(name + "Grab", turtle.gameObject, x, -0.9f, 0);
			GameObject root = Obj(name + "Root", turtle.gameObject, x, -0.5f, 0.1f);
			GameObject end = Obj(name + "End", root, 0, -0.5f, 0);
			Quad(end, 0.5f, 0.5f);
			GameObject footAnim = Obj(name + "FootAnim", turtle.gameObject, x, -1, 0.1f);
			Anim(footAnim, "FootWiggle:0.5");
			footAnim.Add<TurtleFoot>();

			GameObject handle = Obj(name, null, x, -3.4f, 0);
			handle.Add<Rigidbody>(b => { b.isKinematic = true; b.useGravity = false; });
			handle.Add<SpringJoint>(j => { j.connectedAnchor = grab.transform.localPosition; j.spring = 40; j.damper = 4; });
			Audio(handle);
			handle.Add<GrabJoint>(g =>
			{
				g.grabPos = grab.transform;
				g.turtle = turtle;
				g.MyFeetObjects = new[] { new GrabJoint.Foot { EndTransform = end.transform, RootTransform = root.transform, FootAnim = footAnim.transform } };
				g.PickSounds = Clips("LegPick1", "LegPick2");
			});
		}
	}
}
