/*
 * Captures the current camera's view into an offscreen render texture, encodes it as PNG and sends
 * it on together with a hand-built JSON description of an exercise. OnScreenshotModeEnabled sets
 * the drop type and, for quizzes, copies the question from the scene's WindowQuiz windows. It then
 * calls Shot, which starts one of two coroutines. A plain screenshot gets two renders whose alpha
 * mask is softened by the Scanline/Rotate90 pipeline, while exercise types get a single render
 * plus the state string from CreateExerciseStateData. SendPNG reads the shared type and stateData
 * fields, so the state must be built before it runs. SendBoardGameDatas sends board game state
 * with no image.
 */
using System;
using System.Collections;
using System.Globalization;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/ImageDrop")]
public class kImageDrop : kAsset
{
    /// <summary>
    /// Multiplier on the 980x610 capture size, so 2 gives a 1960x1220 render texture.
    /// </summary>
    public int supersize = 1;

    private Material material1;
    private Material material2;

    /// <summary>
    /// Alpha threshold: a change of more than 100 between neighbouring pixels counts as an edge in
    /// Scanline.
    /// </summary>
    private float tempTime;
    private int sshotnum = 0;

    private bool shotFinished;

    private int sum = 0;
    /// <summary>
    /// Working width and height of the pixel array being processed. Rotate90 swaps them, so they
    /// are only valid for the array most recently returned.
    /// </summary>
    private int cw;
    private int ch;
    /// <summary>
    /// Scanline run state: -1 means no run is open, and 0 or more is the index of the last pixel
    /// stored in pos. Because it is a field, a run still open when one Scanline call ends carries
    /// into the next call, and its starting value of 0 means the first call begins in the
    /// run-extending branch.
    /// </summary>
    private int threshold = 100;
    /// <summary>
    /// Upper bound on the length of one softened run and the size of Scanline's pos buffer. It is
    /// recomputed per shot as half of width plus height.
    /// </summary>
    private int maxAA = 1000;

    /// <summary>
    /// Chooses between the screenshot path and the exercise paths. It is set from
    /// OnScreenshotModeEnabled's first parameter and also drives SendPNG and the text manager's
    /// colour restore.
    /// </summary>
    private ImageDropType type = ImageDropType.Screenshot;
    /// <summary>
    /// Exercise or board game description built as a raw string. It is consumed base64-encoded by
    /// SendPNG or SendBoardGameDatas.
    /// </summary>
    private string stateData = string.Empty;

    /// <summary>
    /// Filled once in Awake, so quiz windows created after Awake are not seen by the quiz or board
    /// game code.
    /// </summary>
    private WindowQuiz[] windowQuiz = new WindowQuiz[0];
    private string quizQuestion;
    private string[] quizAnswers;
    private int[] quizCorrectAnswer = new int[0];

    public virtual void Awake()
    {
        // The shaders are looked up by name at runtime, so both must be included in the build for
        // Shader.Find to return them.
        material1 = new Material(Shader.Find("compose-screenshot 1"));
        material2 = new Material(Shader.Find("compose-screenshot 2"));
        windowQuiz = (WindowQuiz[])FindObjectsOfType(typeof(WindowQuiz));
    }

    /// <summary>
    /// Screenshot goes to the two-pass capture with alpha smoothing. Every other type goes to the
    /// single-pass capture that also builds exercise state.
    /// </summary>
    private void Shot()
    {
        if (type != ImageDropType.Screenshot)
            StartCoroutine(DoExerciseShot());
        else
            StartCoroutine(DoScreenShot());
    }

    public virtual IEnumerator DoScreenShot()
    {
        // The frame has to finish rendering before the camera is redrawn into a texture.
        // Everything after this yield runs within that single frame.
        yield return new WaitForEndOfFrame();

        shotFinished = false;
        // The game is frozen while capturing. The coroutine sets the time scale back to exactly 1
        // at the end rather than to whatever it was before.
        Time.timeScale = 0;

        var tempRen = new RenderTexture(980 * supersize, 610 * supersize, 24);
        var cam = (Camera)k.cameraManager.GetCurrentCamera().gameObject.GetComponent(typeof(Camera));
        // The camera is disabled so it only draws on the explicit Render calls below and not into
        // the screen as well.
        cam.enabled = false;

        var tempClearFlags = cam.clearFlags;
        var tempBgColor = cam.backgroundColor;
        // When the camera shows a background texture, the first render clears to a solid colour
        // instead. Its alpha is then used later as the mask that separates drawn content from
        // background.
        var hasBackground = k.cameraManager.GetCurrentCamera().backgroundTexture ? true : false;
        if (hasBackground)
            cam.clearFlags = CameraClearFlags.SolidColor;

        cam.targetTexture = tempRen;
        // ReadPixels copies from RenderTexture.active, so the target has to be made active before
        // each read.
        RenderTexture.active = tempRen;

        // A temporary post-process component whose material is swapped between the two renders. It
        // is destroyed once both reads are done.
        var sp = cam.gameObject.AddComponent<ScreenshotPost>();

        sp.material = material1;
        cam.backgroundColor = Color.magenta;
        // First pass: material1 with a magenta clear. This read is used only for its alpha
        // channel.
        cam.Render();

        var sshot0 = new Texture2D(tempRen.width, tempRen.height);
        sshot0.ReadPixels(new Rect(0, 0, tempRen.width, tempRen.height), 0, 0);
        sshot0.Apply();

        sp.material = material2;
        cam.backgroundColor = new Color(0.5f, 0.5f, 0.5f, 1);
        RenderTexture.active = tempRen;
        cam.Render();
        // Second pass: material2 with a mid-grey clear, after which the texture is run through
        // material2 again in place. This read supplies the colours that get sent.
        Graphics.Blit(tempRen, tempRen, material2);

        var sshot = new Texture2D(tempRen.width, tempRen.height);
        sshot.ReadPixels(new Rect(0, 0, tempRen.width, tempRen.height), 0, 0);
        sshot.Apply();

        //hack for background
        var c0 = sshot0.GetPixels32();
        var c1 = sshot.GetPixels32();
        // Combines the two passes pixel by pixel. With a background, the colour comes from the
        // second pass and the alpha from the first. Without one, every pixel is forced opaque.
        for (var i = 0; i < c1.Length; i++)
        {
            if (hasBackground)
                c1[i].a = c0[i].a;
            else
                c1[i].a = 255;
        }
        sshot.SetPixels32(c1);
        //end hack

        cw = tempRen.width;
        ch = tempRen.height;
        // With supersize 1 this gives (980 + 610) / 2 = 795 as the longest softened run.
        maxAA = (int)(0.5f * (cw + ch));
        var p = sshot.GetPixels32();
        var pn = sshot.GetPixels32();

        // Five Scanline passes separated by four 90-degree rotations soften alpha edges along rows
        // in all four orientations. The fifth pass repeats the original one. Four rotations return
        // the array to its starting orientation, and cw and ch to their original values, so it can
        // be loaded into a cw by ch texture.
        pn = Scanline(Rotate90(Scanline(Rotate90(Scanline(Rotate90(Scanline(Rotate90(Scanline(p)))))))));

        var aa = new Texture2D(cw, ch);
        aa.SetPixels32(pn);
        aa.Apply();
        SendPNG(aa);

        // Restores the camera and clean-up. The clear flags and background colour saved before the
        // renders are put back last.
        cam.enabled = true;
        Destroy(sp);
        cam.targetTexture = null;
        RenderTexture.active = null;
        cam.ResetAspect();
        Destroy(tempRen);
        Destroy(sshot0);
        Destroy(sshot);
        Destroy(aa);
        cam.clearFlags = tempClearFlags;
        cam.backgroundColor = tempBgColor;

        Time.timeScale = 1;
        k.textManager.SetOriginalColors(type);
    }

    public virtual IEnumerator DoExerciseShot()
    {
        yield return new WaitForEndOfFrame();

        shotFinished = false;
        Time.timeScale = 0;

        // ARGB32 at the quality setting's anti-aliasing level. The pixels are read into an RGB24
        // texture without mipmaps, so this image carries no alpha.
        var tempRen32 = new RenderTexture(980 * supersize, 610 * supersize, 24, RenderTextureFormat.ARGB32);
        tempRen32.antiAliasing = QualitySettings.antiAliasing;
        var cam = (Camera)k.cameraManager.GetCurrentCamera().gameObject.GetComponent(typeof(Camera));
        var sshot24 = new Texture2D(tempRen32.width, tempRen32.height, TextureFormat.RGB24, false);

        cam.enabled = false;
        cam.targetTexture = tempRen32;
        RenderTexture.active = tempRen32;
        cam.Render();
        sshot24.ReadPixels(new Rect(0, 0, tempRen32.width, tempRen32.height), 0, 0);
        sshot24.Apply();

        // The state string must be built before SendPNG, which reads stateData.
        if (type != ImageDropType.Screenshot)
            CreateExerciseStateData();

        SendPNG(sshot24);

        cam.enabled = true;
        cam.targetTexture = null;
        RenderTexture.active = null;
        cam.ResetAspect();
        Destroy(tempRen32);
        Destroy(sshot24);

        Time.timeScale = 1;
        k.textManager.SetOriginalColors(type);
    }

    private void SendPNG(Texture2D sshot)
    {
        // PNG-encodes the captured texture. Screenshot sends it as base64 with the current
        // button's text. Exercise types instead send an image (Text and Quiz only), a type keyword
        // and the state data.
        var data = sshot.EncodeToPNG();

        if (type == ImageDropType.Screenshot)
        {
            k.mozaBookJsonInspector.AddImageDropFunction(
                System.Convert.ToBase64String(data),
                k.controlButtons.GetCurrentButton().text
            );
        }
        else
        {
            string image = null;
            string exerciseType = null;

            // Hint and Info leave image null, so for those types only the state data carries
            // content.
            switch (type)
            {
                case ImageDropType.Text:
                case ImageDropType.Quiz:
                    image = System.Convert.ToBase64String(data);
                    break;
            }

            switch (type)
            {
                case ImageDropType.Text:
                    exerciseType = "matching";
                    break;
                case ImageDropType.Hint:
                    exerciseType = "pair";
                    break;
                case ImageDropType.Quiz:
                    exerciseType = "quiz";
                    break;
                case ImageDropType.Info:
                    exerciseType = "completion";
                    break;
            }

            // The state string goes through SwapBrackets before base64 encoding. The board game
            // path encodes its string without that step.
            k.mozaBookJsonInspector.AddExerciseDropFunction(
                image, exerciseType, kConverter.EncodeBase64(kConverter.SwapBrackets(stateData)), string.Empty
            );
        }

        k.service.SendMsgToMozaBook();
    }

    public virtual void SendBoardGameDatas()
    {
        // Sends board game state with no image and no exercise type. The "boardgame" marker goes
        // in the last argument instead.
        k.mozaBookJsonInspector.AddExerciseDropFunction(
            string.Empty,
            string.Empty,
            kConverter.EncodeBase64(CreateBoardGameStateData()),
            "boardgame"
        );

        k.service.SendMsgToMozaBook();
    }

    /// <summary>
    /// Softens alpha edges along rows of a cw-wide pixel array. i11 is the next pixel, and i00 and
    /// i22 are the pixels one row above and below, clamped to the array. A run starts where alpha
    /// drops by more than threshold to the next pixel and also differs sharply vertically. It grows
    /// while pixels keep a vertical edge and no horizontal jump. It is flushed when it is full,
    /// hits a horizontal jump, or loses the vertical edge. Detection reads the input p, while
    /// colour copies read the output p1, which earlier flushes may have changed.
    /// </summary>
    private Color32[] Scanline(Color32[] p)
    {
        var p1 = new Color32[p.Length];
        var pos = new int[maxAA];
        // Output starts as a copy of the input, so pixels outside any run pass through unchanged.
        for (var i = 0; i < p1.Length; i++) p1[i] = p[i];
        for (var i = 0; i < p.Length; i++)
        {
            var i11 = Mathf.Min(i + 1, p.Length - 1);
            var i00 = Mathf.Max(0, i - cw);
            var i22 = Mathf.Min(i + cw, p.Length - 1);

            if (sum == -1)
            {
                if (p[i].a > p[i11].a && Mathf.Abs(p[i].a - p[i11].a) > threshold)
                {
                    if (Mathf.Abs(p[i].a - p[i00].a) > threshold || Mathf.Abs(p[i].a - p[i22].a) > threshold)
                    {
                        sum = 0;
                        pos[sum] = i;
                    }
                }
            }
            else if (sum == maxAA - 1 || (Mathf.Abs(p[i].a - p[i11].a) > threshold) || ((Mathf.Abs(p[i].a - p[i00].a) <= threshold) && (Mathf.Abs(p[i].a - p[i22].a) <= threshold)))
            {
                // Flush of a run of sum + 1 pixels. pos[0] is left untouched. Each later pixel
                // takes RGB from whichever vertical neighbour is more opaque, and its alpha is
                // raised to a ramp that falls from near 255 to 0. For example, with sum = 4 the
                // ramp values for l = 1 to 4 are 192, 128, 64 and 0. A pixel's alpha is only ever
                // raised, never lowered.
                for (var l = 1; l < sum + 1; l++)
                {
                    float f = l;
                    float fmax = sum;
                    var i0 = Mathf.Max(0, pos[l] - cw);
                    var i2 = Mathf.Min(pos[l] + cw, p.Length - 1);
                    if (p1[i0].a > p1[i2].a)
                    {
                        p1[pos[l]].r = p1[i0].r;
                        p1[pos[l]].g = p1[i0].g;
                        p1[pos[l]].b = p1[i0].b;
                    }
                    else
                    {
                        p1[pos[l]].r = p1[i2].r;
                        p1[pos[l]].g = p1[i2].g;
                        p1[pos[l]].b = p1[i2].b;
                    }
                    var b = (int)(f / fmax * 255);
                    p1[pos[l]].a = (byte)Mathf.Max(p1[pos[l]].a, 255 - Mathf.Clamp(b, 0, 255));
                }
                sum = -1;
            }
            else
            {
                sum++;
                // Caps the run so pos never overflows. Reaching maxAA - 1 forces a flush on the
                // next pixel.
                sum = Mathf.Min(maxAA - 1, sum);
                pos[sum] = i;
            }
        }
        return p1;
    }

    /// <summary>
    /// Builds a ch-wide, cw-tall array in which output row x is input column cw-1-x, read top to
    /// bottom. For example, with cw = 3 and ch = 2 the output begins pn[2], pn[5], pn[1], pn[4]. cw
    /// and ch are then swapped to describe the new array.
    /// </summary>
    private Color32[] Rotate90(Color32[] pn)
    {
        var p1 = new Color32[pn.Length];
        var index = 0;
        for (var x = 0; x < cw; x++)
        {
            for (var y = 0; y < ch; y++)
            {
                var w = cw * y + cw - x - 1;
                p1[index] = pn[w];
                index++;
            }
        }
        var W = cw;
        cw = ch;
        ch = W;
        return p1;
    }

    /// <summary>
    /// True if at least one text is active, not fixed, more opaque than the fade threshold and
    /// positioned inside the 0..1 range on both axes. Unlike the Text exercise filter, it does not
    /// check GetStoredVisible.
    /// </summary>
    public virtual bool HasTextForExercise()
    {
        var found = false;
        foreach (var text2D in k.textManager.text2Ds)
        {
            var pos = text2D.GetGUITextComponent().transform.position;
            if (text2D.gameObject.activeInHierarchy && !text2D.@fixed && (text2D.GetGUITextComponent().material.color.a > kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD) && !(pos.x < 0 || pos.x > 1 || pos.y < 0 || pos.y > 1))
                found = true;
        }
        return found;
    }

    private void CreateExerciseStateData()
    {
        int j;
        int n;

        // The Hint exercise keeps at most 3 hint pairs plus 5 - 3 = 2 unpaired texts as
        // distractors.
        var desiredAnswerCount = 3;
        var desiredTotalAnswerCount = desiredAnswerCount + 2;

        LitJson.JsonData language = null;

        var counter = 0;

        // Text answers are collected separately because the answer count must be written before
        // them. The leading comma joins the answers to that count.
        var answersString = ",";
        var charDataString = "{";

        if (type == ImageDropType.Text)
        {
            charDataString += "\"exercise_title\":\"" + kConverter.ReplaceQuoteMarks(k.toolBar.GetTitleRawText()) + "\",";
            charDataString += "\"exercise_button\":\"" + kConverter.ReplaceQuoteMarks(k.controlButtons.GetCurrentButton().text) + "\",";

            charDataString += "\"question_text\":\"";
            // The question text is the "question" of the first entry under external/exercise whose
            // "type" is "Text". If there is no match, the field stays empty.
            if (kData.language.service != null && kJson.JsonContainsKey(kData.language.service, "external/exercise"))
            {
                language = kData.language.service["external"]["exercise"];
                for (j = 0; j < language.Count; j++)
                {
                    if (
                        kJson.JsonContainsKey(language[j], "type")
                        && kJson.JsonContainsKey(language[j], "question")
                        && kUtils.StringsEqual(kJson.JsonToString(language[j]["type"]), "Text")
                    )
                    {
                        charDataString += kJson.JsonToString(language[j]["question"]);
                        break;
                    }
                }
            }
            charDataString += "\",\"num_of_answers\":";

            foreach (var text2D in k.textManager.text2Ds)
            {
                var pos = text2D.GetGUITextComponent().transform.position;
                if (text2D.GetStoredVisible() && text2D.gameObject.activeInHierarchy && !text2D.@fixed && (text2D.GetGUITextComponent().material.color.a > kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD) && !(pos.x < 0 || pos.x > 1 || pos.y < 0 || pos.y > 1))
                {
                    Vector2 source = new Vector2(0, 0);
                    // Stretches the horizontal offset from the centre by the screen aspect divided
                    // by 1.6065574. For example, on 1920x1080 the factor is about 1.107, so x =
                    // 0.9 becomes about 0.943. Texts pushed outside 0..1 by this step are skipped
                    // below.
                    pos.x = 0.5f + (pos.x - 0.5f) * (Screen.width * 1.0f / (Screen.height * 1.0f) / 1.6065574f);
                    source.x = pos.x; source.y = pos.y;
                    // The pin defaults to the text's own position. If one of its lines belongs to
                    // this text's object, the viewport position of the last such line replaces it.
                    foreach (var line in text2D.lines)
                    {
                        if (line && line.@base.@object == text2D.gameObject)
                        {
                            source.x = k.cameraManager.GetCurrentCamera().GetComponent<Camera>().WorldToViewportPoint(line.transform.position).x;
                            source.y = k.cameraManager.GetCurrentCamera().GetComponent<Camera>().WorldToViewportPoint(line.transform.position).y;
                        }
                    }
                    if (!(pos.x < 0 || pos.x > 1))
                    {
                        answersString += "\"answer_" + counter + "\":{";
                        answersString += "\"text\":\"" + kConverter.ReplaceQuoteMarks(text2D.GetRawText()) + "\",";
                        // The invariant culture keeps a dot as the decimal separator whatever the
                        // device locale is. pin1 is the pin with y flipped to count from the top,
                        // and pin2 is the text's offset from the pin, so piny2 works out to
                        // source.y - pos.y.
                        answersString += "\"pinx1\":" + source.x.ToString(CultureInfo.InvariantCulture) + ",";
                        answersString += "\"piny1\":" + (1 - source.y).ToString(CultureInfo.InvariantCulture) + ",";
                        answersString += "\"pinx2\":" + (pos.x - source.x).ToString(CultureInfo.InvariantCulture) + ",";
                        answersString += "\"piny2\":" + (1 - pos.y - (1 - source.y)).ToString(CultureInfo.InvariantCulture);
                        answersString += "},";
                        counter++;
                    }
                }
            }
            // Drops the trailing comma left after the last answer.
            if (counter > 0)
                answersString = answersString.Remove(answersString.Length - 1);

            answersString += "}";

            // The count is spliced between the "num_of_answers": key and the answers block.
            stateData = charDataString + counter + answersString;
        }
        else if (type == ImageDropType.Hint)
        {
            charDataString += "\"exercise_title\":\"" + kConverter.ReplaceQuoteMarks(k.toolBar.GetTitleRawText()) + "\",";
            charDataString += "\"exercise_button\":\"" + kConverter.ReplaceQuoteMarks(k.controlButtons.GetCurrentButton().rawText) + "\",";

            charDataString += "\"question_text\":\"";
            if (kData.language.service != null && kJson.JsonContainsKey(kData.language.service, "external/exercise"))
            {
                language = kData.language.service["external"]["exercise"];
                for (j = 0; j < language.Count; j++)
                {
                    if (
                        kJson.JsonContainsKey(language[j], "type")
                        && kJson.JsonContainsKey(language[j], "question")
                        && kUtils.StringsEqual(kJson.JsonToString(language[j]["type"]), "Hint")
                    )
                    {
                        charDataString += kJson.JsonToString(language[j]["question"]);
                        break;
                    }
                }
            }
            charDataString += "\",";

            var hints = new string[] { };
            var hintedTexts = new string[] { };
            var unhintedTexts = new string[] { };

            // Splits visible texts into those with a hint, kept with their hints in two parallel
            // arrays, and those without one.
            for (n = 0; n < k.textManager.text2Ds.Length; n++)
            {
                var text2d = k.textManager.text2Ds[n];

                if (!text2d.GetStoredVisible())
                    continue;

                if (text2d.HasHint())
                {
                    hints = (string[])RuntimeServices.AddArrays(typeof(string), hints, new string[] { text2d.hint });
                    hintedTexts = (string[])RuntimeServices.AddArrays(typeof(string), hintedTexts, new string[] { text2d.GetRawText() });
                }
                else
                {
                    unhintedTexts = (string[])RuntimeServices.AddArrays(typeof(string), unhintedTexts, new string[] { text2d.GetRawText() });
                }
            }

            // When two hinted texts are equal, only one pair is kept. The pair whose hint equals
            // the one currently shown by textHint wins. Otherwise the later duplicate is dropped.
            // hints and hintedTexts are always removed at the same index so they stay parallel.
            for (n = hintedTexts.Length - 1; n > 0; n--)
            {
                for (j = n - 1; j >= 0; j--)
                {
                    if (kUtils.StringsEqual(hintedTexts[n], hintedTexts[j]))
                    {
                        if (kUtils.StringsEqual(hints[n], k.textHint.GetHint().rawText))
                        {
                            hintedTexts = kUtils.RemoveItemFromArrayAtIndex(hintedTexts, j);
                            hints = kUtils.RemoveItemFromArrayAtIndex(hints, j);
                        }
                        else
                        {
                            hintedTexts = kUtils.RemoveItemFromArrayAtIndex(hintedTexts, n);
                            hints = kUtils.RemoveItemFromArrayAtIndex(hints, n);
                        }
                        break;
                    }
                }
            }

            // Removes unhinted texts that duplicate a hinted text, so a distractor never matches a
            // real answer.
            for (n = unhintedTexts.Length - 1; n > 0; n--)
            {
                for (j = hintedTexts.Length - 1; j >= 0; j--)
                {
                    if (kUtils.StringsEqual(unhintedTexts[n], hintedTexts[j]))
                    {
                        unhintedTexts = kUtils.RemoveItemFromArrayAtIndex(unhintedTexts, n);
                        break;
                    }
                }
            }

            int randomIndex = 0;

            // Randomly drops pairs until three remain. The pair matching the currently shown hint
            // is never chosen for removal.
            while (hints.Length > desiredAnswerCount)
            {
                randomIndex = UnityEngine.Random.Range(0, hints.Length);

                if (!kUtils.StringsEqual(hints[randomIndex], k.textHint.GetHint().rawText))
                {
                    hints = kUtils.RemoveItemFromArrayAtIndex(hints, randomIndex);
                    hintedTexts = kUtils.RemoveItemFromArrayAtIndex(hintedTexts, randomIndex);
                }
            }

            // Each iteration picks a random index and the loop step removes it, until only two
            // unhinted texts remain.
            for (; unhintedTexts.Length > desiredTotalAnswerCount - desiredAnswerCount; unhintedTexts = kUtils.RemoveItemFromArrayAtIndex(unhintedTexts, randomIndex))
                randomIndex = UnityEngine.Random.Range(0, unhintedTexts.Length);

            // Answer layout: hints first (group 1), each linking to its text at index hints.Length
            // + j; then hinted texts (group 2) linking back to j; then unlinked distractors (group
            // 2). For example, 3 hints and 2 extras give 8 answers numbered 0–2, 3–5 and 6–7.
            charDataString += "\"num_of_answers\":" + (hints.Length * 2 + unhintedTexts.Length) + ",";

            for (j = 0; j < hints.Length; j++)
            {
                charDataString += "\"answer_" + j + "\":{";
                // Hint text is flattened to one line, and one round of double-space collapsing is
                // applied.
                charDataString += "\"text\":\"" + kConverter.ReplaceQuoteMarks(hints[j]).Replace("\n", " ").Replace("  ", " ") + "\",";
                charDataString += "\"group\":1,";
                charDataString += "\"link\":\"" + (hints.Length + j) + "\"";
                charDataString += "},";
            }
            for (j = 0; j < hintedTexts.Length; j++)
            {
                charDataString += "\"answer_" + (hints.Length + j) + "\":{";
                charDataString += "\"text\":\"" + kConverter.ReplaceQuoteMarks(hintedTexts[j]) + "\",";
                charDataString += "\"group\":2,";
                charDataString += "\"link\":\"" + j + "\"";
                charDataString += "},";
            }
            for (j = 0; j < unhintedTexts.Length; j++)
            {
                charDataString += "\"answer_" + (2 * hints.Length + j) + "\":{";
                charDataString += "\"text\":\"" + kConverter.ReplaceQuoteMarks(unhintedTexts[j]) + "\",";
                charDataString += "\"group\":2";
                charDataString += "},";
            }

            charDataString = charDataString.Remove(charDataString.Length - 1);

            charDataString += "}";

            stateData = charDataString;
        }
        else if (type == ImageDropType.Quiz)
        {
            charDataString += "\"exercise_title\":\"" + kConverter.ReplaceQuoteMarks(k.toolBar.GetTitleRawText()) + "\",";
            charDataString += "\"exercise_button\":\"" + kConverter.ReplaceQuoteMarks(k.controlButtons.GetCurrentButton().rawText) + "\",";

            // Relies on quizQuestion, quizAnswers and quizCorrectAnswer having been copied from a
            // quiz window in OnScreenshotModeEnabled. Only the first correct answer is written.
            charDataString += "\"question_text\":\"" + kConverter.ReplaceQuoteMarks(quizQuestion) + "\",";

            charDataString += "\"num_of_answers\":" + quizAnswers.Length + ",";

            for (n = 0; n < quizAnswers.Length; n++)
                charDataString += "\"answer_" + n + "\":{\"text\":" + "\"" + kConverter.ReplaceQuoteMarks(quizAnswers[n]) + "\"},";

            charDataString += "\"correct_answer\":" + quizCorrectAnswer[0];
            charDataString += "}";
            stateData = charDataString;
        }
        else if (type == ImageDropType.Info)
        {
            charDataString += "\"exercise_title\":\"" + kConverter.ReplaceQuoteMarks(k.toolBar.GetTitleRawText()) + "\",";
            charDataString += "\"exercise_button\":\"" + kConverter.ReplaceQuoteMarks(k.controlButtons.GetCurrentButton().rawText) + "\",";

            charDataString += "\"question_text\":\"";
            if (kData.language.service != null && kJson.JsonContainsKey(kData.language.service, "external/exercise"))
            {
                language = kData.language.service["external"]["exercise"];
                for (n = 0; n < language.Count; n++)
                {
                    if (
                        kJson.JsonContainsKey(language[n], "type")
                        && kJson.JsonContainsKey(language[n], "question")
                        && kUtils.StringsEqual(kJson.JsonToString(language[n]["type"]), "Info")
                    )
                    {
                        charDataString += kJson.JsonToString(language[n]["question"]);
                        break;
                    }
                }
            }
            charDataString += "\",";

            var answersText = new string[] { };
            var completionText = string.Empty;

            // Italic tags are stripped and the text is split at each '<'. For example, "The
            // <b>cat</b> sat" becomes "The ", "b>cat" and "/b> sat", which produce "The #ANSWER_0#
            // sat" with "cat" as answer 0.
            var texts = k.infoPage.GetSelectedText().Replace("<i>", string.Empty).Replace("</i>", string.Empty).Split(new char[] { '<' });

            for (n = 0; n < texts.Length; n++)
            {
                var subtexts = texts[n].Split(new char[] { '<' });
                for (j = 0; j < subtexts.Length; j++)
                {
                    if (subtexts[j].IndexOf("b>") == 0)
                    {
                        var answerText = subtexts[j].Replace("/b>", string.Empty).Replace("b>", string.Empty);
                        // Bold text that is non-empty and within the character limit becomes a
                        // numbered gap, padded with spaces for right-to-left languages. Longer
                        // bold text is left inline as ordinary text.
                        if (!kUtils.StringEmpty(answerText) && answerText.Length <= kConstants.EXERCISE_INFOPAGE_BOLD_CHARACTER_LIMIT)
                        {
                            if (k.data.IsRightToLeft())
                                completionText += " #ANSWER_" + answersText.Length + "# ";
                            else
                                completionText += "#ANSWER_" + answersText.Length + "#";
                            answersText = (string[])RuntimeServices.AddArrays(typeof(string), answersText, new string[] { answerText });
                        }
                        else
                        {
                            completionText += answerText;
                        }

                    }
                    else
                    {
                        completionText += subtexts[j].Replace("/b>", string.Empty).Replace("b>", string.Empty);
                    }
                }
            }

            completionText = completionText.Replace("  ", " ");

            var gaps = new int[] { };

            var staticGaps = 0;
            var gapNumber = 0;
            int randomGap = 0;

            var incremental = true;

            // Groups neighbouring gaps. Gaps n-1 and n share a group when at most 7 characters
            // separate them and neither that text nor the earlier placeholder contains a '.'. The
            // gaps array lists group members, with -1 marking a break between neighbours.
            for (n = 1; n < answersText.Length; n++)
            {
                var length = completionText.IndexOf("#ANSWER_" + n + "#") - completionText.IndexOf("#ANSWER_" + (n - 1) + "#") - ("#ANSWER_" + (n - 1) + "#").Length;
                if (length <= 7 && completionText.Substring(completionText.IndexOf("#ANSWER_" + (n - 1) + "#"), ("#ANSWER_" + (n - 1) + "#").Length + length).IndexOf(".") == -1)
                {
                    if (incremental)
                    {
                        incremental = false;
                        gaps = (int[])RuntimeServices.AddArrays(typeof(int), gaps, new int[] { n - 1 });
                    }
                    gaps = (int[])RuntimeServices.AddArrays(typeof(int), gaps, new int[] { n });
                }
                else
                {
                    incremental = true;
                    gaps = (int[])RuntimeServices.AddArrays(typeof(int), gaps, new int[] { -1 });
                }
            }

            gapNumber = answersText.Length;

            var fixedGaps = new int[] { };

            // Walks groups from the end. At each -1, the collected group keeps one random gap and
            // fills the others back in with their answer text, removing those answers. For
            // example, gaps [0, 1, -1] collect the group {1, 0}, and one of those two placeholders
            // is filled in.
            for (n = gaps.Length - 1; n >= 0; n--)
            {
                if (gaps[n] == -1)
                {
                    randomGap = UnityEngine.Random.Range(0, fixedGaps.Length);

                    for (j = 0; j < fixedGaps.Length; j++)
                    {
                        if (j != randomGap)
                        {
                            completionText = completionText.Replace("#ANSWER_" + fixedGaps[j] + "#", answersText[fixedGaps[j]]);
                            answersText = kUtils.RemoveItemFromArrayAtIndex(answersText, fixedGaps[j]);
                        }
                    }

                    fixedGaps = new int[] { };
                }
                else
                {
                    fixedGaps = (int[])RuntimeServices.AddArrays(typeof(int), fixedGaps, new int[] { gaps[n] });
                }
            }

            // Handles the group still collected when the loop ends, that is, the first one in the
            // text.
            randomGap = UnityEngine.Random.Range(0, fixedGaps.Length);

            for (j = 0; j < fixedGaps.Length; j++)
            {
                if (j != randomGap)
                {
                    completionText = completionText.Replace("#ANSWER_" + fixedGaps[j] + "#", answersText[fixedGaps[j]]);
                    answersText = kUtils.RemoveItemFromArrayAtIndex(answersText, fixedGaps[j]);
                }
            }

            // Renumbers the remaining placeholders 0, 1, 2… in their original order, so they line
            // up with the shortened answer list.
            for (n = 0; n < gapNumber; n++)
            {
                if (completionText.IndexOf("#ANSWER_" + n + "#") > -1)
                {
                    completionText = completionText.Replace("#ANSWER_" + n + "#", "#ANSWER_" + staticGaps + "#");
                    staticGaps++;
                }
            }

            charDataString += "\"completion_text\":\"" + kConverter.ReplaceQuoteMarks(completionText) + "\",";

            // The comma after the count and the separators between answers are only written where
            // something follows, so the object is closed with no trailing comma.
            charDataString += "\"num_of_answers\":" + answersText.Length + (answersText.Length > 0 ? "," : "");

            for (n = 0; n < answersText.Length; n++)
                charDataString += "\"answer_" + n + "\":{" + "\"text\":" + "\"" + kConverter.ReplaceQuoteMarks(answersText[n]) + ((n != (answersText.Length - 1)) ? "\"}," : "\"}");

            charDataString += "}";

            stateData = charDataString;
        }
    }

    private string CreateBoardGameStateData()
    {
        int j;
        int n;

        LitJson.JsonData language = null;

        var result = null as string;
        var resultHint = null as string;
        var resultQuiz = null as string;

        int exerciseCount = 0;

        var hints = new string[] { };
        var hintedTexts = new string[] { };

        // Visible texts with hints become pair candidates. Duplicate texts are resolved below by
        // keeping the earliest.
        foreach (var text2d in k.textManager.text2Ds)
        {
            if (!text2d.GetStoredVisible() || !text2d.HasHint())
                continue;

            hints = (string[])RuntimeServices.AddArrays(typeof(string), hints, new string[] { text2d.hint });
            hintedTexts = (string[])RuntimeServices.AddArrays(typeof(string), hintedTexts, new string[] { text2d.GetRawText() });
        }

        for (n = hintedTexts.Length - 1; n > 0; n--)
        {
            for (j = n - 1; j >= 0; j--)
            {
                if (kUtils.StringsEqual(hintedTexts[n], hintedTexts[j]))
                {
                    hintedTexts = kUtils.RemoveItemFromArrayAtIndex(hintedTexts, n);
                    hints = kUtils.RemoveItemFromArrayAtIndex(hints, n);
                    break;
                }
            }
        }

        // A pair exercise is only emitted when there are at least BOARD_GAME_REQUIRED_HINT_NUMBER
        // hints. It then takes exercise index 0, and the quiz moves to index 1.
        if (hints.Length >= kConstants.BOARD_GAME_REQUIRED_HINT_NUMBER)
        {
            // resultHint and resultQuiz start null. In C#, appending to a null string treats it as
            // empty, and a block that is never built adds nothing to the final concatenation.
            resultHint += ",\"exercise_" + exerciseCount + "\":{";
            resultHint += "\"exercise_type\":\"pair\",";
            resultHint += "\"question_text\":\"\",";
            resultHint += "\"num_of_answers\":" + (hints.Length + hintedTexts.Length) + ",";

            exerciseCount++;

            for (j = 0; j < hints.Length; j++)
            {
                resultHint += "\"answer_" + j + "\":{";
                resultHint += "\"text\":\"" + kConverter.ReplaceQuoteMarks(hints[j]) + "\",";
                resultHint += "\"group\":1,";
                resultHint += "\"link\":\"" + (hints.Length + j) + "\"";
                resultHint += "},";
            }
            for (j = 0; j < hintedTexts.Length; j++)
            {
                resultHint += "\"answer_" + (hints.Length + j) + "\":{";
                resultHint += "\"text\":\"" + kConverter.ReplaceQuoteMarks(hintedTexts[j]) + "\",";
                resultHint += "\"group\":2,";
                resultHint += "\"link\":\"" + j + "\"";
                resultHint += "},";
            }

            resultHint = resultHint.Remove(resultHint.Length - 1);

            resultHint += "}";
        }

        var questions = new QuizItem[] { };

        // If several quiz windows have board game items, the last one in the array supplies the
        // questions.
        for (j = 0; j < windowQuiz.Length; j++)
        {
            if (windowQuiz[j] && windowQuiz[j].GetBoardGameQuizItems().Length > 0)
                questions = windowQuiz[j].GetBoardGameQuizItems();
        }

        if (questions != null && questions.Length > 0)
        {
            if (hints.Length >= kConstants.BOARD_GAME_REQUIRED_HINT_NUMBER)
                resultQuiz += ",\"exercise_" + exerciseCount + "\":{";
            else
                resultQuiz += ",\"exercise_" + exerciseCount + "\":{";

            resultQuiz += "\"exercise_type\":" + "\"quiz\"" + ",";

            resultQuiz += "\"num_of_questions\":" + questions.Length + ",";

            for (n = 0; n < questions.Length; n++)
            {
                resultQuiz += "\"question_" + n + "\":{";

                resultQuiz += "\"question_text\":\"" + kConverter.ReplaceQuoteMarks(questions[n].question) + "\",";

                resultQuiz += "\"num_of_answers\":" + questions[n].answers.Length + ",";

                for (j = 0; j < questions[n].answers.Length; j++)
                    resultQuiz += "\"answer_" + j + "\":{\"text\":" + "\"" + kConverter.ReplaceQuoteMarks(questions[n].answers[j]) + "\"},";

                resultQuiz += "\"correct_answer\":" + questions[n].correctAnswer;
                resultQuiz += "}" + ((n < (questions.Length - 1)) ? "," : "");
            }
            resultQuiz += "}";
        }

        // The exercise count is 0 to 2, depending on which blocks were built. Each block starts
        // with its own comma, so the blocks follow the count directly.
        this.stateData = "{\"num_of_exercises\":" + (((hints.Length >= kConstants.BOARD_GAME_REQUIRED_HINT_NUMBER) ? 1 : 0) + ((questions.Length > 0) ? 1 : 0));
        this.stateData += resultHint + resultQuiz + "}";
        Debug.Log(this.stateData.Replace("\n", " "));

        return this.stateData;
    }

    /// <summary>
    /// Expects params[0] to be an ImageDropType. This method is the entry point that sets type
    /// before the capture starts.
    /// </summary>
    public virtual void OnScreenshotModeEnabled(object[] @params)
    {
        type = (ImageDropType)@params[0];

        if (type == ImageDropType.Quiz)
        {
            // Copies the question, answers and correct answers from the last quiz window that has
            // any answers. Otherwise the previous values are kept.
            for (var c = 0; c < windowQuiz.Length; c++)
            {
                if (windowQuiz[c] && windowQuiz[c].GetAnswersCount() > 0)
                {
                    quizQuestion = windowQuiz[c].GetRawQuestion();
                    quizAnswers = windowQuiz[c].GetRawAnswers();
                    quizCorrectAnswer = windowQuiz[c].GetCorrectAnswers();
                }
            }
        }

        // The virtual joystick is hidden before capture, and OnScreenshotModeDisabled shows it
        // again.
        if (k.virtualJoystick.IsAttached())
            k.virtualJoystick.SetActive(false);

        Shot();
    }

    public virtual void OnScreenshotModeDisabled()
    {
        if (k.virtualJoystick.IsAttached())
            k.virtualJoystick.SetActive(true);
    }

    public override void Main()
    {
    }
}
