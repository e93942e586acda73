/*
 * Selects the GameDataAlphabet whose id matches langId and runs a hover-and-click letter menu for
 * it. Each frame, while the first data set is current, it raycasts through the mouse from the
 * camera returned by k.cameraManager. From those hits it eases the order entries' scales, shows
 * the hovered restriction's word count and, on a left click, applies that restriction. The click
 * handler is updated before these steps and reset after them. Every GetCurrentGameData call also
 * records gameDataIndex and reruns MenuSwitch.
 */
using UnityEngine;

[System.Serializable]
public class GameDataManagerAlphabet : MonoBehaviour{	public LogicDragAndDropAlphabet logicDragAndDropAlphabet;
	public LogicBetuKeresoAlphabet logicBetuKeresoAlphabet;
	public LogicKezdoBetukAlphabet logicKezdoBetukAlphabet;
	
	public GameDataAlphabet[] gameData = new GameDataAlphabet[0];
	
	public kText2D menuText;
	
	public string langId = string.Empty;
	public int gameDataIndex = 0;
	
	public GameObject[] menus;
	
	protected CommonClickHandler commonClickHandler;
	
	private kCameraControl activeCamera;
	
	/// <summary>
	/// Filled once per Update and read by SetOrderScale, UpdateClick and SetMenuText.
	/// </summary>
	private RaycastHit[] hits;
	
	public virtual void Awake()
	{
		commonClickHandler = new CommonClickHandler(10, 0.025f);
	}
	
	public virtual void Start()
	{
		// Starts fully transparent; SetMenuText fades it in while something is hovered.
		if(menuText)
			menuText.textColor.a = 0;
	}
	
	public virtual void OnReady()
	{
		logicDragAndDropAlphabet.OnLanguageChanged();
		logicBetuKeresoAlphabet.OnLanguageChanged();
		logicKezdoBetukAlphabet.OnLanguageChanged();
	}
	
	/*
	Displays menu
	*/
	public virtual void MenuSwitch(int index)
	{
		// Only menus[index] stays active; an index outside the array deactivates them all.
		for(int i = 0; i<menus.Length; i++){
			if(i != index)
				menus[i].SetActive(false);
			else
				menus[i].SetActive(true);
		}
	}
	
	public virtual GameDataAlphabet GetCurrentGameData()
	{
		return GetCurrentGameData(langId);
	}
	
	/*
	Goes through in all langauges, if param langId found, relative language is displayed.
	*/
	public virtual GameDataAlphabet GetCurrentGameData(string langId)
	{	
		// The first match wins; with no match it returns null and leaves gameDataIndex and menus
		// unchanged.
		for(int i = 0; i<gameData.Length; i++){
			if(gameData[i].id == langId){
				gameDataIndex = i;
				MenuSwitch(i);
				return gameData[i];
			}
		}
		
		return null;
	}
	
	public virtual void Update()
	{
		// gameDataIndex changes only in GetCurrentGameData, so the menu runs while the first data
		// set is selected.
		if(gameDataIndex == 0){
			commonClickHandler.Update();
			
			activeCamera = k.cameraManager.GetCurrentCamera();
			
			hits = Physics.RaycastAll(activeCamera.camera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, activeCamera.camera.cullingMask);
			
			SetOrderScale();
			UpdateClick();
			SetMenuText();
			
			commonClickHandler.Reset();
		}
	}
	
	/*
	Sets scale of letters in menu while hover them
	*/
	public virtual void SetOrderScale()
	{	
		for(int i = 0; i<GetCurrentGameData().order.Length; i++){
			float animSpeedMultiplier = 1;
			
			// Growing uses ten times the lerp speed of shrinking.
			if(GetCurrentGameData().order[i].transform.localScale.x >= GetCurrentGameData().orderScale[i]){
				animSpeedMultiplier = 1;
			}
			else{
				animSpeedMultiplier = 10;
			}
			
			GetCurrentGameData().order[i].transform.localScale = Vector3.Lerp(GetCurrentGameData().order[i].transform.localScale, new Vector3(GetCurrentGameData().orderScale[i], GetCurrentGameData().orderScale[i], GetCurrentGameData().orderScale[i]), Time.deltaTime * animSpeedMultiplier);
		}
		
		for(int j = 0; j<hits.Length; j++){
			RaycastHit hit = hits[j];
			
			int index = -1;
			
			for(int i = 0; i<GetCurrentGameData().order.Length; i++){
				if(hit.collider.gameObject == GetCurrentGameData().order[i]){
					index = i;
					
					// Hovering any of the first seven entries counts as hovering entry 6.
					if(index<=6){
						index = 6;
					}
					
					break;
				}
			}
			
			// Entries up to the hovered one enlarge: hovering order[9] targets 1.2 for entries 0
			// to 9 and 0.85 beyond, while a hit on another collider leaves index -1 and shrinks
			// them all.
			for(int i = 0; i<GetCurrentGameData().order.Length; i++){
				if(i<=index){
					GetCurrentGameData().orderScale[i] = 1.2f;
				}else{
					GetCurrentGameData().orderScale[i] = 0.85f;
				}
			}
		}
		
		if(hits.Length == 0){
			for(int i = 0; i<GetCurrentGameData().order.Length; i++){
				GetCurrentGameData().orderScale[i] = 0.85f;
			}
		}
	}
	
	/*
	Sets word quantity behind the letter
	*/
	public virtual void SetMenuText()
	{
		// Alpha moves towards 1 while anything is hit and towards 0 otherwise.
		if(menuText)
			menuText.textColor.a = Mathf.Lerp(menuText.textColor.a, (hits.Length>0?1:0), Time.deltaTime);
		
		for(int i = 0; i<hits.Length; i++){
			int index = -1;
			for(int j = 0; j<GetCurrentGameData().order.Length; j++){
				if(hits[i].collider.gameObject == GetCurrentGameData().order[j]){
					index = j;
					
					if(index<=6){
						index = 6;
					}
					
					// Shows the word count of the matching restrictionList slot; a count of zero
					// leaves the previous text.
					int wordLength = GetCurrentGameData().restrictionList[index].words.Length;
					
					if(menuText && wordLength>0)
						menuText.SetText("("+wordLength+")");
				
					break;
				}
			}
		}
	}
	
	public virtual void UpdateClick()
	{
		if(gameDataIndex == 0){
			for(int i = 0; i<hits.Length; i++){
				RaycastHit hit = hits[i];
				
				int index = -1;
				
				for(int j = 0; j<GetCurrentGameData().order.Length; j++){
					if(hit.collider.gameObject == GetCurrentGameData().order[j]){
						index = j;
						
						if(index<=6){
							index = 6;
						}
						
						break;
					}
				}
				
				// A left click on an order entry selects that restriction; in play mode,
				// SetRestriction then starts the game with restrictionList[index].
				if (commonClickHandler.leftButton.click && index != -1){
					GetCurrentGameData().selectedIndex = index;
	 				GetCurrentGameData().SetRestriction();
	 			}
			}
		}
	}
	
}
