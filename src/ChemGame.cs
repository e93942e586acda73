/*
 * Runs a colour-matching game over a set of 3D atom objects grouped by type in gameData, and in
 * edit mode builds those groups from the scene hierarchy. Each play-mode Update reads the result
 * strings, applies the reset, play, stop and end flags from controls, plays the blink of the last
 * clicked atom, lays out the type-picker menu in RefreshMenu and, while a game runs, raycasts the
 * pointer in UpdateClickHandler to preview, paint and judge atoms. Clicked objects are resolved to
 * their containers through nameTable and rodNameTable, which ResetGame rebuilds, so object names
 * must stay unique. revealedCount, atomCount and isPlaying together decide when DoEndGame fires.
 * OnGUI copies textures and sizes from the current GUI skin onto the menu, the cursor and the
 * result icon.
 */
using UnityEngine;

using System.Collections;

using Boo.Lang.Runtime;


[System.Serializable]

[ExecuteInEditMode()]

public class ChemGame : MonoBehaviour
{
    /// <summary>
    /// Distance in world units that the cursor is lifted off the hit point toward the game camera
    /// in UpdateClickHandler; with 0.025 and a camera straight along +z from the hit, the cursor
    /// sits at hit.point + (0, 0, 0.025).
    /// </summary>
    public float cursorDistance = 0.025f;

    /// <summary>
    /// True between StartGame and StopGame or DoEndGame; ResetGame reads it to choose whether atoms
    /// start empty (_Fill 0) or filled (_Fill 1), and Update runs the click handler only while it
    /// is set.
    /// </summary>
    [HideInInspector()]

    public bool isPlaying = false;

    /// <summary>
    /// Polled by each play-mode Update for its reset, play, stop and end flags; each flag is
    /// cleared once handled, so setting one triggers its action a single time.
    /// </summary>
    public ChemGameControlClass controls;

    /// <summary>
    /// One entry per atom type; the array index is the type ID stored in each atom's typeID and
    /// used as selectedTypeID, and the entry's colour is what a click compares to judge a match.
    /// </summary>
    public AtomTypeContainerClass[] gameData;

    public ChemGameClickMenuClass menuHandler = new ChemGameClickMenuClass();

    public bool showTextInGame = false;

    public kCameraControl gameCamera;

    public GameObject atomsParent;

    public GameObject textsParent;

    public GameObject cursorObj;

    public AnimationCurve blinkCurveRight;

    public AnimationCurve blinkCurveWrong;

    public float blinkSpeedWrong = 3;

    public float blinkSpeedRight = 1;

    /// <summary>
    /// Maps each atom object's name to its container so that a raycast hit can be resolved; rebuilt
    /// by ResetGame, which throws on duplicate names because Hashtable.Add rejects repeated keys.
    /// </summary>
    public Hashtable nameTable = new Hashtable();

    /// <summary>
    /// Same lookup for rod objects, consulted only when the hit name is not found in nameTable.
    /// </summary>
    public Hashtable rodNameTable = new Hashtable();

    /// <summary>
    /// Number of atoms counted by ResetGame; the game ends when revealedCount reaches it.
    /// </summary>
    public int atomCount = 0;

    /// <summary>
    /// Counts atoms revealed by a matching click; each atom adds at most one, because revealed
    /// atoms ignore further clicks.
    /// </summary>
    public int revealedCount = 0;

    /// <summary>
    /// Index of the language data child whose attributes supply the three result strings read each
    /// Update.
    /// </summary>
    public int XMLChildNum = 0;

    /// <summary>
    /// Enables the hover cursor and the fill preview in UpdateClickHandler.
    /// </summary>
    public bool onMouseBlink = true;

    /// <summary>
    /// Index into gameData of the type the player paints with; RefreshMenu bolds and enlarges the
    /// menu item whose atomContainerTypeID equals it.
    /// </summary>
    [HideInInspector()]

    public int selectedTypeID = 0;

    /// <summary>
    /// Screen-space bounds of the menu, with a bottom-left origin to match Input.mousePosition,
    /// computed by RefreshMenu; while the pointer is inside it the camera is frozen and hover
    /// previews are skipped.
    /// </summary>
    private Rect windowRect = new Rect();

    /// <summary>
    /// Atom whose blink is playing after the latest click; Update clears it when the curve
    /// finishes, and ShowAnswer reads it to choose between the correct and wrong result.
    /// </summary>
    private AtomContainerClass animatedAtom = null;

    /// <summary>
    /// Time.time of the latest click, the zero point of the blink curve.
    /// </summary>
    private float blinkStart = 0;

    private bool lastButtonDown = false;

    private Vector2 lastMousePosition = Vector2.zero;

    private ChemGameEvaluate windowErtekeles;

    /// <summary>
    /// Shadow size in pixels, scaled by skinSize where used, that offsets the result text and the
    /// menu icons.
    /// </summary>
    private int shadowSize = 6;

    /// <summary>
    /// Filled from the language data each Update, with sHelyes and sVege below; ShowAnswer shows
    /// sHibas after a wrong click, sHelyes after a right one and sVege once the game has ended.
    /// </summary>
    private string sHibas = "";

    private string sHelyes = "";

    private string sVege = "";

    private Vector3 lastCameraPosition;

    /// <summary>
    /// Extra pixels added on every side of windowRect; at 0 the rectangle matches the menu exactly.
    /// </summary>
    private int windowRectBorder = 0;

    /// <summary>
    /// Constructed in Awake with the arguments 10 and 0.025; UpdateClickHandler calls its Update at
    /// the start of each pass and its Reset at the end, and reads leftButton.click to detect a
    /// click.
    /// </summary>
    private CommonClickHandler commonClickHandler;

    private GameObject clickedObject;

    /// <summary>
    /// Every Renderer under cursorObj, collected in Awake; SetCursorAlpha and GetCursorAlpha work
    /// only over this array, so both have no effect on the cursor while it is empty.
    /// </summary>
    private Renderer[] cursorRenderers = new Renderer[]{};

    /// <summary>
    /// Pointer state from the previous frame; Update changes the cursor alpha only when the freshly
    /// computed value differs from it.
    /// </summary>
    private bool receiveClick = false;

    /// <summary>
    /// verticalOffsetScaled from the previous RefreshMenu call; a change makes the icons jump to
    /// their new height instead of easing there.
    /// </summary>
    private float lastVerticalOffset;

    /// <summary>
    /// Set by StartGame; OnGUI applies skin styles only after this.
    /// </summary>
    private bool ready = false;

    /// <summary>
    /// Cursor child renderer named cursorObjBrushName, found in Awake and textured from the skin's
    /// brush style in OnGUI.
    /// </summary>
    private Renderer cursorObjBrush;

    private string cursorObjBrushName = "cursorPlane";

    /// <summary>
    /// Cursor child renderer named cursorObjColorName, found in Awake and textured from the skin's
    /// brush colour style in OnGUI.
    /// </summary>
    private Renderer cursorObjColor;

    private string cursorObjColorName = "cursorPlaneColor";

    /// <summary>
    /// Second camera under gameCamera, found by UpdateCameras and kept at the game camera's field
    /// of view.
    /// </summary>
    private Camera cursorCamera;

    /// <summary>
    /// Result textures taken from skin styles in OnGUI and shown by ShowAnswer.
    /// </summary>
    private Texture2D textureEvaluateCorrect;

    private Texture2D textureEvaluateWrong;

    /// <summary>
    /// In play mode this stops the game before windowErtekeles is looked up and before
    /// cursorRenderers is filled, so that first ResetGame neither hides the evaluation window nor
    /// changes the cursor alpha.
    /// </summary>
    public virtual void Awake()
    {
        nameTable.Clear();
        {
            if (Application.isPlaying)
            {
                // Zero marks the header and footer heights as not yet captured; OnGUI records the
                // real heights on its first pass after ready is set.
                menuHandler.originalHeaderHeight = 0;
                menuHandler.originalFooterHeight = 0;
                StopGame();
                windowErtekeles = ((ChemGameEvaluate)(UnityEngine.Object.FindObjectOfType(typeof(ChemGameEvaluate))));
                selectedTypeID = 0;
                // Rods get a MeshCollider so that Physics.RaycastAll in UpdateClickHandler can hit
                // them and resolve them through rodNameTable.
                for (int i = 0; i < gameData.Length; i++)
                {
                    for (int j = 0; j < gameData[i].atoms.Length; j++)
                    {
                        if (gameData[i].atoms[j].rodObj)
                        {
                            gameData[i].atoms[j].rodObj.AddComponent(typeof(MeshCollider));
                        }
                    }
                }
            }
        }
        commonClickHandler = new CommonClickHandler(10, 0.025f);
        cursorRenderers = new Renderer[]{};
        {
            if (cursorObj)
            {
                // GetComponentsInChildren also includes cursorObj's own Renderer if it has one, so
                // the array covers the whole cursor.
                Component[] childRenderers = cursorObj.GetComponentsInChildren(typeof(Renderer));
                for (int i = 0, count = childRenderers.Length; i < count; i++)
                {
                    cursorRenderers = ((Renderer[])(RuntimeServices.AddArrays(typeof(Renderer), cursorRenderers, new Renderer[]{(Renderer)childRenderers[i]})));
                }
                for (int i = 0; i < cursorRenderers.Length; i++)
                {
                    {
                        // If several children share a name, the last one in hierarchy order is
                        // kept.
                        if (cursorRenderers[i].name == cursorObjBrushName)
                        {
                            cursorObjBrush = cursorRenderers[i];
                        }
                        if (cursorRenderers[i].name == cursorObjColorName)
                        {
                            cursorObjColor = cursorRenderers[i];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the alpha of each material is replaced; red, green and blue stay as the hover tinting
    /// set them.
    /// </summary>
    public virtual void SetCursorAlpha(float alpha)
    {
        for (int i = 0; i < cursorRenderers.Length; i++)
        {
            if (cursorRenderers[i].material)
            {
                Color color = cursorRenderers[i].material.color;
                color.a = alpha;
                cursorRenderers[i].material.color = color;
            }
        }
    }

    /// <summary>
    /// An atom scores only if it is revealed and was never clicked with a wrong colour; an atom
    /// missed once and then matched has correct set to false and counts against the player.
    /// </summary>
    public virtual void DoEndGame()
    {
        isPlaying = false;
        int correctCount = 0;
        for (int i = 0; i < gameData.Length; i++)
        {
            for (int j = 0; j < gameData[i].atoms.Length; j++)
            {
                if (gameData[i].atoms[j].correct && gameData[i].atoms[j].revealed)
                {
                    ++correctCount;
                }
            }
        }
        if (windowErtekeles)
        {
            // With 10 atoms and 7 scored, the evaluation window receives (7, 3, 0, 10).
            windowErtekeles.SetScores(correctCount, atomCount - correctCount, 0, atomCount);
            windowErtekeles.Show();
        }
        // isPlaying is already false here, so ShowAnswer shows the end-of-game state rather than a
        // per-click result.
        ShowAnswer();
    }

    /// <summary>
    /// Rebuilds both name tables and atomCount from gameData and returns every atom to unrevealed,
    /// correct and its type colour; callers must set isPlaying first, because the starting fill
    /// depends on it.
    /// </summary>
    public virtual void ResetGame()
    {
        // The cursor starts hidden; Update shows it again when the pointer becomes free.
        SetCursorAlpha(0);
        ((GUITexture)(menuHandler.evaluate.GetComponent(typeof(GUITexture)))).enabled = false;
        ((GUIText)(menuHandler.evaluate.GetComponent(typeof(GUIText)))).enabled = false;
        nameTable.Clear();
        rodNameTable.Clear();
        atomCount = 0;
        for (int i = 0; i < gameData.Length; i++)
        {
            for (int j = 0; j < gameData[i].atoms.Length; j++)
            {
                // Add throws ArgumentException on a repeated name and stops the reset partway, so
                // atom names and rod names must each be unique.
                nameTable.Add(gameData[i].atoms[j].atomObj.name, gameData[i].atoms[j]);
                if (gameData[i].atoms[j].rodObj)
                {
                    rodNameTable.Add(gameData[i].atoms[j].rodObj.name, gameData[i].atoms[j]);
                }
                // correct starts true and is cleared only by a wrong click in UpdateClickHandler.
                gameData[i].atoms[j].revealed = false;
                gameData[i].atoms[j].correct = true;
                (gameData[i].atoms[j].atomObj.renderer.material).SetFloat("_Fill", (isPlaying) ? 0 : 1);
                if (gameData[i].atoms[j].rodObj)
                {
                    (gameData[i].atoms[j].rodObj.renderer.material).SetFloat("_Fill", (isPlaying) ? 0 : 1);
                }
                gameData[i].atoms[j].atomObj.renderer.material.color = gameData[i].color;
                if (gameData[i].atoms[j].rodObj)
                {
                    gameData[i].atoms[j].rodObj.renderer.material.color = gameData[i].color;
                }
                // revealed was just set to false, so every label is hidden.
                gameData[i].atoms[j].textObj.renderer.enabled = gameData[i].atoms[j].revealed;
                ++atomCount;
            }
        }
        revealedCount = 0;
        selectedTypeID = 0;
        if (windowErtekeles)
        {
            windowErtekeles.Hide();
        }
    }

    /// <summary>
    /// isPlaying is cleared before ResetGame so that atoms are drawn fully filled (_Fill 1) while
    /// no game runs.
    /// </summary>
    public virtual void StopGame()
    {
        isPlaying = false;
        ResetGame();
        menuHandler.visible = false;
        for (int i = 0; i < menuHandler.items.Length; i++)
        {
            ((IconHandler)(menuHandler.items[i].GetComponent(typeof(IconHandler)))).visible = false;
        }
    }

    /// <summary>
    /// isPlaying is set before ResetGame so that every atom starts empty (_Fill 0) and is filled in
    /// as the player reveals it.
    /// </summary>
    public virtual void StartGame()
    {
        isPlaying = true;
        ResetGame();
        menuHandler.visible = true;
        for (int i = 0; i < menuHandler.items.Length; i++)
        {
            ((IconHandler)(menuHandler.items[i].GetComponent(typeof(IconHandler)))).visible = true;
        }
        // Lets OnGUI start applying skin styles.
        ready = true;
    }

    /// <summary>
    /// Shows the result icon in the menu footer. During play it reflects whether the last clicked
    /// atom (animatedAtom) matched; otherwise it shows the end-of-game state. It also starts a
    /// blink when a GUITextBlink is attached.
    /// </summary>
    public virtual void ShowAnswer()
    {
        if (menuHandler.evaluate)
        {
            GUITexture texture = ((GUITexture)(menuHandler.evaluate.GetComponent(typeof(GUITexture))));
            GUIText text = ((GUIText)(menuHandler.evaluate.GetComponent(typeof(GUIText))));
            float distance = 0.1f;
            Vector3 evaluatePosition = menuHandler.evaluate.transform.localPosition;
            evaluatePosition.z = distance;
            menuHandler.evaluate.transform.localPosition = evaluatePosition;
            texture.enabled = true;
            text.enabled = false;
            // Centres the text in the evaluate inset, shifted left and up by half the skin-scaled
            // shadow; with shadowSize 6 and skinSize 1, the shift is 3 pixels each way.
            text.pixelOffset = new Vector2((menuHandler.evaluate.pixelInset.x + menuHandler.evaluate.pixelInset.width / 2 - shadowSize * kGlobals.skinSize * 0.5f), (menuHandler.evaluate.pixelInset.y + texture.pixelInset.height / 2 + shadowSize * kGlobals.skinSize * 0.5f));
            if (isPlaying)
            {
                // animatedAtom was set just before this call in UpdateClickHandler, so revealed
                // tells whether that click matched.
                if (animatedAtom.revealed)
                {
                    texture.texture = textureEvaluateCorrect;
                    text.text = sHelyes;
                    // Red, green and blue are copied one channel at a time, so the text material
                    // keeps its own alpha.
                    Color textColor = text.material.color;
                    textColor.r = menuHandler.rightColor.r;
                    text.material.color = textColor;
                    textColor = text.material.color;
                    textColor.g = menuHandler.rightColor.g;
                    text.material.color = textColor;
                    textColor = text.material.color;
                    textColor.b = menuHandler.rightColor.b;
                    text.material.color = textColor;
                }
                else
                {
                    texture.texture = textureEvaluateWrong;
                    text.text = sHibas;
                    Color textColor = text.material.color;
                    textColor.r = menuHandler.wrongColor.r;
                    text.material.color = textColor;
                    textColor = text.material.color;
                    textColor.g = menuHandler.wrongColor.g;
                    text.material.color = textColor;
                    textColor = text.material.color;
                    textColor.b = menuHandler.wrongColor.b;
                    text.material.color = textColor;
                }
            }
            else
            {
                text.text = sVege;
                // White text that takes only its alpha from the menu font colour.
                text.material.color = new Color(1, 1, 1, menuHandler.fontColor.a);
            }
            if ((GUITextBlink)(menuHandler.evaluate.gameObject.GetComponent(typeof(GUITextBlink))))
            {
                ((GUITextBlink)(menuHandler.evaluate.gameObject.GetComponent(typeof(GUITextBlink)))).Blink();
            }
        }
    }

    /// <summary>
    /// Each call raycasts the pointer, picks one target, applies a click to it and, when hover is
    /// enabled, moves and tints the cursor and eases the fill preview of unrevealed atoms.
    /// </summary>
    public virtual void UpdateClickHandler()
    {
        AtomContainerClass clickedObjectAtomContainer = null;
        commonClickHandler.Update();
        // The button state is fed in after Update and before leftButton.click is read below.
        commonClickHandler.leftButton.buttonDown = Input.GetButton("Fire1");
        Camera activeCamera = k.cameraManager.GetCurrentCamera().camera;
        if (activeCamera)
        {
            Ray ray = activeCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            // RaycastAll returns hits in no set order, so the nearest one is chosen by hand below.
            RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity);
            bool anyHit = false;
            int cursorIndex = -1;
            int selectIndex = -1;
            if (hits.Length > 0)
            {
                float minDistance = float.PositiveInfinity;
                for (int i = 0; i < hits.Length; i++)
                {
                    hit = hits[i];
                    // Direct children of cursorObj are the cursor itself; they are kept only as a
                    // fallback, so the cursor does not block whatever lies behind it.
                    if (hit.collider.gameObject.transform.parent == cursorObj.transform)
                    {
                        cursorIndex = i;
                        continue;
                    }
                    // Nearness is measured from the renderer's bounds centre to the game camera,
                    // not from the hit point; the strict comparison keeps the first of several
                    // equally near objects.
                    float hitDistance = Vector3.Distance(hit.collider.gameObject.renderer.bounds.center, gameCamera.transform.position);
                    if (!(minDistance <= hitDistance))
                    {
                        minDistance = hitDistance;
                        selectIndex = i;
                    }
                }
                // When only cursor parts were hit, the cursor hit is used, so anyHit still holds
                // and the cursor keeps following the pointer; every hit lands in one of the two
                // indexes, so one of them is always set here.
                if (selectIndex == -1)
                {
                    if (cursorIndex > -1)
                    {
                        hit = hits[cursorIndex];
                    }
                }
                else
                {
                    hit = hits[selectIndex];
                }
                anyHit = true;
            }
            if (anyHit && commonClickHandler.leftButton.click)
            {
                clickedObject = hit.collider.gameObject;
                // Atom names are tried first, then rod names; a hit on anything else yields null,
                // and the click is ignored.
                clickedObjectAtomContainer = (AtomContainerClass)nameTable[hit.collider.gameObject.name];
                if (clickedObjectAtomContainer == null)
                {
                    clickedObjectAtomContainer = (AtomContainerClass)rodNameTable[hit.collider.gameObject.name];
                }
                // Revealed atoms ignore clicks, so revealedCount grows by at most one per atom.
                if (clickedObjectAtomContainer != null && !clickedObjectAtomContainer.revealed)
                {
                    if (clickedObjectAtomContainer.rodObj)
                    {
                        // The atom is painted with the selected colour whether or not it matches.
                        clickedObjectAtomContainer.rodObj.renderer.material.color = gameData[selectedTypeID].color;
                    }
                    clickedObjectAtomContainer.atomObj.renderer.material.color = gameData[selectedTypeID].color;
                    // The match compares type colours, not type IDs, so two types that share a
                    // colour accept each other's atoms.
                    if (gameData[clickedObjectAtomContainer.typeID].color == gameData[selectedTypeID].color)
                    {
                        ++revealedCount;
                        clickedObjectAtomContainer.revealed = true;
                    }
                    else
                    {
                        // A wrong click leaves the atom unrevealed so it can be tried again, but
                        // it will no longer score in DoEndGame.
                        clickedObjectAtomContainer.correct = false;
                    }
                    // Before the new blink takes over, a previous atom that was matched is
                    // finished off as Update would do it: fully filled and, when showTextInGame is
                    // set, with its label shown.
                    if (animatedAtom != null && animatedAtom.atomObj && animatedAtom.textObj && animatedAtom.revealed)
                    {
                        (animatedAtom.atomObj.renderer.material).SetFloat("_Fill", 1);
                        if (animatedAtom.rodObj)
                        {
                            (animatedAtom.rodObj.renderer.material).SetFloat("_Fill", 1);
                        }
                        if (showTextInGame)
                        {
                            animatedAtom.textObj.renderer.enabled = true;
                        }
                    }
                    // The blink starts at half fill; Update then drives _Fill from the right or
                    // wrong curve, measured from blinkStart.
                    animatedAtom = clickedObjectAtomContainer;
                    blinkStart = Time.time;
                    (animatedAtom.atomObj.renderer.material).SetFloat("_Fill", 0.5f);
                    if (animatedAtom.rodObj)
                    {
                        (animatedAtom.rodObj.renderer.material).SetFloat("_Fill", 0.5f);
                    }
                    ShowAnswer();
                }
            }
            bool onAtomPosition = false;
            // The hover handling reuses clickedObjectAtomContainer, now for the hovered object
            // rather than a clicked one.
            if (onMouseBlink && isPlaying)
            {
                if (anyHit)
                {
                    // onAtomPosition is true only for atom hits, so the cursor is aimed at the
                    // atom's centre; for rods or other objects it is aimed at the hit point.
                    clickedObjectAtomContainer = (AtomContainerClass)nameTable[hit.collider.gameObject.name];
                    if (clickedObjectAtomContainer == null)
                    {
                        clickedObjectAtomContainer = (AtomContainerClass)rodNameTable[hit.collider.gameObject.name];
                        onAtomPosition = false;
                    }
                    else
                    {
                        onAtomPosition = true;
                    }
                    if (cursorObj)
                    {
                        for (int i = 0, count = cursorObj.GetComponentsInChildren(typeof(Renderer)).Length; i < count; i++)
                        {
                            {
                                Renderer cursorPart = (Renderer)cursorObj.GetComponentsInChildren(typeof(Renderer))[i];
                                // Only parts placed more than 0.5 along the cursor's local z take
                                // the selected type's colour and emission.
                                if (cursorPart.transform.localPosition.z > 0.5f)
                                {
                                    Color partColor = cursorPart.material.color;
                                    partColor.r = gameData[selectedTypeID].color.r;
                                    cursorPart.material.color = partColor;
                                    partColor = cursorPart.material.color;
                                    partColor.g = gameData[selectedTypeID].color.g;
                                    cursorPart.material.color = partColor;
                                    partColor = cursorPart.material.color;
                                    partColor.b = gameData[selectedTypeID].color.b;
                                    cursorPart.material.color = partColor;
                                    cursorPart.material.SetColor("_Emission", gameData[selectedTypeID].color);
                                }
                                // Alpha eases toward 1 at rate deltaTime * 10, using the first
                                // renderer's alpha as the start for every part; it rises only
                                // while a non-cursor object is under the pointer.
                                if (selectIndex > -1)
                                {
                                    float partAlpha = Mathf.Lerp(((Renderer)cursorObj.GetComponentInChildren(typeof(Renderer))).material.color.a, 1, Time.deltaTime * 10);
                                    Color partColor = cursorPart.material.color;
                                    partColor.a = partAlpha;
                                    cursorPart.material.color = partColor;
                                }
                            }
                        }
                        // Rotating (0, 0, cursorDistance) by a look rotation toward the camera
                        // places the cursor cursorDistance units from the hit point, on the line
                        // to the camera.
                        Vector3 cursorPosition = Quaternion.LookRotation(gameCamera.transform.position - hit.point) * new Vector3(0, 0, cursorDistance) + hit.point;
                        // The cursor glides at rate deltaTime * 20 only when it is already visible
                        // (alpha 0.5 or more) and on screen; otherwise it snaps into place, so it
                        // never slides in from a stale spot.
                        if (!(((cursorObj.GetComponentsInChildren(typeof(Renderer)))[0] as Renderer).material.color.a < 0.5f) && CursorObjOnScreen())
                        {
                            cursorObj.transform.position = Vector3.Lerp(cursorObj.transform.position, cursorPosition, Time.deltaTime * 20);
                        }
                        else
                        {
                            cursorObj.transform.position = cursorPosition;
                        }
                        // The cursor faces away from the atom centre or the hit point, so its
                        // forward axis points to the camera side.
                        cursorObj.transform.rotation = Quaternion.LookRotation(cursorPosition - (!onAtomPosition ? hit.point : hit.collider.transform.position));
                    }
                    if (selectIndex > -1)
                    {
                        if (clickedObjectAtomContainer != null)
                        {
                            if (anyHit && clickedObjectAtomContainer != animatedAtom)
                            {
                                // The preview is skipped for revealed atoms and while the pointer
                                // is over the menu window.
                                if (!clickedObjectAtomContainer.revealed && !windowRect.Contains(Input.mousePosition))
                                {
                                    if (clickedObjectAtomContainer.rodObj)
                                    {
                                        clickedObjectAtomContainer.rodObj.renderer.material.color = gameData[selectedTypeID].color;
                                    }
                                    clickedObjectAtomContainer.atomObj.renderer.material.color = gameData[selectedTypeID].color;
                                    // The fill eases toward 0.4: starting at 0 with a deltaTime of
                                    // 0.02, t is 0.2, and one frame gives 0.08.
                                    if (clickedObjectAtomContainer.rodObj)
                                    {
                                        (clickedObjectAtomContainer.rodObj.renderer.material).SetFloat("_Fill", Mathf.Lerp(clickedObjectAtomContainer.rodObj.renderer.material.GetFloat("_Fill"), 0.4f, Time.deltaTime * 10));
                                    }
                                    (clickedObjectAtomContainer.atomObj.renderer.material).SetFloat("_Fill", Mathf.Lerp(clickedObjectAtomContainer.atomObj.renderer.material.GetFloat("_Fill"), 0.4f, Time.deltaTime * 10));
                                }
                                // Every other unrevealed atom drains toward 0 at the slower rate
                                // deltaTime, so an atom the pointer has left fades its preview out
                                // gradually.
                                for (int cti = 0; cti < gameData.Length; cti++)
                                {
                                    for (int i = 0; i < gameData[cti].atoms.Length; i++)
                                    {
                                        if (!gameData[cti].atoms[i].revealed && gameData[cti].atoms[i] != clickedObjectAtomContainer)
                                        {
                                            if (gameData[cti].atoms[i].rodObj)
                                            {
                                                (gameData[cti].atoms[i].rodObj.renderer.material).SetFloat("_Fill", Mathf.Lerp(gameData[cti].atoms[i].rodObj.renderer.material.GetFloat("_Fill"), 0, Time.deltaTime));
                                            }
                                            (gameData[cti].atoms[i].atomObj.renderer.material).SetFloat("_Fill", Mathf.Lerp(gameData[cti].atoms[i].atomObj.renderer.material.GetFloat("_Fill"), 0, Time.deltaTime));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Only the cursor is under the pointer, so every unrevealed atom drains
                        // toward 0.
                        for (int cti = 0; cti < gameData.Length; cti++)
                        {
                            for (int i = 0; i < gameData[cti].atoms.Length; i++)
                            {
                                if (!gameData[cti].atoms[i].revealed)
                                {
                                    if (gameData[cti].atoms[i].rodObj)
                                    {
                                        (gameData[cti].atoms[i].rodObj.renderer.material).SetFloat("_Fill", Mathf.Lerp(gameData[cti].atoms[i].rodObj.renderer.material.GetFloat("_Fill"), 0, Time.deltaTime));
                                    }
                                    (gameData[cti].atoms[i].atomObj.renderer.material).SetFloat("_Fill", Mathf.Lerp(gameData[cti].atoms[i].atomObj.renderer.material.GetFloat("_Fill"), 0, Time.deltaTime));
                                }
                            }
                        }
                    }
                }
            }
            lastCameraPosition = gameCamera.transform.position;
            // Ends this pass's use of the click handler, paired with the Update call at the start.
            commonClickHandler.Reset();
        }
    }

    /// <summary>
    /// Viewport coordinates run from 0 to 1 on both axes, with the edges counted as inside; a
    /// cursor at (1.2, 0.5) is off screen. A missing cursor, game camera or Camera also gives
    /// false, which makes UpdateClickHandler snap the cursor.
    /// </summary>
    public virtual bool CursorObjOnScreen()
    {
        if (cursorObj && gameCamera && gameCamera.camera)
        {
            Vector3 screenPos = gameCamera.camera.WorldToViewportPoint(cursorObj.transform.position);
            return !(screenPos.x < 0) && !(screenPos.x > 1) && !(screenPos.y < 0) && !(screenPos.y > 1);
        }
        return false;
    }

    /// <summary>
    /// In play mode this sizes the menu body from the item count, places the header, body and
    /// footer, eases each item icon toward its row and size, and records windowRect. In edit mode
    /// it only toggles visibility and sets fixed icon sizes and labels.
    /// </summary>
    public virtual void RefreshMenu()
    {
        if (Application.isPlaying)
        {
            Rect bodyInset = menuHandler.body.pixelInset;
            // Body height is the rows of icon space plus the label heights plus one margin, all
            // skin-scaled: 3 items with iconSpace 50, labelHeight 20, verticalMargin 10 and
            // skinSize 1 give 150 + 60 + 10 = 220.
            bodyInset.height = (menuHandler.items.Length * menuHandler.iconSpace * kGlobals.skinSize + menuHandler.items.Length * menuHandler.labelHeight * kGlobals.skinSize + menuHandler.verticalMargin * kGlobals.skinSize);
            menuHandler.body.pixelInset = bodyInset;
            float verticalOffsetScaled = 0f;
            if (menuHandler.verticalAlignToCenter)
            {
                // Centres the menu vertically: with a 768-pixel screen, a 220-pixel body and a
                // 40-pixel header and footer, the offset is (768 - 300) / 2 = 234.
                menuHandler.verticalOffset = (int)((Screen.height - menuHandler.body.pixelInset.height - menuHandler.header.pixelInset.height - menuHandler.footer.pixelInset.height) / 2);
            }
            // Negated, this value is the top edge from which the header, body, footer and icon
            // positions are measured downward.
            verticalOffsetScaled = menuHandler.verticalOffset - Screen.height + kScreen.rect.top;
            if (menuHandler.window)
            {
                // With a window texture, that single texture draws the frame, so the header and
                // footer are hidden and the body keeps only its enabled state, not its texture.
                menuHandler.window.enabled = menuHandler.visible;
                menuHandler.header.enabled = false;
                menuHandler.footer.enabled = false;
                menuHandler.body.enabled = menuHandler.visible;
                menuHandler.body.texture = (null);
            }
            else
            {
                menuHandler.header.enabled = menuHandler.visible;
                menuHandler.footer.enabled = menuHandler.visible;
                menuHandler.body.enabled = menuHandler.visible;
            }
            if (menuHandler.icon)
            {
                menuHandler.icon.enabled = menuHandler.visible;
            }
            if (menuHandler.evaluate)
            {
                menuHandler.evaluate.enabled = menuHandler.visible;
            }
            float maxtextWidth = 0;
            float measureSize = 0f;
            int i = 0;

            while (i < menuHandler.items.Length)
            {
                // Tracks the widest label so the menu can be widened to fit it.
                if (!(maxtextWidth >= menuHandler.items[i].textRect.width))
                {
                    maxtextWidth = menuHandler.items[i].textRect.width;
                }
                GUIText label = ((GUIText)(menuHandler.items[i].GetComponent(typeof(GUIText))));
                GUITexture icon = ((GUITexture)(menuHandler.items[i].GetComponent(typeof(GUITexture))));
                icon.enabled = menuHandler.visible;
                float distance = 0.1f;
                Vector3 itemPosition = menuHandler.items[i].gameObject.transform.localPosition;
                itemPosition.z = distance;
                menuHandler.items[i].gameObject.transform.localPosition = itemPosition;
                measureSize = menuHandler.iconSize * kGlobals.skinSize;
                // The selected type's item gets a bold label, and its icon is scaled by
                // scaleMultiplier.
                if (selectedTypeID == ((IconHandler)(menuHandler.items[i].GetComponent(typeof(IconHandler)))).atomContainerTypeID)
                {
                    label.fontStyle = FontStyle.Bold;
                    measureSize *= menuHandler.scaleMultiplier;
                }
                else
                {
                    label.fontStyle = FontStyle.Normal;
                }
                label.text = ((IconHandler)(menuHandler.items[i].GetComponent(typeof(IconHandler)))).label;
                // Labels sit on the header's centre line, half a margin below it, then one icon
                // space and one label height lower for each row.
                label.pixelOffset = new Vector2(menuHandler.header.pixelInset.x + menuHandler.header.pixelInset.width / 2, (menuHandler.header.pixelInset.y - menuHandler.verticalMargin * kGlobals.skinSize * 0.5f - (i + 1) * menuHandler.iconSpace * kGlobals.skinSize - i * menuHandler.labelHeight * kGlobals.skinSize));
                label.material.color = menuHandler.fontColor;
                label.fontSize = (menuHandler.fontSize);
                label.enabled = (menuHandler.visible);
                Rect iconInset = icon.pixelInset;
                // A changed offset snaps the icons to their rows; otherwise they ease toward them
                // at rate deltaTime * 10, as their width and height do toward measureSize.
                if (lastVerticalOffset != verticalOffsetScaled)
                {
                    // The row's top is moved down by half of the space left in the row once the
                    // icon size and margin are removed, so a smaller icon sits lower.
                    iconInset.y = ((((verticalOffsetScaled * -1) - menuHandler.header.pixelInset.height - (i + 1) * menuHandler.iconSpace * kGlobals.skinSize - i * menuHandler.labelHeight * kGlobals.skinSize + (menuHandler.iconSpace * kGlobals.skinSize - measureSize - menuHandler.verticalMargin * kGlobals.skinSize) / 2)));
                }
                else
                {
                    iconInset.y = ((Mathf.Lerp(icon.pixelInset.y, (((verticalOffsetScaled * -1) - menuHandler.header.pixelInset.height - (i + 1) * menuHandler.iconSpace * kGlobals.skinSize - i * menuHandler.labelHeight * kGlobals.skinSize + (menuHandler.iconSpace * kGlobals.skinSize - measureSize - menuHandler.verticalMargin * kGlobals.skinSize) / 2)), Time.deltaTime * 10)));
                }
                iconInset.width = (Mathf.Lerp(icon.pixelInset.width, measureSize, Time.deltaTime * 10));
                iconInset.height = (Mathf.Lerp(icon.pixelInset.height, measureSize, Time.deltaTime * 10));
                icon.pixelInset = iconInset;
                ++i;
            }
            // The menu is at least 125 skin-scaled pixels wide, or the widest label plus
            // horizontalMargin if that is more.
            float menuWidth = Mathf.Max(125 * kGlobals.skinSize, maxtextWidth + menuHandler.horizontalMargin * kGlobals.skinSize);
            Rect headerInset = menuHandler.header.pixelInset;
            Rect footerInset = menuHandler.footer.pixelInset;
            bodyInset = menuHandler.body.pixelInset;
            headerInset.width = (menuWidth);
            footerInset.width = (menuWidth);
            bodyInset.width = (menuWidth);
            // Stored after this frame's icons have used the previous value, so the next call can
            // detect a change.
            lastVerticalOffset = verticalOffsetScaled;
            headerInset.x = ((menuHandler.horizontalOffset * kGlobals.skinSize));
            // Stacks the header, body and footer downward from the top edge, each panel's y being
            // its bottom.
            headerInset.y = (((verticalOffsetScaled * -1) - headerInset.height));
            bodyInset.x = ((menuHandler.horizontalOffset * kGlobals.skinSize));
            bodyInset.y = (((verticalOffsetScaled * -1) - headerInset.height - bodyInset.height));
            footerInset.x = ((menuHandler.horizontalOffset * kGlobals.skinSize));
            footerInset.y = (((verticalOffsetScaled * -1) - headerInset.height - bodyInset.height - footerInset.height));
            menuHandler.header.pixelInset = headerInset;
            menuHandler.body.pixelInset = bodyInset;
            menuHandler.footer.pixelInset = footerInset;
            for (i = 0; i < menuHandler.items.Length; i++)
            {
                {
                    GUITexture icon = ((GUITexture)(menuHandler.items[i].GetComponent(typeof(GUITexture))));
                    Rect iconInset = icon.pixelInset;
                    // Centres each icon on the header, then shifts it left by iconSize / 70 *
                    // shadowSize; iconSize 70 with shadowSize 6 moves it 6 pixels. This runs after
                    // the loop, so it uses this frame's header width.
                    iconInset.x = (menuHandler.horizontalOffset * kGlobals.skinSize + menuHandler.header.pixelInset.width / 2 - icon.pixelInset.width / 2 - menuHandler.iconSize / 70 * shadowSize);
                    icon.pixelInset = iconInset;
                }
            }
            float menuHeight = menuHandler.header.pixelInset.height + menuHandler.body.pixelInset.height + menuHandler.footer.pixelInset.height;
            // Converted to bottom-up screen space to match Input.mousePosition, then grown by
            // windowRectBorder on each side.
            windowRect = new Rect((menuHandler.horizontalOffset * kGlobals.skinSize), (Screen.height - menuHeight - menuHandler.verticalOffset), (menuHandler.header.pixelInset.width), (menuHeight));
            windowRect.x = (windowRect.x - windowRectBorder);
            windowRect.y = (windowRect.y - windowRectBorder);
            windowRect.width = (windowRect.width + windowRectBorder * 2);
            windowRect.height = (windowRect.height + windowRectBorder * 2);
        }
        else
        {
            // In edit mode there is no easing and no windowRect, only visibility and icons at
            // their unscaled target size.
            menuHandler.header.enabled = menuHandler.visible;
            menuHandler.footer.enabled = menuHandler.visible;
            menuHandler.body.enabled = menuHandler.visible;
            for (int i = 0; i < menuHandler.items.Length; i++)
            {
                {
                    GUIText label = ((GUIText)(menuHandler.items[i].GetComponent(typeof(GUIText))));
                    GUITexture icon = ((GUITexture)(menuHandler.items[i].GetComponent(typeof(GUITexture))));
                    icon.enabled = menuHandler.visible;
                    float distance = 0.1f;
                    Vector3 itemPosition = menuHandler.items[i].gameObject.transform.localPosition;
                    itemPosition.z = distance;
                    menuHandler.items[i].gameObject.transform.localPosition = itemPosition;
                    label.text = ((IconHandler)(menuHandler.items[i].GetComponent(typeof(IconHandler)))).label;
                    label.pixelOffset = new Vector2(menuHandler.header.pixelInset.x + menuHandler.header.pixelInset.width / 2, (icon.pixelInset.y));
                    label.fontSize = (menuHandler.fontSize);
                    Rect iconInset = icon.pixelInset;
                    iconInset.width = ((menuHandler.iconSize * kGlobals.skinSize));
                    iconInset.height = ((menuHandler.iconSize * kGlobals.skinSize));
                    icon.pixelInset = iconInset;
                }
            }
        }
    }

    /// <summary>
    /// Returns the alpha of the first cursor renderer that has a material, or 0 when there is none,
    /// in which case Update keeps treating the cursor as hidden.
    /// </summary>
    public virtual float GetCursorAlpha()
    {
        for (int i = 0; i < cursorRenderers.Length; i++)
        {
            if (cursorRenderers[i] && cursorRenderers[i].material)
            {
                return cursorRenderers[i].material.color.a;
            }
        }
        return 0;
    }

    public virtual void OnReady()
    {
    }

    /// <summary>
    /// Until ready is set, only the GUI skin is assigned. After that, each call copies textures and
    /// sizes from named skin styles onto the menu, the result icon and the cursor, and creates the
    /// icon and window GUITexture objects if they are missing.
    /// </summary>
    public virtual void OnGUI()
    {
        if (Application.isPlaying)
        {
            GUI.skin = (kService.skinManager.GetCurrentGUISkin());
            if (ready)
            {
                if (Application.isPlaying)
                {
                    // Heights are captured once, while the zero set in Awake is still there, and
                    // are later scaled from these originals, so repeated calls do not compound
                    // skinSize.
                    if (menuHandler.originalFooterHeight == 0 && menuHandler.footer)
                    {
                        menuHandler.originalFooterHeight = menuHandler.footer.pixelInset.height;
                    }
                    if (menuHandler.originalHeaderHeight == 0 && menuHandler.header)
                    {
                        menuHandler.originalHeaderHeight = menuHandler.header.pixelInset.height;
                    }
                }
                GUIStyle windowStyle = GUI.skin.FindStyle("Window With Header And Footer");
                GUIStyle iconStyle = GUI.skin.FindStyle("Chem Game Icon");
                GUIStyle evaluateCorrectStyle = GUI.skin.FindStyle("Quiz Game Score Icon Correct");
                GUIStyle evaluateWrongStyle = GUI.skin.FindStyle("Quiz Game Score Icon Wrong");
                if (!menuHandler.icon)
                {
                    // A missing header icon is created as a new object beside the header, sharing
                    // its parent and position.
                    GameObject iconObject = new GameObject("ChemGameIcon");
                    iconObject.transform.parent = menuHandler.header.transform.parent;
                    iconObject.transform.position = menuHandler.header.transform.position;
                    menuHandler.icon = ((GUITexture)(iconObject.AddComponent(typeof(GUITexture))));
                }
                if (iconStyle != null && menuHandler.icon)
                {
                    if (iconStyle.normal.background)
                    {
                        menuHandler.icon.texture = (iconStyle.normal.background);
                    }
                    Rect iconInset = menuHandler.icon.pixelInset;
                    iconInset.width = (iconStyle.fixedWidth);
                    iconInset.height = (iconStyle.fixedHeight);
                    // Centres the icon on the header and lowers it by iconOffset skin-scaled
                    // pixels.
                    iconInset.x = (menuHandler.header.pixelInset.x + menuHandler.header.pixelInset.width * 0.5f - iconInset.width * 0.5f);
                    iconInset.y = (menuHandler.header.pixelInset.y + menuHandler.header.pixelInset.height * 0.5f - iconInset.height * 0.5f - menuHandler.iconOffset * kGlobals.skinSize);
                    menuHandler.icon.pixelInset = iconInset;
                }
                // Both result styles must exist; the correct style's fixed size is used for either
                // texture, which is centred in the footer.
                if (evaluateCorrectStyle != null && evaluateWrongStyle != null && menuHandler.evaluate)
                {
                    if (evaluateCorrectStyle.normal.background)
                    {
                        textureEvaluateCorrect = evaluateCorrectStyle.normal.background;
                    }
                    if (evaluateWrongStyle.normal.background)
                    {
                        textureEvaluateWrong = evaluateWrongStyle.normal.background;
                    }
                    Rect evaluateInset = menuHandler.evaluate.pixelInset;
                    evaluateInset.width = (evaluateCorrectStyle.fixedWidth);
                    evaluateInset.height = (evaluateCorrectStyle.fixedHeight);
                    evaluateInset.x = (menuHandler.footer.pixelInset.x + menuHandler.header.pixelInset.width * 0.5f - evaluateInset.width * 0.5f);
                    evaluateInset.y = (menuHandler.footer.pixelInset.y + (menuHandler.footer.pixelInset.height - evaluateInset.height) * 0.5f);
                    menuHandler.evaluate.pixelInset = evaluateInset;
                }
                if (windowStyle != null && menuHandler.header)
                {
                    if (!menuHandler.window)
                    {
                        GameObject windowObject = new GameObject("ChemGameWindow");
                        windowObject.transform.parent = menuHandler.header.transform.parent;
                        windowObject.transform.position = menuHandler.header.transform.position;
                        menuHandler.window = ((GUITexture)(windowObject.AddComponent(typeof(GUITexture))));
                    }
                    if (windowStyle.normal.background)
                    {
                        menuHandler.window.texture = (windowStyle.normal.background);
                    }
                    RectOffset border = new RectOffset(windowStyle.border.left, windowStyle.border.right, windowStyle.border.top, windowStyle.border.bottom);
                    menuHandler.window.border = (border);
                    Rect windowInset = menuHandler.window.pixelInset;
                    // The window spans from the footer's bottom to the top of the header.
                    windowInset.x = (menuHandler.footer.pixelInset.x);
                    windowInset.y = (menuHandler.footer.pixelInset.y);
                    windowInset.width = (menuHandler.header.pixelInset.width);
                    windowInset.height = ((menuHandler.header.pixelInset.height + menuHandler.body.pixelInset.height + menuHandler.footer.pixelInset.height));
                    menuHandler.window.pixelInset = windowInset;
                }
                if (menuHandler.header)
                {
                    Rect headerInset = menuHandler.header.pixelInset;
                    // Header and footer heights are re-derived from the captured originals times
                    // skinSize on every pass.
                    headerInset.height = (menuHandler.originalHeaderHeight * kGlobals.skinSize);
                    menuHandler.header.pixelInset = headerInset;
                }
                if (menuHandler.footer)
                {
                    Rect footerInset = menuHandler.footer.pixelInset;
                    footerInset.height = (menuHandler.originalFooterHeight * kGlobals.skinSize);
                    menuHandler.footer.pixelInset = footerInset;
                }
                GUIStyle brush = GUI.skin.FindStyle("Chem Game Brush");
                GUIStyle brushColor = GUI.skin.FindStyle("Chem Game Brush Color");
                GUIStyle fontStyle = GUI.skin.FindStyle("Chem Game Label");
                if (brush != null && cursorObjBrush && cursorObjBrush.material && brush.normal.background)
                {
                    cursorObjBrush.material.mainTexture = (brush.normal.background);
                }
                if (brushColor != null && cursorObjColor && cursorObjColor.material && brushColor.normal.background)
                {
                    cursorObjColor.material.mainTexture = (brushColor.normal.background);
                }
                // A label style whose text colour is clear is treated as absent, and the current
                // font colour and size are kept.
                if (fontStyle != null && fontStyle.normal.textColor != Color.clear)
                {
                    menuHandler.fontColor = fontStyle.normal.textColor;
                    menuHandler.fontSize = fontStyle.fontSize;
                }
            }
        }
    }

    /// <summary>
    /// ResetGame runs again inside StartGame, which sets isPlaying first, so the atoms end up empty
    /// and ready for a new round.
    /// </summary>
    public virtual void OnEvaluateRestartClicked()
    {
        ResetGame();
        StartGame();
    }

    /// <summary>
    /// Play mode runs the game loop; edit mode instead rebuilds any type whose update flag is set
    /// from the objects under atomsParent and textsParent.
    /// </summary>
    public virtual void Update()
    {
        AtomContainerClass newAtom = null;
        if (Application.isPlaying)
        {
            // The strings are re-read every frame, so a language change takes effect at once.
            if (kData.language.dataXML != null)
            {
                string hibas = kData.language.dataXML.children[XMLChildNum].attributes["hibas"];
                string helyes = kData.language.dataXML.children[XMLChildNum].attributes["helyes"];
                string vege = kData.language.dataXML.children[XMLChildNum].attributes["vege"];
                if (k.data.IsRightToLeft())
                {
                    sHibas = (kConverter.TextToRTL(hibas, GetType().Name + hibas));
                    sHelyes = (kConverter.TextToRTL(helyes, GetType().Name + helyes));
                    sVege = (kConverter.TextToRTL(vege, GetType().Name + vege));
                }
                else
                {
                    sHibas = hibas;
                    sHelyes = helyes;
                    sVege = vege;
                }
            }
            // Flags are handled in the order reset, play, stop, end; if play and stop arrive in
            // the same frame, stop runs last and wins.
            if (controls.reset)
            {
                ResetGame();
                controls.reset = false;
            }
            if (controls.play)
            {
                StartGame();
                controls.play = false;
            }
            if (controls.stop)
            {
                StopGame();
                controls.stop = false;
            }
            // end is handled, and cleared, only while a game runs; if it is set earlier, it ends
            // the next game in the same Update that starts it.
            if (controls.end && isPlaying)
            {
                DoEndGame();
                controls.end = false;
            }
            // DoEndGame clears isPlaying, so this fires once; with no atoms, atomCount and
            // revealedCount are both 0, and a started game ends at once.
            if (revealedCount == atomCount && isPlaying)
            {
                DoEndGame();
            }
            if (gameCamera)
            {
                if (windowRect.Contains(Input.mousePosition))
                {
                    gameCamera.freezed = true;
                }
                else
                {
                    gameCamera.freezed = false;
                }
            }
            // Plays the blink for the last clicked atom, using the right curve and speed when it
            // matched and the wrong ones otherwise.
            if (animatedAtom != null && animatedAtom.atomObj && animatedAtom.textObj)
            {
                float threshold = 0.001f;
                float speed = 0f;
                AnimationCurve curve = null;
                if (animatedAtom.revealed)
                {
                    speed = blinkSpeedRight;
                    curve = blinkCurveRight;
                }
                else
                {
                    speed = blinkSpeedWrong;
                    curve = blinkCurveWrong;
                }
                float fill = curve.Evaluate((Time.time - blinkStart) * speed);
                (animatedAtom.atomObj.renderer.material).SetFloat("_Fill", fill);
                if (animatedAtom.rodObj)
                {
                    (animatedAtom.rodObj.renderer.material).SetFloat("_Fill", fill);
                }
                // The blink ends once the scaled time passes 0.999: after about 1 second at
                // blinkSpeedRight 1, or about 0.333 seconds at blinkSpeedWrong 3.
                if (!((Time.time - blinkStart) * speed <= 1 - threshold))
                {
                    // A matched atom is left fully filled, with its label shown if showTextInGame
                    // is set; an unmatched one keeps the curve's last value.
                    if (animatedAtom.revealed)
                    {
                        if (showTextInGame)
                        {
                            animatedAtom.textObj.renderer.enabled = true;
                        }
                        (animatedAtom.atomObj.renderer.material).SetFloat("_Fill", 1);
                        if (animatedAtom.rodObj)
                        {
                            (animatedAtom.rodObj.renderer.material).SetFloat("_Fill", 1);
                        }
                        animatedAtom = null;
                    }
                    else
                    {
                        animatedAtom = null;
                    }
                }
            }
            // Layout and camera upkeep run every play-mode frame, whether or not a game is
            // running.
            RefreshMenu();
            UpdateCameras();
            if (isPlaying)
            {
                UpdateClickHandler();
                // This local shadows the field, which still holds last frame's value for the
                // comparison below.
                bool receiveClick = k.input.IsMouseFree((new FreeExclude[]{FreeExclude.GUIElement})) && k.input.IsTouchFree((new FreeExclude[]{FreeExclude.GUIElement}));
                if (this.receiveClick != receiveClick)
                {
                    // The cursor is shown only on the change to free, and only if it was fully
                    // hidden.
                    if (receiveClick && GetCursorAlpha() == 0)
                    {
                        SetCursorAlpha(1);
                    }
                    if (!receiveClick)
                    {
                        SetCursorAlpha(0);
                    }
                    this.receiveClick = receiveClick;
                }
            }
        }
        else
        {
            // Each type with update set is rebuilt once, and then its flag is cleared.
            for (int cti = 0; cti < gameData.Length; cti++)
            {
                if (gameData[cti].update)
                {
                    RefreshMenu();
                    // GetComponentsInChildren includes atomsParent itself and all its descendants,
                    // so the parent check keeps only direct children whose name contains the
                    // type's name; a child whose name contains several type names joins each of
                    // those types.
                    Transform[] children = (Transform[])atomsParent.GetComponentsInChildren(typeof(Transform));
                    gameData[cti].atoms = new AtomContainerClass[]{};
                    for (int childIndex = 0; childIndex < children.Length; childIndex++)
                    {
                        if (children[childIndex].parent == atomsParent.transform && children[childIndex].name.IndexOf(gameData[cti].name, 0) != -1)
                        {
                            newAtom = new AtomContainerClass();
                            newAtom.typeID = cti;
                            newAtom.atomObj = children[childIndex].gameObject;
                            Transform[] atomParts = (Transform[])children[childIndex].gameObject.GetComponentsInChildren(typeof(Transform));
                            for (int i = 0; i < atomParts.Length; i++)
                            {
                                // The first direct child of the atom becomes its rod.
                                if (atomParts[i].parent == children[childIndex] && !newAtom.rodObj)
                                {
                                    newAtom.rodObj = atomParts[i].gameObject;
                                }
                            }
                            Transform[] texts = (Transform[])textsParent.GetComponentsInChildren(typeof(Transform));
                            for (int i = 0; i < texts.Length; i++)
                            {
                                if (texts[i].parent == textsParent.transform)
                                {
                                    // A label belongs to the atom when its distance is below the
                                    // atom's bounds height; when several qualify, the last one
                                    // found wins.
                                    if (!(Vector3.Distance(texts[i].position, newAtom.atomObj.transform.position) >= newAtom.atomObj.renderer.bounds.size.y))
                                    {
                                        newAtom.textObj = texts[i].gameObject;
                                    }
                                }
                            }
                            gameData[cti].atoms = ((AtomContainerClass[])(RuntimeServices.AddArrays(typeof(AtomContainerClass), gameData[cti].atoms, new AtomContainerClass[]{newAtom})));
                            // The type's colour is taken from the shared material of the last atom
                            // added.
                            gameData[cti].color = newAtom.atomObj.renderer.sharedMaterial.color;
                        }
                    }
                    // The type's icon handler receives its colour, its type index and this
                    // component.
                    gameData[cti].iconHandler.color = gameData[cti].color;
                    gameData[cti].iconHandler.atomContainerTypeID = cti;
                    gameData[cti].iconHandler.logic = this;
                    gameData[cti].update = false;
                }
            }
        }
    }

    /// <summary>
    /// Finds, once, the first Camera under gameCamera other than its own, and keeps its field of
    /// view equal to the game camera's. If gameCamera is unset, it is fetched through
    /// k.cameraManager.GetCurrentCamera() instead, and the search waits for a later call.
    /// </summary>
    public virtual void UpdateCameras()
    {
        if (gameCamera)
        {
            if (!cursorCamera)
            {
                Component[] cameras = gameCamera.gameObject.GetComponentsInChildren(typeof(Camera));
                int i = 0;

                for (int count = cameras.Length; i < count; ++i)
                {
                    // GetComponentsInChildren includes gameCamera's own object, so its camera is
                    // skipped.
                    if ((Camera)cameras[i] != gameCamera.camera)
                    {
                        cursorCamera = (Camera)cameras[i];
                        break;
                    }
                }
            }
        }
        else
        {
            gameCamera = k.cameraManager.GetCurrentCamera();
        }
        if (gameCamera && cursorCamera)
        {
            cursorCamera.fieldOfView = (gameCamera.camera.fieldOfView);
        }
    }
}
