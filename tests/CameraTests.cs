/*
 * Exercises the cameras of a running service through the shared k objects: each test starts from
 * World.Ready, sometimes through the Walker helper. It feeds input through the Input setters,
 * Host.Program.Run commands ("drag x1 y1 x2 y2", "clickat x y", "send Object Message arg"), direct
 * control calls and camera-manager switches. It then advances World.Frames or waits with
 * World.Until before asserting poses, angles and flags. CameraEvents records the broadcast camera
 * events as strings, so cut, fade and flight sequences can be compared as exact ordered lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>The scene's cameras in the running service.</summary>
	public class CameraTests {

		/// <summary>
		/// The cast throws if "Main Camera" is not a kCameraOrbit, which fails the test rather than
		/// returning null; the tests rely on this camera being the current one after World.Ready.
		/// </summary>
		static kCameraOrbit Orbit() { return (kCameraOrbit)k.cameraManager.GetCamera("Main Camera"); }

		/// <summary>The sample project switched to its first-person camera (on a character controller over the floor,
		/// looking down 30°).</summary>
		static kCameraFirstPerson Walker() {
			World.Ready();
			k.cameraManager.Switch("First Person Camera", FadingMethod.None);
			// The five frames after the cut let the switched-to camera run before its controller
			// pose is read.
			World.Frames(5);
			return (kCameraFirstPerson)k.cameraManager.GetCurrentCamera();
		}

		/// <summary>
		/// The same hard cast as Orbit, so asking for a name with the wrong T throws
		/// InvalidCastException.
		/// </summary>
		static T SceneCamera<T>(string name) where T : kCameraControl { return (T)k.cameraManager.GetCamera(name); }

		/// <summary>
		/// Puts the mouse over the view at (500, 400) and holds the scroll axis for exactly one
		/// frame. It then zeroes the axis so later frames read no further wheel movement.
		/// </summary>
		private static void Wheel(float amount) {
			Input.SetMousePosition(new Vector3(500, 400, 0));
			Input.SetAxis("Mouse ScrollWheel", amount);
			World.Frames(1);
			Input.SetAxis("Mouse ScrollWheel", 0);
		}

		[Fact]
		public void TheOrbitCameraOrbitsAroundItsTargetByALeftDrag() {
			World.Ready();
			var orbit = Orbit();
			Assert.Same(orbit, k.cameraManager.GetCurrentCamera());
			Vector3 start = orbit.transform.position;
			float distance = Vector3.Distance(start, orbit.target.position);
			Host.Program.Run("drag 400 400 600 400");
			World.Frames(60);
			Vector3 turned = orbit.transform.position;
			Assert.True(Vector3.Distance(turned, start) > 1, "orbit moved: " + turned);
			// Precision 1 compares both distances rounded to one decimal, so the drag must turn
			// the camera around the target while keeping its radius.
			Assert.Equal(distance, Vector3.Distance(turned, orbit.target.position), 1);
		}

		[Fact]
		public void TheWheelZoomsTheOrbitCameraWithinItsLimitsAndTheZoomBarFollows() {
			World.Ready();
			var orbit = Orbit();
			orbit.zoomPositionMinimum = 4;
			orbit.zoomPositionMaximum = 20;
			// A high damping lets the zoom settle within the two frames after each wheel step, so
			// the distance can be read straight away.
			orbit.zoomDamping = 30;
			k.control.SetZoomVisible(true);
			// A wheel step of 5 is enough to push past the maximum, so the distance clamps to 20
			// and the zoom bar reads 1. The step of -5 below clamps to 4, where the bar reads 0.
			Wheel(5);
			World.Frames(2);
			Assert.Equal(20, Vector3.Distance(orbit.transform.position, orbit.target.position), 1);
			Assert.True(k.zoomBar.enabled, "zoom bar shown");
			Assert.Equal(1, k.zoomBar.GetValue(), 1);
			Wheel(-5);
			World.Frames(2);
			Assert.Equal(4, Vector3.Distance(orbit.transform.position, orbit.target.position), 1);
			Assert.Equal(0, k.zoomBar.GetValue(), 1);
		}

		[Fact]
		public void WithPanningOnALeftDragMovesTheTargetWithinThePanRadius() {
			World.Ready();
			var orbit = Orbit();
			k.control.SetPanningVisible(true);
			k.control.SetPanning(true);
			orbit.panRadius = 3;
			Vector3 target = orbit.target.position;
			Quaternion rotation = orbit.transform.rotation;
			// This 600-pixel drag would go far beyond panRadius 3 if unclamped, yet the target may
			// move only up to 3 (3.01 allows float error). The rotation must stay within 1°, so
			// with panning on a left drag pans instead of orbiting.
			Host.Program.Run("drag 300 400 900 400");
			World.Frames(60);
			float moved = Vector3.Distance(orbit.target.position, target);
			Assert.True(moved > 0.5f && moved <= 3.01f, "target moved " + moved);
			Assert.Equal(0, Quaternion.Angle(rotation, orbit.transform.rotation), 1);
		}

		[Fact]
		public void AutoRotationTurnsBackAtTheOrbitLimits() {
			World.Ready();
			var orbit = Orbit();
			orbit.orbitMinimumX = -10;
			orbit.orbitMaximumX = 10;
			orbit.rotationSpeed = 60;
			k.control.SetRotatingVisible(true);
			k.control.SetRotating(true);
			var first = orbit.rotationDirection;
			// Waiting for the direction to flip away and then back means the camera has bounced
			// off both limits, each within 300 frames.
			World.Until(() => orbit.rotationDirection != first, 300);
			World.Until(() => orbit.rotationDirection == first, 300);
			// DeltaAngle maps an Euler yaw of 350 to -10, so the ±10.5 range allows half a degree
			// past either limit on both sides of zero.
			float yaw = Mathf.DeltaAngle(0, orbit.transform.eulerAngles.y);
			Assert.InRange(yaw, -10.5f, 10.5f);
		}

		[Fact]
		public void TheFirstPersonCameraWalksAndTurnsByTheMoveAndTurnAxes() {
			var walker = Walker();
			Assert.Same(walker, k.cameraManager.GetCurrentCamera());
			Transform body = walker.controller.transform;
			Vector3 start = body.position;
			Input.SetKey(KeyCode.UpArrow, true);
			World.Frames(30);
			Input.SetKey(KeyCode.UpArrow, false);
			// It walks along its view, which looks down 30°.
			Assert.Equal(start.z + 5 * (float)Math.Cos(Math.PI / 6), body.position.z, 1);
			// An unchanged x to two decimals means the walk goes straight along +z, with no
			// sideways drift from the 30° pitch.
			Assert.Equal(start.x, body.position.x, 2);
			float yaw = walker.transform.eulerAngles.y;
			Input.SetAxis("Turn", 1);
			World.Frames(30);
			Input.SetAxis("Turn", 0);
			// DeltaAngle handles wrap-around, so a turn from 355 to 10 counts as +15.
			Assert.True(Mathf.DeltaAngle(yaw, walker.transform.eulerAngles.y) > 10, "turned to " + walker.transform.eulerAngles.y);
		}

		[Fact]
		public void AClickOnTheFloorWalksThereAndStopsOnArrivalOrOnInput() {
			// The camera looks down, so the centre of the screen shows the floor ahead.
			var walker = Walker();
			Host.Program.Run("clickat 512 384");
			World.Frames(10);
			// Ten frames after the click the walk has started, and the click arrow marks the
			// chosen floor point.
			Assert.True(walker.IsWalking(), "walking after the click");
			Assert.True(k.fpsClickArrow.IsAttached());
			World.Until(() => !walker.IsWalking(), 300);
			Vector3 p = walker.controller.transform.position;
			// The z bound only checks that the walker has moved forward toward the clicked floor
			// point.
			Assert.True(p.z > -44, "walked forward to " + p);

			Host.Program.Run("clickat 512 384");
			World.Frames(12);
			Assert.True(walker.IsWalking());
			// A single frame of LeftArrow is enough to cancel a click walk that is still in
			// progress.
			Input.SetKey(KeyCode.LeftArrow, true);
			World.Frames(1);
			Input.SetKey(KeyCode.LeftArrow, false);
			Assert.False(walker.IsWalking());
		}

		[Fact]
		public void TheJoystickEventMovesAndTurnsTheFirstPersonCamera() {
			var walker = Walker();
			Vector3 start = walker.controller.transform.position;
			float yaw = walker.transform.eulerAngles.y;
			// The joystick values stay in effect for the next 30 frames until they are reset to
			// zero; both a move and a turn must come out of that one call.
			k.events.DoJoystickMoveTurn(1f, 1f);
			World.Frames(30);
			k.events.DoJoystickMoveTurn(0f, 0f);
			Assert.True(Vector3.Distance(start, walker.controller.transform.position) > 2);
			Assert.True(Mathf.DeltaAngle(yaw, walker.transform.eulerAngles.y) > 10);
		}

		[Fact]
		public void TheFreeViewCameraLooksByADragWithinItsLimits() {
			World.Ready();
			var free = SceneCamera<kCameraFreeview>("Free View Camera");
			k.cameraManager.Switch(free.name, FadingMethod.None);
			World.Frames(5);
			float yaw = free.transform.eulerAngles.y;
			// A 900-pixel drag is enough to reach the look limit, so the absolute yaw change must
			// equal lookMaximumX. Abs leaves the sign of the drag-to-yaw mapping out of the test.
			Host.Program.Run("drag 100 400 1000 400");
			World.Frames(60);
			float turned = Mathf.DeltaAngle(yaw, free.transform.eulerAngles.y);
			Assert.Equal(free.lookMaximumX, Mathf.Abs(turned), 1);
		}

		[Fact]
		public void FixedAnimatedAndPrototypeCamerasKeepLookingAtTheTarget() {
			World.Ready();
			var fix = SceneCamera<kCameraFixed>(kConstants.LOADER_CAMERA_OBJECT);
			var anim = SceneCamera<kCameraAnimated>("Animated Camera");
			var proto = SceneCamera<kCameraPrototype>("Prototype Camera");
			Assert.True(anim.HasFlag(CameraFlag.Animated) && anim.HasFlag(CameraFlag.SwitchOnly));
			Transform target = fix.target;
			// Both cameras are checked against the fixed camera's target. Each is nudged by (1, 2,
			// 0) after switching, and two frames later its forward must point within 1° of that
			// target.
			foreach (kCameraControl c in new kCameraControl[] { fix, anim }) {
				k.cameraManager.Switch(c.name, FadingMethod.None);
				World.Frames(3);
				c.transform.position += new Vector3(1, 2, 0);
				World.Frames(2);
				Vector3 look = (target.position - c.transform.position).normalized;
				Assert.True(Vector3.Angle(c.transform.forward, look) < 1, c.name + " looks at the target");
			}
			k.cameraManager.Switch(proto.name, FadingMethod.None);
			World.Frames(3);
			Assert.Same(proto, k.cameraManager.GetCurrentCamera());
			// After the cut only the prototype camera is enabled; the two cameras used before it
			// are disabled.
			Assert.True(proto.IsEnabled() && !fix.IsEnabled() && !anim.IsEnabled());
		}

		[Fact]
		public void TheFreeViewCameraKeepsItsLocalViewUnderATurnedParent() {
			World.Ready();
			var free = SceneCamera<kCameraFreeview>("Free View Camera");
			Quaternion local = free.transform.localRotation;
			// The parent gets a 90° yaw before the switch, and the free view must keep its local
			// rotation within 1° rather than reset its world rotation.
			free.transform.parent.rotation = Quaternion.Euler(0, 90, 0);
			k.cameraManager.Switch(free.name, FadingMethod.None);
			World.Frames(5);
			Assert.True(Quaternion.Angle(local, free.transform.localRotation) < 1, "local " + free.transform.localEulerAngles);
		}

		[Fact]
		public void AViewChangeWithoutFadeTimeAppliesItsMaskAndAnimationAndAViewWithoutOneReversesThePreviousViews() {
			World.Ready();
			var fader = GameObject.Find("Views").GetComponent<FadeObjects>();
			var door = GameObject.Find("Door").GetComponent<Animation>();
			var lift = GameObject.Find("viewA").AddComponent<Animation>();
			var clip = new AnimationClip { name = "lift", length = 1f };
			lift.AddClip(clip, "lift");
			fader.views = new[] { fader.views[0], fader.views[1], new FadeViewData { name = "C", changeAnim = new FadeViewChangeAnimData { animation = lift, clip = clip } } };
			// With fadeTime 0 a view change takes effect within the two frames waited after each
			// send.
			fader.fadeTime = 0;
			Host.Program.Run("send Views FadeView B");
			World.Frames(2);
			// ~(1 << 12) is a mask with every layer bit set except layer 12, which view B hides.
			Assert.Equal(~(1 << 12), k.cameraManager.GetCurrentCamera().camera.cullingMask);
			Assert.True(door.IsPlaying("open"));
			// View C plays its lift clip forward. Going back to A, which has no change animation,
			// plays the earlier views' animations in reverse, so the lift ends with speed -1.
			foreach (string view in new[] { "A", "C", "A" }) {
				Host.Program.Run("send Views FadeView " + view);
				World.Frames(2);
			}
			Assert.Equal(-1f, lift["lift"].speed);
		}

		/// <summary>Records the camera events the service broadcasts, as "Name from>to" (with the fade method if any).</summary>
		public class CameraEvents : MonoBehaviour {
			public List<string> log = new List<string>();
			private void Add(string name, object[] p) {
				// The last parameter gives the fade method only when it is a FadingStruct;
				// otherwise `as` yields null and nothing is appended.
				FadingStruct fade = p[p.Length - 1] as FadingStruct;
				// Traced: for a switch with a fade, p[0] and p[1] are the cameras, p[2] the kind
				// and p[3] null, giving "Before Prototype Camera>Main Camera Switch SolidColor".
				// FadedOut and FadingIn carry at most three parameters, so they give "FadedOut
				// Prototype Camera>Main Camera SolidColor". A flight has a non-null p[3], which
				// adds " flying".
				log.Add(name + " " + ((kCameraControl)p[0]).name + ">" + ((kCameraControl)p[1]).name + (p.Length > 3 ? " " + p[2] + (p[3] != null ? " flying" : "") : "") + (fade != null ? " " + fade.method : ""));
			}
			public void OnBeforeCameraChange(object[] p) { Add("Before", p); }
			public void OnCameraFadedOut(object[] p) { Add("FadedOut", p); }
			public void OnCameraFadingIn(object[] p) { Add("FadingIn", p); }
			public void OnCameraChanged(object[] p) { Add("Changed", p); }
		}

		[Fact]
		public void SwitchingByIndexOrNameCutsFadesOrFlies() {
			CameraEvents events = null;
			World.Ready(root => events = root.AddComponent<CameraEvents>());
			var other = SceneCamera<kCameraPrototype>("Prototype Camera");
			events.log.Clear();
			int index = k.cameraManager.GetCameraIndex(other);

			k.cameraManager.Switch(index, FadingMethod.None);
			// A cut by index changes the current camera within the call, but its two events appear
			// only after the following frame.
			Assert.Same(other, k.cameraManager.GetCurrentCamera());
			World.Frames(1);
			Assert.Equal(new[] { "Before Main Camera>Prototype Camera Switch", "Changed Main Camera>Prototype Camera Switch" }, events.log);

			events.log.Clear();
			k.cameraManager.Switch("Main Camera", FadingMethod.SolidColor);
			World.Frames(1);
			// One frame into a solid-colour fade the old camera is still current; the logged
			// events show the change-over happening between FadedOut and FadingIn.
			Assert.True(k.cameraManager.IsFading());
			Assert.Same(other, k.cameraManager.GetCurrentCamera());
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal(new[] { "Before Prototype Camera>Main Camera Switch SolidColor", "FadedOut Prototype Camera>Main Camera SolidColor",
				"FadingIn Prototype Camera>Main Camera SolidColor", "Changed Prototype Camera>Main Camera Switch SolidColor" }, events.log);

			events.log.Clear();
			Vector3 from = Orbit().transform.position;
			k.cameraManager.Match(index);
			World.Frames(3);
			Assert.True(k.cameraManager.IsFlying());
			Vector3 midway = Orbit().transform.position;
			// Three frames into the match flight, the main camera must be away from both its start
			// and the target pose.
			Assert.True(Vector3.Distance(midway, from) > 0.1f && Vector3.Distance(midway, other.transform.position) > 0.1f, "on the way: " + midway);
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Same(other, k.cameraManager.GetCurrentCamera());
			Assert.Equal(new[] { "Before Main Camera>Prototype Camera Match flying", "Changed Main Camera>Prototype Camera Match flying" }, events.log);
			// After the flight the main camera is back at its starting position, so flying does
			// not leave it at the other camera's pose.
			Assert.Equal(from, Orbit().transform.position);
		}

		[Fact]
		public void AnaglyphAndSplitExcludeEachOtherAndTheEyesFollowTheCurrentCamera() {
			World.Ready();
			var other = SceneCamera<kCameraPrototype>("Prototype Camera");
			k.control.SetAnaglyph(true);
			World.Frames(1);
			// With anaglyph on, the eye cameras hang under the current camera and render into
			// textures.
			Assert.Same(Orbit(), k.anaglyph.GetReferenceCamera());
			Assert.Same(Orbit().transform, k.anaglyph.GetLeftCamera().transform.parent);
			Assert.NotNull(k.anaglyph.GetLeftCamera().targetTexture);
			var calls = World.Record();
			k.control.SetSplit(true);
			World.Frames(1);
			// Turning split on switches anaglyph off, and both settings are written back to the
			// dbinit. The right eye then draws straight to the screen with a viewport that starts
			// at x = 0.5.
			Assert.True(kGlobals.split);
			Assert.Contains("OnUpdateDbinitData(settings, split, True)", calls);
			Assert.Contains("OnUpdateDbinitData(settings, anaglyph, False)", calls);
			Assert.Null(k.anaglyph.GetRightCamera().targetTexture);
			Assert.Equal(0.5f, k.anaglyph.GetRightCamera().rect.x);
			k.cameraManager.Switch(other.name, FadingMethod.None);
			World.Frames(1);
			Assert.Same(other, k.anaglyph.GetReferenceCamera());
			// The eyes moved to the new current camera, so the main camera has only its own Camera
			// left. After SetNoStereoscopy the other camera has only its own too.
			Assert.Single(Orbit().GetComponentsInChildren<Camera>());
			k.control.SetNoStereoscopy();
			World.Frames(1);
			Assert.Null(k.anaglyph.GetReferenceCamera());
			Assert.Single(other.GetComponentsInChildren<Camera>());
		}

		[Fact]
		public void FollowControllableCameraKeepsItsDistanceWhileTheFollowedCameraIsOn() {
			World.Ready();
			var orbit = Orbit();
			GameObject follower = GameObject.Find("Follower");
			Assert.Same(orbit, follower.GetComponent<FollowControllableCamera>().followedCamera);
			Host.Program.Run("drag 400 400 700 300");
			World.Frames(30);
			// The follower keeps 4 units from the orbit target and the orbit's view direction
			// within 1° while the orbit camera is current.
			Assert.Equal(4, Vector3.Distance(follower.transform.position, orbit.target.position), 2);
			Assert.True(Vector3.Angle(follower.transform.forward, orbit.transform.forward) < 1);
			k.cameraManager.Switch(1, FadingMethod.None);
			World.Frames(2);
			// Once another camera is switched in, the follower sits at exactly (0, 0, -4) instead
			// of following the orbit.
			Assert.Equal(new Vector3(0, 0, -4), follower.transform.position);
		}

		[Fact]
		public void ADragThatStartsOverTheToolBarDoesNotOrbitEvenWhenItLeavesTheBar() {
			World.Ready();
			var orbit = Orbit();
			Vector3 start = orbit.transform.position;
			Vector2 bar = Host.Program.FindControl("Tool Button help");
			// InvariantCulture writes the button's float coordinates with a dot decimal, which
			// keeps the drag command the same on comma-decimal locales.
			Host.Program.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} 900 500", bar.x, bar.y));
			World.Frames(30);
			Assert.Equal(start, orbit.transform.position);
		}

		[Fact]
		public void MatchToASwitchOnlyCameraSwitchesAndAChangeDuringAnotherIsIgnored() {
			CameraEvents events = null;
			World.Ready(root => events = root.AddComponent<CameraEvents>());
			var anim = SceneCamera<kCameraAnimated>("Animated Camera");
			events.log.Clear();
			k.cameraManager.Match(anim.name);
			// A switch-only camera cannot be flown to, so Match cuts at once and logs the Switch
			// kind.
			Assert.False(k.cameraManager.IsFlying());
			Assert.Same(anim, k.cameraManager.GetCurrentCamera());
			World.Frames(1);
			Assert.Equal(new[] { "Before Main Camera>Animated Camera Switch", "Changed Main Camera>Animated Camera Switch" }, events.log);

			k.cameraManager.Switch("Main Camera", FadingMethod.SolidColor);
			World.Frames(2);
			// Both requests come while the fade to the main camera is running and are ignored. The
			// main camera stays current, and the log holds 6 entries: the 2 from the match plus
			// the fade's 4.
			k.cameraManager.Switch(1, FadingMethod.None);
			k.cameraManager.Match(1);
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Same(Orbit(), k.cameraManager.GetCurrentCamera());
			Assert.Equal(6, events.log.Count);
		}

		[Fact]
		public void AReversedFlightFliesTheNewCameraFromTheOldPoseAndAViewFadeSwapsAtOnce() {
			CameraEvents events = null;
			World.Ready(root => events = root.AddComponent<CameraEvents>());
			var other = SceneCamera<kCameraPrototype>("Prototype Camera");
			Vector3 otherPose = other.transform.position;
			Orbit().flyingReversed = true;
			k.cameraManager.Match(other.name);
			Assert.Same(other, k.cameraManager.GetCurrentCamera());
			// With flyingReversed the new camera becomes current at once, starts from the old
			// camera's pose and flies to its own.
			Assert.Equal(Orbit().transform.position, other.transform.position);
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal(otherPose, other.transform.position);

			events.log.Clear();
			k.cameraManager.Switch("Main Camera", FadingMethod.CameraView);
			Assert.Same(Orbit(), k.cameraManager.GetCurrentCamera());
			Assert.True(k.cameraManager.IsFading());
			// A camera-view fade makes the target current within the call and logs three events at
			// once; Changed comes only when the transition ends.
			Assert.Equal(new[] { "Before Prototype Camera>Main Camera Switch CameraView", "FadedOut Prototype Camera>Main Camera CameraView", "FadingIn Prototype Camera>Main Camera CameraView" }, events.log);
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal("Changed Prototype Camera>Main Camera Switch CameraView", events.log[3]);
		}

		[Fact]
		public void ThePerformanceLevelScalesTheCurrentCamerasShadowDistance() {
			World.Ready();
			Orbit().shadowDistance = 300;
			World.Frames(1);
			Assert.Equal(300, QualitySettings.shadowDistance);
			k.performance.level = PerformanceLevel.Medium;
			World.Frames(1);
			// The current camera's shadowDistance of 300 is applied as is at the level set by
			// World.Ready, becomes 100 at Medium and 30 at Low.
			Assert.Equal(100, QualitySettings.shadowDistance);
			k.performance.level = PerformanceLevel.Low;
			World.Frames(1);
			Assert.Equal(30, QualitySettings.shadowDistance);
		}
	}
}
