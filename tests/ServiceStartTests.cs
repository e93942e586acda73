using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>The service started alone on the sample project, as the host's --service option does (service J1).</summary>
	public class ServiceStartTests {

		public static List<string> Calls() {
			var calls = new List<string>();
			var page = Application.externalCallReceiver;
			Application.externalCallReceiver = (name, args) => { calls.Add(name); page(name, args); };
			return calls;
		}

		[Fact]
		public void TheSampleProjectInitializesFadesBackAndIsReadyOnce() {
			World.Fresh();
			var calls = Calls();
			var service = Host.Scenes.BuildService(Path.Combine(World.Server, "projects", "sample"));
			World.Until(() => calls.Contains("OnReady"));
			Assert.Equal(InitState.Done, service.GetInitState());
			Assert.Equal("hu", kData.language.id);
			Assert.Equal(0, k.cameraManager.cameraIndex);
			World.Frames(30);
			Assert.Single(calls.FindAll(c => c == "OnReady"));
			Assert.Contains("Minta projekt", World.Screen());
		}

		[Fact]
		public void AProjectWithoutItsDataRaisesTheLoadErrorAndNoReady() {
			World.Fresh();
			var calls = Calls();
			string empty = Path.Combine(World.Server, "projects", "missing");
			Host.Scenes.BuildService(empty);
			World.Frames(120);
			Assert.Contains("OnDataLoadError", calls);
			Assert.DoesNotContain("OnReady", calls);
		}
	}
}
