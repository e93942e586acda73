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
		public void EachPartStartsAfterWhatItWaitsForAndTheSetupsRunOneAFrame() {
			World.Fresh();
			var frameOf = new Dictionary<string, int>();
			var page = Application.externalCallReceiver;
			Application.externalCallReceiver = (name, args) => {
				string key = name == "OnUpdateDbinitData" ? args[0] + "/" + args[1] : name;
				if (!frameOf.ContainsKey(key)) frameOf[key] = Time.frameCount;
				page(name, args);
			};
			var service = Host.Scenes.BuildService(Path.Combine(World.Server, "projects", "sample"));
			var started = new Dictionary<kAsset, int>();
			var done = new Dictionary<kAsset, int>();
			World.Until(() => {
				foreach (var p in service.initializationProcessData) {
					if ((p.target.initializationStarted || p.target.IsInitialized()) && !started.ContainsKey(p.target)) started[p.target] = Time.frameCount;
					if (p.target.IsInitialized() && !done.ContainsKey(p.target)) done[p.target] = Time.frameCount;
				}
				return frameOf.ContainsKey("OnReady");
			});
			Assert.Equal(21, service.initializationProcessData.Length);
			foreach (var p in service.initializationProcessData)
				foreach (var before in p.waitQueue) Assert.True(started[p.target] >= done[before], p.target.GetType().Name + " started before " + before.GetType().Name);
			// SetupStartButton runs with the end of the init list, then SetupFromService (the service's
			// fontSize), SetupFromDbinit (the project's volume) and SetupMisc (the language), a frame each.
			int end = frameOf["OnOpen3DMessage"];
			Assert.Equal(end + 1, frameOf["settings/fontSize"]);
			Assert.Equal(end + 2, frameOf["settings/volume"]);
			Assert.Equal(end + 3, frameOf["settings/language"]);
		}

		[Fact]
		public void AServiceWithoutExternalDataIsReadyAtOnceWithoutLoading() {
			World.Fresh();
			var calls = Calls();
			var service = Host.Scenes.BuildService(Path.Combine(World.Server, "projects", "sample"));
			service.transform.Find(kConstants.MAIN_DATA).GetComponent<kDataSource>().accessMode = DataAccessMode.NoData;
			World.Frames(1);
			Assert.Equal(new[] { "OnRunsWithoutExternalData", "OnReady", "OnSceneChanged" }, calls.ToArray());
			World.Frames(30);
			Assert.Equal(InitState.Start, service.GetInitState());
			Assert.False(k.control.HasExternalsBeenSet());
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
