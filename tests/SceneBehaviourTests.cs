using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>Scene behaviours (issue 15): view fading, following, footsteps, vertex colours, the timer and the text settings.</summary>
	public class SceneBehaviourTests {

		static GameObject Item(string name) {
			var go = new GameObject(name);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
			return go;
		}

		[Fact]
		public void FadingToAViewFadesTheOthersOutSwitchesTheMaskPlaysItsAnimationAndACameraChangeReappliesTheMask() {
			World.Ready(root => World.AddCamera<kCameraFixed>(root, "Other", new Vector3(6, 2, -10)));
			var camera = k.cameraManager.GetCurrentCamera();
			Assert.Equal("Main Camera", camera.name);
			GameObject a = Item("a"), b = Item("b");
			var door = new GameObject("door").AddComponent<Animation>();
			var open = new AnimationClip { name = "open", length = 1f };
			door.AddClip(open, "open");
			var go = new GameObject("Views");
			go.SetActive(false);
			var fader = go.AddComponent<FadeObjects>();
			fader.sceneCamera = camera.camera;
			fader.views = new[] {
				new FadeViewData { name = "A", cameraLayerMask = 1, objects = new[] {
					new FadeViewObjectData { items = new[] { a }, color = new Color(1, 1, 1, 1) },
					new FadeViewObjectData { items = new[] { b }, color = new Color(1, 1, 1, 0) } } },
				new FadeViewData { name = "B", cameraLayerMask = 2, objects = new[] {
					new FadeViewObjectData { items = new[] { b }, color = new Color(1, 0, 0, 1), setRGB = true },
					new FadeViewObjectData { items = new[] { a }, color = new Color(1, 1, 1, 0) } } } };
			fader.views[1].changeAnim = new FadeViewChangeAnimData { animation = door, clip = open, speed = 1f };
			go.SetActive(true);
			k.events.AddToReceivers(go, MessageSendingMethod.Send, false);
			World.Frames(30);
			Assert.Equal(1, camera.camera.cullingMask);
			Assert.True(a.renderer.enabled);
			Assert.False(b.renderer.enabled);
			fader.FadeView("B");
			World.Frames(3);
			Assert.Equal(1, camera.camera.cullingMask);
			Assert.True(a.renderer.material.color.a < 1f);
			World.Frames(30);
			Assert.Equal(2, camera.camera.cullingMask);
			Assert.False(a.renderer.enabled);
			Assert.True(b.renderer.enabled);
			Color red = b.renderer.material.color;
			Assert.True(red.r > 0.99f && red.g < 0.01f && red.a > 0.99f);
			Assert.True(door.IsPlaying("open"));
			Assert.Equal(1f, door["open"].speed);
			fader.FadeView(new object[] { "A" });
			World.Frames(30);
			Assert.Equal(1, camera.camera.cullingMask);
			Assert.True(a.renderer.enabled && a.renderer.material.color.a > 0.99f);
			Assert.Equal(-1f, door["open"].speed);
			k.cameraManager.Match("Other");
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			camera.camera.cullingMask = -1;
			k.cameraManager.Match("Main Camera");
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal(1, camera.camera.cullingMask);
		}

		[Fact]
		public void AFollowerCopiesPositionRotationScaleRendererAndAnimationTimeWithItsOffsetsAndReparentsOnceAsAChild() {
			World.Fresh();
			var source = Item("source");
			source.transform.position = new Vector3(1, 2, 3);
			source.transform.rotation = Quaternion.Euler(0, 90, 0);
			source.transform.localScale = new Vector3(2, 2, 2);
			var sourceAnimation = source.AddComponent<Animation>();
			var walk = new AnimationClip { name = "walk", length = 2f };
			sourceAnimation.AddClip(walk, "walk");
			sourceAnimation.clip = walk;
			var follower = Item("follower");
			var ownAnimation = follower.AddComponent<Animation>();
			ownAnimation.AddClip(walk, "walk");
			ownAnimation.clip = walk;
			var follow = follower.AddComponent<FollowObject>();
			follow.setPosition = new FollowObjectPositionClass { @object = source, offset = new Vector3(0, 1, 0), moveZ = false };
			follow.setRotation = new FollowObjectRotationClass { @object = source, offset = new Vector3(0, 10, 0), rotateX = false };
			follow.setScale = new FollowObjectScaleClass { @object = source, multiplierX = 1.5f, offset = new Vector3(0.1f, 0, 0) };
			follow.setRenderer = new FollowObjectRendererClass { @object = (MeshRenderer)source.renderer, followEnabled = true, followMaterialColorAlpha = true };
			follow.setAnimation = new FollowObjectAnimation { @object = sourceAnimation, offset = 0.5f };
			sourceAnimation.Play();
			source.renderer.enabled = false;
			Color half = source.renderer.material.color;
			half.a = 0.5f;
			source.renderer.material.color = half;
			World.Frames(2);
			Assert.Equal(new Vector3(1, 3, 0), follower.transform.position);
			Assert.Equal(100f, follower.transform.eulerAngles.y, 3);
			Assert.Equal(new Vector3(3.1f, 2, 2), follower.transform.localScale);
			Assert.False(follower.renderer.enabled);
			Assert.Equal(0.5f, follower.renderer.material.color.a);
			Assert.True(ownAnimation.isPlaying);
			Assert.Equal(sourceAnimation["walk"].time + 0.5f, ownAnimation["walk"].time, 3);
			follow.setPosition.dampening = 3f;
			source.transform.position = new Vector3(11, 2, 3);
			World.Frames(1);
			Assert.InRange(follower.transform.position.x, 1.5f, 2.5f);
			var parent = new GameObject("carrier");
			follow.setPosition = new FollowObjectPositionClass { @object = parent, offset = new Vector3(0, 0.5f, 0), followAsChild = true };
			World.Frames(1);
			Assert.Same(parent.transform, follower.transform.parent);
			Assert.Equal(new Vector3(0, 0.5f, 0), follower.transform.localPosition);
			Assert.False(follow.setPosition.followAsChild);
		}

		[Fact]
		public void FootstepCollidersTakeTheirZoneInTheEditorAndHideInPlayVertexColoursTurnWhiteAndTheTimerLogsItsTime() {
			World.Fresh();
			var log = new System.Collections.Generic.List<string>();
			Application.RegisterLogCallback((message, stack, type) => log.Add(message));
			Application.isPlaying = false;
			var zone = new GameObject("zone").AddComponent<FootstepZone>();
			zone.zoneName = "grass";
			zone.zoneMaterial = new Material(Shader.Find("Diffuse"));
			var collider = Item("box");
			collider.transform.parent = zone.transform;
			collider.AddComponent<FootstepCollider>();
			World.Frames(1);
			Assert.Equal("collider_grass", collider.name);
			Assert.Same(zone.zoneMaterial, collider.renderer.sharedMaterial);
			Assert.True(collider.renderer.enabled);
			Application.isPlaying = true;
			var played = Item("played");
			played.transform.parent = zone.transform;
			played.AddComponent<FootstepCollider>();
			var mesh = new Mesh { vertices = new Vector3[3], colors = Enumerable.Repeat(Color.red, 3).ToArray() };
			GameObject model = Item("model"), copy = Item("copy");
			model.GetComponent<MeshFilter>().sharedMesh = copy.GetComponent<MeshFilter>().sharedMesh = mesh;
			var fixer = model.AddComponent<FixVertexColors>();
			World.Frames(1);
			Assert.False(played.renderer.enabled);
			Assert.Equal("played", played.name);
			Assert.All(copy.GetComponent<MeshFilter>().sharedMesh.colors, c => Assert.Equal(Color.white, c));
			mesh.colors = Enumerable.Repeat(Color.red, 3).ToArray();
			fixer.fix = true;
			World.Frames(1);
			Assert.False(fixer.fix);
			Assert.All(mesh.colors, c => Assert.Equal(Color.white, c));
			TimerUtil.Start("load");
			Assert.Throws<ArgumentException>(() => TimerUtil.Start("load"));
			float elapsed = TimerUtil.End("load");
			Assert.InRange(elapsed, 0f, 0.5f);
			Assert.Equal("Timer: load: " + elapsed, log.Last());
			Assert.Equal(0f, TimerUtil.End("load"));
			Assert.Equal("Nem létezik timer az adott ID-vel!", log.Last());
		}

		[Fact]
		public void ASceneLabelIsReportedAsAnOldTextFollowsTheTextsSwitchAndHoldsTheMouseAsAText3D() {
			Text3D label = null;
			World.Ready(root => {
				label = new GameObject("label").AddComponent<Text3D>();
				label.transform.position = new Vector3(0, 2, 0);
				label.gameObject.AddComponent<BoxCollider>();
			});
			Assert.Contains(kLogMessages.WRN_OLD_TEXTS_FOUND, kService.log.GetString(false));
			Assert.Contains(label, k.textManager.text3Ds);
			var camera = k.cameraManager.GetCurrentCamera();
			var go = new GameObject("Views");
			go.SetActive(false);
			var fader = go.AddComponent<FadeObjects>();
			fader.sceneCamera = camera.camera;
			fader.views = new[] { new FadeViewData { name = "A" } };
			go.SetActive(true);
			kGlobals.texts = false;
			World.Frames(2);
			Assert.False(label.visible);
			kGlobals.texts = true;
			World.Frames(1);
			Assert.True(label.visible);
			Vector3 p = camera.camera.WorldToScreenPoint(label.transform.position);
			Input.SetMousePosition(new Vector3(p.x, p.y, 0));
			World.Frames(1);
			Assert.True(k.input.IsMouseFree());
			Assert.False(k.input.IsMouseFree(FreeExclude.Text3D));
			Assert.True(k.input.IsMouseFree(FreeExclude.Text2D));
		}
	}
}
