/*
 * Runs the sample project's scene in a fresh world and checks its scene components through what
 * the engine exposes: renderer state, material colours, the camera culling mask, animation state,
 * shared mesh colours, log output and mouse hit results. Each test starts with World.Ready or
 * World.Edit, which rebuild the world and restore the program's static fields, so no test sees
 * another's state. Commands go through Host.Program.Run, and time moves only through World.Frames
 * and World.Until, so every assertion is tied to a known number of frames after a command.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>Scene behaviours: view fading, following, footsteps, vertex colours, the timer and the text settings.</summary>
	public class SceneBehaviourTests {

		static GameObject Find(string name) { return GameObject.Find(name); }

		/// <summary>
		/// Fading to B: two frames in, the mask is still -1 (every bit set) while A's alpha is
		/// already below 1. Thirty frames later A is off, B is on in opaque red, and the mask is
		/// ~(1 &lt;&lt; 12), which clears only layer 12's bit. The door's open clip also plays
		/// forward at speed 1. Fading back to A restores -1 and reverses the clip to speed -1.
		/// </summary>
		[Fact]
		public void FadingToAViewFadesTheOthersOutSwitchesTheMaskPlaysItsAnimationAndACameraChangeReappliesTheMask() {
			World.Ready();
			var camera = k.cameraManager.GetCurrentCamera();
			Assert.Equal("Main Camera", camera.name);
			GameObject viewA = Find("viewA"), viewB = Find("viewB");
			var door = Find("Door").GetComponent<Animation>();
			Assert.Equal(-1, camera.camera.cullingMask);
			Assert.True(viewA.renderer.enabled);
			Assert.False(viewB.renderer.enabled);
			Host.Program.Run("send Views FadeView B");
			World.Frames(2);
			Assert.Equal(-1, camera.camera.cullingMask);
			Assert.True(viewA.renderer.material.color.a < 1f);
			World.Frames(30);
			Assert.Equal(~(1 << 12), camera.camera.cullingMask);
			Assert.False(viewA.renderer.enabled);
			Assert.True(viewB.renderer.enabled);
			Color red = viewB.renderer.material.color;
			Assert.True(red.r > 0.99f && red.g < 0.01f && red.a > 0.99f);
			Assert.True(door.IsPlaying("open"));
			Assert.Equal(1f, door["open"].speed);
			Host.Program.Run("send Views FadeView A");
			World.Frames(30);
			Assert.Equal(-1, camera.camera.cullingMask);
			Assert.True(viewA.renderer.enabled && viewA.renderer.material.color.a > 0.99f);
			Assert.Equal(-1f, door["open"].speed);
			Host.Program.Run("send MAIN_CAMERA Match Chem Camera");
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			// The mask is spoiled by hand so that the check after switching back to Main Camera
			// shows the camera change reapplies the current view's mask instead of keeping
			// whatever was set.
			camera.camera.cullingMask = 5;
			Host.Program.Run("send MAIN_CAMERA Match Main Camera");
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal(-1, camera.camera.cullingMask);
		}

		/// <summary>
		/// At 15 frames the door is between 6.5 and 7.5 in x. Thirty frames later it is still
		/// playing and back in that range, then it rests at x = 8. A second Play leaves it there,
		/// and only ResetAnimation moves it back to between 6 and 6.5.
		/// </summary>
		[Fact]
		public void TheDoorsQueuePlaysItsClipTwiceTheMarkerFollowsItAndOnlyAResetPlaysTheQueueAgain() {
			World.Ready();
			Transform door = Find("Door").transform, marker = Find("marker").transform;
			Host.Program.Run("send Door Play");
			World.Frames(15);
			Assert.InRange(door.position.x, 6.5f, 7.5f);
			// Exact equality means the marker keeps its 1.5 offset above the door within the same
			// frame, not a frame behind.
			Assert.Equal(door.position + new Vector3(0, 1.5f, 0), marker.position);
			World.Frames(30);
			Assert.True(door.GetComponent<Animation>().isPlaying);
			Assert.InRange(door.position.x, 6.5f, 7.5f);
			World.Frames(30);
			Assert.Equal(8f, door.position.x, 3);
			Host.Program.Run("send Door Play");
			World.Frames(5);
			Assert.Equal(8f, door.position.x, 3);
			Host.Program.Run("send Door ResetAnimation");
			World.Frames(5);
			Assert.InRange(door.position.x, 6f, 6.5f);
			Assert.Equal(door.position.x, marker.position.x, 3);
		}

		[Fact]
		public void TheModelsSharedMeshTurnsWhiteAndItsFootstepCollidersAreHiddenInPlay() {
			World.Ready();
			Assert.All(Find("model").GetComponent<MeshFilter>().sharedMesh.colors, c => Assert.Equal(Color.white, c));
			Assert.False(Find("step").renderer.enabled);
			Assert.True(Find("model").renderer.enabled);
		}

		/// <summary>
		/// In the editor the grass collider shares the very material object of the footstep zone
		/// and stays visible, unlike in play, where the step renderer is hidden.
		/// </summary>
		[Fact]
		public void FootstepCollidersTakeTheirZoneInTheEditorTheFixFlagTurnsTheVertexColoursWhiteAndTheTimerLogsItsTime() {
			World.Edit("sample");
			var log = new System.Collections.Generic.List<string>();
			// Every logged message is collected, so log.Last() reads the message written by the
			// call just before it.
			Application.RegisterLogCallback((message, stack, type) => log.Add(message));
			GameObject collider = Find("collider_grass");
			Assert.Same(Find("footsteps").GetComponent<FootstepZone>().zoneMaterial, collider.renderer.sharedMaterial);
			Assert.True(collider.renderer.enabled);
			var mesh = Find("model").GetComponent<MeshFilter>().sharedMesh;
			mesh.colors = Enumerable.Repeat(Color.red, 3).ToArray();
			Host.Program.Run("set model FixVertexColors fix true");
			// The flag reads false again right after being set, and the three red colours are
			// already white.
			Assert.False(Find("model").GetComponent<FixVertexColors>().fix);
			Assert.All(mesh.colors, c => Assert.Equal(Color.white, c));
			TimerUtil.Start("load");
			// A second Start on an id that is still running throws ArgumentException.
			Assert.Throws<ArgumentException>(() => TimerUtil.Start("load"));
			float elapsed = TimerUtil.End("load");
			Assert.InRange(elapsed, 0f, 0.5f);
			Assert.Equal("Timer: load: " + elapsed, log.Last());
			// Ending an id that was already ended returns 0 and logs a message instead of
			// throwing.
			Assert.Equal(0f, TimerUtil.End("load"));
			Assert.Equal("Nem létezik timer az adott ID-vel!", log.Last());
		}

		[Fact]
		public void ASceneLabelIsReportedAsAnOldTextFollowsTheTextsSwitchAndHoldsTheMouseAsAText3D() {
			World.Ready();
			var label = Find("label3d").GetComponent<Text3D>();
			Assert.Contains(kLogMessages.WRN_OLD_TEXTS_FOUND, kService.log.GetString(false));
			Assert.Contains(label, k.textManager.text3Ds);
			var camera = k.cameraManager.GetCurrentCamera();
			kGlobals.texts = false;
			World.Frames(2);
			Assert.False(label.visible);
			kGlobals.texts = true;
			World.Frames(1);
			Assert.True(label.visible);
			// The label's world position is turned into screen pixels, and z is dropped because
			// the mouse position is 2D.
			Vector3 p = camera.camera.WorldToScreenPoint(label.transform.position);
			Input.SetMousePosition(new Vector3(p.x, p.y, 0));
			World.Frames(1);
			// With the mouse over the label, the plain check and the Text2D check report the mouse
			// free, while the Text3D check reports it taken.
			Assert.True(k.input.IsMouseFree());
			Assert.False(k.input.IsMouseFree(FreeExclude.Text3D));
			Assert.True(k.input.IsMouseFree(FreeExclude.Text2D));
		}
	}
}
