using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// One related title parsed from the downloaded JSON. The rect stays at NULLRECT until the first
/// repaint after layout records the drawn row, and clicks are ignored until then.
/// </summary>
[System.Serializable]
public class RelatedStruct {
	// Properties
	public string id;
	public string category;
	public string title;
	public string url;
	public Texture2D image;
	public string imageUrl;
	public Rect rect;
	
	/***********************************************************
	 * Constructor
	 **/
	public RelatedStruct() {
		this.id = string.Empty;
		this.category = string.Empty;
		this.title = string.Empty;
		this.url = string.Empty;
		this.imageUrl = string.Empty;
		this.rect = kConstants.NULLRECT;
	} // End of Constructor
	
	/***********************************************************
	 * Method: JsonToObject
	 * Description: Sets properties from a JSON object
	 **/
	public virtual void JsonToObject(string _id, JsonData jsonData) {
		// Check
		if(jsonData != null) {
			// Any exception while reading keys is only logged. The fields already assigned stay as
			// they are, so a partly filled item can still be added to the list.
			try {
				// Convert
				this.ResetRect();
				this.id = _id;
				this.title = kJson.JsonToString(jsonData["title"]);
				this.category = kJson.JsonToString(jsonData["category"]);
				this.url = kJson.JsonToString(jsonData["url"]);
				// The relative image path is category/id/110.jpg. For example, category "books"
				// and id "42" give "books/42/110.jpg" before any prefix is added.
				this.imageUrl = this.category + "/" + this.id + "/110.jpg";
				
				// The dbinit address takes priority over the service address. With neither key
				// present the path stays relative and only the base URL is prepended.
				if (kJson.JsonContainsKey(kData.dbinit, "settings/relatedImgAddress"))
					this.imageUrl = kJson.JsonToString(kData.dbinit["settings"]["relatedImgAddress"]) + "/" + this.imageUrl;
				else if (kJson.JsonContainsKey(kData.service, "settings/relatedImgAddress"))
					this.imageUrl = kJson.JsonToString(kData.service["settings"]["relatedImgAddress"]) + "/" + this.imageUrl;
				
				string baseUrl = string.Empty;
				baseUrl = k.dataSource.GetBaseUrl();
				// Only URLs without a protocol get the data source base URL. An absolute
				// relatedImgAddress is left untouched.
				if(!kUtils.HasProtocol(this.imageUrl))
					this.imageUrl = baseUrl + this.imageUrl;
				
				// This runs last so that RTL wrapping works on the final title. kRelatedPage later
				// passes the title through GetAlternateLanguageText as well, which happens after
				// this conversion.
				this.ConvertRightToLeft();
				
			} catch(System.Exception) {
				Debug.LogError(kLogMessages.ERR_RELATED_FORMAT_ERROR);
			}
		}
	} // End of Method: JsonToObject
	
	/***********************************************************
	 * Method: ResetRect
	 * Description: Sets the Rect of this Related item to null
	 **/
	public virtual void ResetRect() {
		this.rect = kConstants.NULLRECT;
	} // End of Method: ResetRect
	
	/***********************************************************
	 * Method: ConvertRightToLeft
	 * Description: Converts Argumented strings to RTL
	 **/
	private void ConvertRightToLeft() {
		// Initialize
		GUISkin currentSkin = k.skinManager.GetCurrentGUISkin();
		
		// Check
		if(currentSkin && k.data.IsRightToLeft()) {
			// Prepare
			bool titleOk = !kUtils.StringEmpty(this.title);
			
			// Convert
			if(titleOk) {
				GUIStyle imageStyle	= currentSkin.GetStyle("Related Image");
				GUIStyle labelStyle	= currentSkin.GetStyle("Related Label");
				
				// The wrap width is the page content width minus the label's horizontal margins
				// and the thumbnail's margins and fixed width. For example, 600 - (5+5) -
				// (4+4+110) = 472 pixels.
				int maxWidth = ((kPage)k.relatedPage).GetContentMaxWidth();
				maxWidth = maxWidth - (labelStyle.margin.left + labelStyle.margin.right);
				maxWidth = (int)(maxWidth - (imageStyle.margin.left + imageStyle.margin.right + imageStyle.fixedWidth));
				
				this.title = kConverter.TextToRTL(this.title, maxWidth, labelStyle);
			}
		}
	} // End of Method: ConvertRightToLeft
} // End of RelatedStruct Class

/// <summary>
/// Page that downloads and draws related titles. Content draws rows only when initialized, loaded
/// and completed are all true. The related array is replaced wholesale, never edited in place.
/// </summary>
[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/RelatedPage")]
public class kRelatedPage : kPage {
	//Properties
	private RelatedStruct[] related;
	/// <summary>
	/// loaded becomes true after a successful download. completed becomes true once the attempt
	/// finishes, whether it succeeded or failed.
	/// </summary>
	private bool loaded;
	private bool completed;
	private RelatedStruct clickedRelated;
	/// <summary>
	/// A non-null request means a download is in flight. GetRelatedData skips starting a second
	/// request while this is set.
	/// </summary>
	private WWW wwwRelatedData;
	
	/***********************************************************
	 * Constructors
	 * Defaults
	 **/
	public kRelatedPage() : base() {
		this.related = new RelatedStruct[0];
	}
	
	/***********************************************************
	 * Event: Awake.
	 * This function is called when the GameObject becomes active.
	 **/
	public override void Awake() {
		base.Awake();
		this.id = kConstants.PAGE_ID_RELATED;
	} // End of Event: Awake
	
	/***********************************************************
	 * Event: Initialize.
	 * This function is called when to initialize all page data.
	 **/
	public override void Initialize() {
		// Initialize
		this.UpdateRelated();
		
		// Call Super
		base.Initialize();
	} // End of Event: Initialize()
	
	/***********************************************************
	 * Exposed Function: ClearRelated
	 * Clears the related items and the loading flags
	 */
	public override void ClearRelated(){
		// Flags
		this.loaded = false;
		this.completed = false;
		// Dropping the pressed row means a MouseUp after the list is cleared cannot fire a row.
		this.clickedRelated = null;
		
		// Clear Related
		this.related = new RelatedStruct[0];
	} // End of Exposed Function: ClearRelated
	
	/***********************************************************
	 * Exposed Function: UpdateRelated
	 * Updates the GUI contents with the current information
	 */
	public override void UpdateRelated(){
		// Reset
		this.ResetScrollPosition();
		// GetRelatedData repeats this reset, so the coroutine is also correct when started on its
		// own.
		this.ClearRelated();
		
		// Load Steps
		this.StartCoroutine(this.GetRelatedData());
	} // End of Exposed Function: UpdateRelated
	
	/***********************************************************
	 * Exposed Function: HasRelated
	 * Checks if there are related items to ber displayed
	 */
	public override bool HasRelated(){
		return this.related.Length > 0;
	} // End of Exposed Function: HasRelated
	
	/***********************************************************
	 * Exposed Function: Show
	 * Make this page visible
	 **/
	public override IEnumerator Show(){
		// Show
		StartCoroutine(base.Show());
		
		// Show related
		if(!this.loaded){
			// Only loaded is checked here. After a failed download, each Show starts a new
			// attempt.
			this.UpdateRelated();
		}
		
		// Show does its work synchronously and returns an empty enumerator. The base Show runs as
		// its own coroutine.
		return new object[0].GetEnumerator();
	} // End of Exposed Function: Show
	
	/***********************************************************
	 * Function: GetBaseRelatedUrl
	 * Returns the address of the related data
	 */
	public override string GetBaseRelatedUrl(){
		// Initialize
		string url = string.Empty;
		string baseUrl = string.Empty;
		
		// Related address
		if(kJson.JsonContainsKey(kData.dbinit, "settings/relatedAddress"))
			url = kJson.JsonToString(kData.dbinit["settings"]["relatedAddress"]);
		else if(kJson.JsonContainsKey(kData.service, "settings/relatedAddress"))
			url = kJson.JsonToString(kData.service["settings"]["relatedAddress"]);
		
		// Base URL
		baseUrl = k.dataSource.GetBaseUrl();
		if(!kUtils.HasProtocol(url))
			url = baseUrl + url;
		
		// End
		return url;
	} // End of Function: GetBaseRelatedUrl
	
	/***********************************************************
	 * Function: ResetRects
	 * Initialize the structures rect positions
	 **/
	public override void ResetRects(){
		for(int j=0; j < this.related.Length; j++)
			this.related[j].ResetRect();
	} // End of Function: ResetRects
	
	/***********************************************************
	 * Coroutine: GetRelatedData
	 * Description: downloads the latest related structures data
	 **/
	private IEnumerator GetRelatedData() {
		// Reset
		this.ResetScrollPosition();
		this.ClearRelated();
		
		// VERIFY RELATED ENABLED
		bool relatedShow = false;
		string url = string.Empty;
		// The lookup order is the same as in GetBaseRelatedUrl: dbinit first, then service. The
		// query always takes azon from dbinit, even when the address comes from service.
		if(kJson.JsonContainsKey(kData.dbinit, "settings/relatedAddress")) {
			url = kJson.JsonToString(kData.dbinit["settings"]["relatedAddress"]);
			
			// Append parameters
			if (kJson.JsonContainsKey(kData.dbinit, "id")) {
				url += "?acmd=related_json";
				url += "&azon=" + kJson.JsonToString(kData.dbinit["id"]);
				url += "&lang_id=" + LanguageData.GetUppercaseLanguageId(LanguageData.GetAlternateLanguageId(kData.language.id));
			} else {
				Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_DBINIT, this);
				// Setting completed on every early exit marks the attempt as finished. loaded
				// stays false, so the next Show retries.
				this.completed = true;
				yield break;
			}
		} else if(kJson.JsonContainsKey(kData.service, "settings/relatedAddress")) {
			url = kJson.JsonToString(kData.service["settings"]["relatedAddress"]);
			
			// Append parameters
			if (kJson.JsonContainsKey(kData.dbinit, "id")) {
				url += "?acmd=related_json";
				url += "&azon=" + kJson.JsonToString(kData.dbinit["id"]);
				url += "&lang_id=" + LanguageData.GetUppercaseLanguageId(LanguageData.GetAlternateLanguageId(kData.language.id));
			} else {
				Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_DBINIT, this);
				this.completed = true;
				yield break;
			}
		} else {
			Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_SERVICE, this);
			this.completed = true;	
			yield break;
		}
		
		// Get state
		if(kJson.JsonContainsKey(kData.dbinit, "controls/related"))
			relatedShow = kJson.JsonToBoolean(kData.dbinit["controls"]["related"]);
		else if(kJson.JsonContainsKey(kData.service, "controls/related"))
			relatedShow = kJson.JsonToBoolean(kData.service["controls"]["related"]);
		
		// ENABLED
		if(relatedShow) {
			// Initialize
			string baseUrl = string.Empty;
			baseUrl = k.dataSource.GetBaseUrl();
			// The base URL is prepended after the query is appended, so it prefixes the address
			// together with its parameters.
			if(!kUtils.HasProtocol(url))
				url = baseUrl + url;
			
			// Download
			if(this.wwwRelatedData == null) {
				// While a request is in flight, a second call skips this block and leaves loaded
				// and completed cleared by ClearRelated.
				this.wwwRelatedData = new WWW(url);
				yield return this.wwwRelatedData;

				// Check errors
				if (this.wwwRelatedData.error == null) {
					this.loaded = true;
				} else {
					// Retry with alternative protocol
					this.wwwRelatedData = new WWW(k.utils.GetAlternativeProtocolURL(url));
					yield return this.wwwRelatedData;
					
					if (this.wwwRelatedData.error == null)
						this.loaded = true;
					else {
						Debug.LogError(kLogMessages.ERR_RELATED_DOWNLOAD_ERROR, this);
						this.completed = true;
						this.wwwRelatedData = null;
						yield break;
					}
				}
				
				// DOWNLOADED
				if (this.loaded && !kUtils.StringEmpty(this.wwwRelatedData.text)) {
					// JSON DATA
					try {
						// Every top-level key becomes an item id. A parse failure is logged and
						// leaves the list empty or partial.
						JsonData jsonData = JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(this.wwwRelatedData.text));
						foreach (KeyValuePair<string, JsonData> jsonObject in jsonData) {
							// Set values
							RelatedStruct relatedData = new RelatedStruct();
							relatedData.JsonToObject(jsonObject.Key, jsonObject.Value);
							relatedData.title = k.languageData.GetAlternateLanguageText(relatedData.title);
							
							// Add values
							this.related = this.related.Concat(new RelatedStruct[] { relatedData }).ToArray();
						}
					} catch(System.Exception) {
						Debug.LogError(kLogMessages.ERR_RELATED_FORMAT_ERROR, this);
					}
				}
				
				// Load
				if(this.related.Length > 0) {
					// Thumbnails already in the external cache are assigned at once. The rest
					// arrive later through OnExternalLoaded.
					this.LoadExternalImages();
				}
				
				// Complete
				this.completed = true;
				
				// Event
				k.events.DoRelatedUpdated(this.HasRelated());
				
				// Clean
				this.wwwRelatedData = null;
			}
		} // End of enabled Related
		
		yield return null;
	} // End of Coroutine: GetRelatedData
	
	/***********************************************************
	 * Function: LoadExternalImages
	 * Description: Starts loading the external images
	 **/
	private void LoadExternalImages() {
		// VERIFY RELATED ENABLED
		if(kJson.JsonContainsKey(kData.service, "settings/relatedImgAddress") || kJson.JsonContainsKey(kData.dbinit, "settings/relatedImgAddress")) {
			for(int i=0; i < this.related.Length; i++) {
				RelatedStruct theRelated = this.related[i];
				
				// Load
				if(k.external.IsLoaded(theRelated.imageUrl))
					theRelated.image = kExternal.files[theRelated.imageUrl].texture;
				else
					k.external.LoadTexture(theRelated.imageUrl, theRelated.imageUrl);
			}
		} else
			Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_SERVICE, this);
	} // End of Function: LoadExternalImages
	
	/***********************************************************
	 * Function: Content
	 * Description: GUI Content Drawing
	 **/
	protected override void Content(bool isRTL, Event @event) {		
		// Call Super
		base.Content(isRTL, @event);
		
		// Check
		if(this.initialized && this.loaded && this.completed) {
			GUIStyle imageStyle = GUI.skin.GetStyle("Related Image");
			for(int i=0; i < this.related.Length; i++) {
				RelatedStruct theRelated = this.related[i];
				Rect tempRect = new Rect();
				GUILayout.BeginHorizontal(string.Empty, "Related");			// *** START OF RELATED ROW
				
				// Check RTL
				if(isRTL) {
					GUILayout.BeginVertical(string.Empty, "Related Title");	// START Title Block
					GUILayout.Label(theRelated.title, "Related Label");
					GUILayout.FlexibleSpace();
					GUILayout.Box(string.Empty, "Related Separator");
					GUILayout.EndVertical();									// END Title Block
					
					// Check Image
					if(theRelated.image) {
						GUILayout.Box(string.Empty, imageStyle);
						tempRect = GUILayoutUtility.GetLastRect();
						
						GUI.DrawTexture(
							new Rect(
								tempRect.x + imageStyle.padding.left, 
								tempRect.y + imageStyle.padding.top, 
								tempRect.width - imageStyle.padding.left - imageStyle.padding.right,
								tempRect.height - imageStyle.padding.top - imageStyle.padding.bottom
							), 
							theRelated.image, 
							ScaleMode.StretchToFill
						);
					}
				} else {
					// Check Image
					if(theRelated.image) {
						GUILayout.Box(string.Empty, imageStyle);
						tempRect = GUILayoutUtility.GetLastRect();
						
						GUI.DrawTexture(
							new Rect(
								tempRect.x + imageStyle.padding.left, 
								tempRect.y + imageStyle.padding.top, 
								tempRect.width - imageStyle.padding.left - imageStyle.padding.right,
								tempRect.height - imageStyle.padding.top - imageStyle.padding.bottom
							),
							theRelated.image, 
							ScaleMode.StretchToFill
						);
					}
					
					GUILayout.BeginVertical(string.Empty, "Related Title");		// START Title Block
					GUILayout.Label(theRelated.title, "Related Label");
					GUILayout.FlexibleSpace();
					GUILayout.Box(string.Empty, "Related Separator");
					GUILayout.EndVertical();									// END Title Block
				}
				
				GUILayout.EndHorizontal();										// *** END OF RELATED ROW
				
				// Rect and Action
				if(theRelated.rect != kConstants.NULLRECT && !this.isScrolling) {
					// A press only marks the row. The related item runs on a left MouseUp inside
					// the same row that was pressed, so dragging off the row cancels it.
					if(@event.type == EventType.MouseDown && @event.button == 0 && theRelated.rect.Contains(@event.mousePosition) && kGlobals.sceneStarted) {
						this.clickedRelated = theRelated;
					} else if(@event.type == EventType.MouseUp && @event.button == 0 && this.clickedRelated == theRelated && theRelated.rect.Contains(@event.mousePosition)){
						// EXECUTE RELATED
						k.events.DoExecuteRelated(theRelated);
						
						// Forget
						this.clickedRelated = null;
					}
				} else
					this.clickedRelated = null;
				
				// Last Rect
				if(guiUpdated && theRelated.rect == kConstants.NULLRECT && @event.type == EventType.Repaint)
					theRelated.rect = GUILayoutUtility.GetLastRect();
			}
		} // End of IF loaded
	} // End of Function: Content
	
	/***********************************************************
	 * Event: OnDisable
	 * This function is called when the behaviour becomes disabled () or inactive.
	 */
	public override void OnDisable() {
		// Clear
		this.clickedRelated = null;
		
		// Call base
		base.OnDisable();
	} // End of Event: OnDisable
	
	/***********************************************************
	 * Event: OnSkinChanged
	 * This function is called when the skin changes
	 */
	public override void OnSkinChanged() {
		// Reset related rects
		this.ResetRects();
	} // End of Event: OnSkinChanged
	
	/***********************************************************
	 * Function: OnExternalLoaded
	 * Function to update UI after external resource has been loaded
	 **/
	public override void OnExternalLoaded(object[] @params) {
		// Initialize
		string src				= (string)@params[0];
		// The params layout is source at index 0, type at 2 and file at 3. Every row whose
		// imageUrl matches gets the texture, so duplicate URLs all update.
		FileType type			= (FileType)@params[2];
		ExternalFileStruct file	= @params[3] as ExternalFileStruct;
		
		// Load
		if(type == FileType.Texture) {
			for(int si=0; si < this.related.Length; si++) {
				if(src == this.related[si].imageUrl)
					this.related[si].image = file.texture;
			}
		}
	} // End of Function: OnExternalLoaded
	
	public override void Main(){}
} // End of Class: kRelatedPage
