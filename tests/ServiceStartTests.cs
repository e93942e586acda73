/*
 * Starts the service on a project folder through Host.Scenes.BuildService in a fresh world and
 * follows its start-up through the host page's calls. Those calls are recorded by name with
 * World.Calls, or with the frame they first came in by wrapping Application.externalCallReceiver.
 * The tests cover the data read at start, the order of the initialization steps against their wait
 * queues, the no-data access mode and a project folder that does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>The service started alone on the sample project, as the host's --service option does.</summary>
	public class ServiceStartTests {

		[Fact]
		public void TheSampleProjectReadsItsDataInitializesFadesBackAndIsReadyOnce() {
			World.Fresh();
			var calls = World.Calls();
			var service = Host.Scenes.BuildService(World.Sample);
			World.Until(() => calls.Contains("OnReady"));
			// Once ready, the init state is Done and the camera manager is back at index 0.
			Assert.Equal(InitState.Done, service.GetInitState());
			Assert.Equal(0, k.cameraManager.cameraIndex);
			// The project's data, read from its folder by file:// URLs.
			Assert.StartsWith("file://", k.dataSource.GetProjectRelativeFileUrl("dbinit.json"));
			Assert.Equal("sample", kJson.JsonToString(kData.dbinit["id"]));
			Assert.True(kJson.JsonContainsKey(kData.service, "settings/volume"));
			Assert.Equal("hu", kData.language.id);
			Assert.Equal("Első ablak", kData.language.dataXML.children[0].attributes["cim"]);
			var phases = k.configData.config.narrationPhaseManager.narrations[0].languages[0].phases;
			Assert.Equal(new[] { NarrationPhaseManagerPhaseType.Begin, NarrationPhaseManagerPhaseType.Stretch }, Array.ConvertAll(phases, p => p.type));
			Assert.True(phases[1].skip);
			World.Frames(30);
			// Thirty frames after ready, OnReady has still been heard only once.
			Assert.Single(calls.FindAll(c => c == "OnReady"));
			Assert.Contains("Minta projekt", World.Screen());
		}

		[Fact]
		public void EachPartStartsAfterWhatItWaitsForAndTheSetupsRunOneAFrame() {
			World.Fresh();
			var frameOf = new Dictionary<string, int>();
			var page = Application.externalCallReceiver;
			// The wrapper keeps the frame of each call's first arrival. OnUpdateDbinitData is
			// keyed by its first two arguments, so the settings volume update becomes
			// "settings/volume". Every call is passed on to the earlier receiver, so the service
			// behaves as it would without the wrapper.
			Application.externalCallReceiver = (name, args) => {
				string key = name == "OnUpdateDbinitData" ? args[0] + "/" + args[1] : name;
				if (!frameOf.ContainsKey(key)) frameOf[key] = Time.frameCount;
				page(name, args);
			};
			var service = Host.Scenes.BuildService(World.Sample);
			var started = new Dictionary<kAsset, int>();
			var done = new Dictionary<kAsset, int>();
			World.Until(() => {
				foreach (var p in service.initializationProcessData) {
					// A target that is already initialized also counts as started, so a step that
					// starts and finishes between two polls still gets a start frame.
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
			var calls = World.Calls();
			var service = Host.Scenes.BuildService(World.Sample);
			// Access mode is switched after the scene is built but before any frame runs, so the
			// first frame already sees NoData.
			service.transform.Find(kConstants.MAIN_DATA).GetComponent<kDataSource>().accessMode = DataAccessMode.NoData;
			World.Frames(1);
			// One frame is enough for exactly these three calls, in this order.
			Assert.Equal(new[] { "OnRunsWithoutExternalData", "OnReady", "OnSceneChanged" }, calls.ToArray());
			World.Frames(30);
			Assert.Equal(InitState.Start, service.GetInitState());
			Assert.False(k.control.HasExternalsBeenSet());
		}

		[Fact]
		public void AProjectWithoutItsDataRaisesTheLoadErrorAndNoReady() {
			World.Fresh();
			var calls = World.Calls();
			// The path points at a folder under the server's projects that the test never creates,
			// so the project's data cannot be read.
			string empty = Path.Combine(World.Server, "projects", "missing");
			Host.Scenes.BuildService(empty);
			World.Frames(120);
			Assert.Contains("OnDataLoadError", calls);
			Assert.DoesNotContain("OnReady", calls);
		}
	}
}
