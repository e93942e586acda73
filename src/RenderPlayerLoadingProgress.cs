/*
 * Drives a loader screen's progress bar through two loading phases. StartBundleLoadingPhase
 * follows a WWW download within the first progressPortionRenderPlayer of the bar.
 * Start3DInitialisingPhase then follows an AssetBundleRequest over the rest. Update turns the
 * tracked operation's progress into currentGoalState, which the shown value currentState chases at
 * a capped speed. CreateLoader supplies the loader data whose image Update fills.
 * FinishServiceDelayedCurrentProgress waits for the bar to fill, the phase to end or a timeout,
 * and then calls back RenderPlayer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[Serializable()]
public class RenderPlayerLoadingProgress : MonoBehaviour
{
	public GameObject[] loaderPrefabs = new GameObject[0];
	private GameObject loaderObject;
	private kCameraControl loaderCamera;
	private RenderPlayerLoadingProgressData loadingProgressData;
		
	public bool showProgress = false;

	[Space(10)]
	[Range (0f,1f)]
	[Tooltip( "Grafikai bundle load és abból a resource load idejének megoszlása.")]
	public float progressPortionRenderPlayer = 0.5f;
	[Range (0f,2f)]
	public float barProgressSpeedPerSecond = 1;
		
	[Tooltip("Ha currentGoalState gyorsan kész lesz,\negy max várakozási időt ad meg a maradég betöltésére.")]
	public float maxWaitTimeProgressFinishSeconds = 2;
	float currentWaitTimeProgressFinish = 2;
	
	WWW mainBundleWWW;
	AssetBundleRequest mainBundleRequest;
	bool showCurrentProgress;
	
	[Space(10)]
	public ProgressStateTool progressState = new ProgressStateTool();	
	public float currentState = 0; // a shown progress
	public float currentGoalState  = 0; // a progress goal to match
	public float avgGoalSpeedPerSec  = 0; // avarage of actual speed
	[NonSerialized]
	[Space(10)]
	public static string START_LOADING = "Start player bundle loading";
	[NonSerialized]
	public static string START_INITIALISING = "Start initialising the loaded project";
	float startTime;
	public string currentStateMessage = "Loading";

	public virtual void Awake () {
		// Registers this instance in RenderPlayer's static field so loading code elsewhere can
		// reach it.
		RenderPlayer.loadingProgress = this;
	}
	
	public virtual void Update() {
		// Only one operation is followed at a time: the download first, and once it reports 1 it
		// is dropped so the bundle request is read instead.
		if(this.mainBundleWWW != null ) {
			this.currentGoalState = this.progressState.GetProgress(this.mainBundleWWW.progress);
			if( this.mainBundleWWW.progress >= 1 ) {
				this.mainBundleWWW = null;
			}
		}
		else if(this.mainBundleRequest != null) {
			this.currentGoalState = this.progressState.GetProgress(this.mainBundleRequest.progress);
			if( this.mainBundleRequest.progress >= 1 ) {
				this.mainBundleRequest = null;
			}				
		}
		
		// Skips frames where the bar has caught up or the frame took 50 ms or more, so a slow
		// frame cannot make the bar jump.
		if( this.currentState>=this.currentGoalState || Time.deltaTime >= .05f )
			return;
		
		// Speed is goal divided by time since the phase started, clamped to [0.01,
		// barProgressSpeedPerSecond] and scaled by 0.8. For example, goal 0.3 after 2 s gives
		// 0.15, then 0.12 per second; the tiny addend avoids dividing by zero.
		this.avgGoalSpeedPerSec = Mathf.Clamp( this.currentGoalState / (Time.realtimeSinceStartup - this.startTime + .000001f), .0100f, this.barProgressSpeedPerSecond) * .8f;
		// Once loading has finished, the bar fills at one unit per second whatever the measured
		// speed.
		if( this.currentGoalState>=1 )
			this.currentState += Time.deltaTime;
		else
			this.currentState += Time.deltaTime * this.avgGoalSpeedPerSec;
		
		this.loadingProgressData.progressBarImage.fillAmount = this.currentState;
		
		// Clamping after the image update keeps currentState at or below 1 for the finish
		// coroutine's check.
		if( this.currentState>1 )
			this.currentState = 1;
	}
		
	public virtual void StartBundleLoadingPhase( WWW mainBundleWWW ) {
	 	this.mainBundleWWW = mainBundleWWW;
		this.progressState.Reset();
		// The download owns the first sub-stage; for example, a portion of 0.5 maps download
		// progress onto 0 to 0.5.
		this.progressState.StartSubState( this.progressPortionRenderPlayer );

		this.currentStateMessage = START_LOADING;
		
		this.currentGoalState = 0;
		this.currentState = 0;
		this.avgGoalSpeedPerSec = 0;
		this.startTime = Time.realtimeSinceStartup;
		
		// Copies the showProgress setting for this run; EndLoadingPhase clears the copy, which
		// ends the finish wait.
		this.showCurrentProgress = this.showProgress;
 	}
	
	public virtual void Start3DInitialisingPhase( AssetBundleRequest mainBundleRequest ) {
	 	this.mainBundleRequest = mainBundleRequest;
		// Closing the first sub-stage sets progress to its end, so the next one covers the
		// remainder, for example (0.5,1).
		this.progressState.EndSubState();
		this.progressState.StartSubState( 1 - this.progressPortionRenderPlayer );
		this.currentStateMessage = START_INITIALISING;
	}
	
 	public virtual void EndLoadingPhase() {
		this.showCurrentProgress = false;
	}
	
	public virtual IEnumerator FinishServiceDelayedCurrentProgress() {
		// Holds the start time of this wait.
		this.currentWaitTimeProgressFinish = Time.realtimeSinceStartup;
		// Leaves the loop at the first of three cases: progress is no longer shown, the bar is
		// full, or the maximum wait has passed. It polls every 0.1 s.
		while( this.showCurrentProgress &&
			this.currentState<1 && 
			Time.realtimeSinceStartup - this.currentWaitTimeProgressFinish < this.maxWaitTimeProgressFinishSeconds )
			yield return new WaitForSeconds( 0.1f );

		RenderPlayer.renderPlayer.EndServiceInitDelay();
	}

	public virtual void FailedToLoadCleanup( string bundleID, bool keepLoader ) {
		this.EndLoadingPhase();
		// With keepLoader the loader is moved under RenderPlayer's transform; otherwise it is
		// destroyed. In both cases the bundle is removed from the offline set.
		if( keepLoader )
			this.loaderObject.transform.parent = RenderPlayer.renderPlayer.transform;
		else
			UnityEngine.Object.DestroyImmediate( this.loaderObject );
		RenderPlayer.offlineBundleManager.RemoveFromOfflineSet( bundleID, true );
	}
	
	public virtual GameObject GetLoaderPrefabForSkin( string skin ) {
		int i;
		if( !String.IsNullOrEmpty(skin) && skin != String.Empty ) {
			// Returns the first prefab whose name contains the skin; a null or empty skin, or no
			// match, logs an error and falls back to the first prefab, so at least one is needed.
			for(i = 0; i < this.loaderPrefabs.Length; i++ ) {
				if( this.loaderPrefabs[i].name.Contains( skin ) )
					return this.loaderPrefabs[i];
			}
		}
		Debug.LogError( "ERROR:RenderPlayerLoadingProgress/Rossz skin név: " + skin );
		return this.loaderPrefabs[0];
	}
	
	public virtual LoaderObjectManager GetLoaderObjectManager() {
		// Reuses a LoaderObjectManager already in the scene; otherwise it creates one on a new
		// GameObject, placed under RENDERPLAYER_MANAGER when that object exists.
		LoaderObjectManager loaderObjectManager = (LoaderObjectManager) FindObjectOfType(typeof(LoaderObjectManager));
		if( loaderObjectManager == null ) {
			GameObject loaderManager = new GameObject("loaderObjectManager");
			
			GameObject renderPlayerManager = GameObject.Find( "RENDERPLAYER_MANAGER" );
			if( renderPlayerManager != null )
				loaderManager.transform.parent = renderPlayerManager.transform;		

			if( loaderManager != null ) {
				loaderObjectManager = (LoaderObjectManager) loaderManager.GetComponent( typeof(LoaderObjectManager) );			
				if( loaderObjectManager == null )
					loaderObjectManager = (LoaderObjectManager) loaderManager.AddComponent( typeof(LoaderObjectManager) );
			}
		}
		return loaderObjectManager;
	}
	
	public virtual void CreateLoader( string skin, string mainCategory, string subCategory, string projectId ) {
		LoaderObjectManager loaderObjectManager = this.GetLoaderObjectManager();
		if( loaderObjectManager != null ) {
			// The skin type is set before Create, then the created loader's GameObject, progress
			// data and camera are cached for Update and cleanup.
			loaderObjectManager.SetType(skin);
			loaderObjectManager.Create(mainCategory, subCategory, projectId);
			this.loaderObject = loaderObjectManager.loaderGameObject;
			this.loadingProgressData = (RenderPlayerLoadingProgressData) this.loaderObject.GetComponent( typeof(RenderPlayerLoadingProgressData) );
			this.loaderCamera = loaderObjectManager.GetLoaderCamera();
		}
		this.loadingProgressData.SetupLogo(mainCategory, subCategory, projectId);
		this.loaderCamera.SetEnabled(true);
	}
	
	public virtual kCameraControl GetLoaderCamera() {
		return this.loaderCamera;
	}
	
	public virtual GameObject GetLoaderObject() {
		return this.loaderObject;
	}
}
