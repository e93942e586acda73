/*
 * Editor-time tool: ticking executeSoundLoad clones soundProto once per line of the szoHangok list
 * and records each clip name in soundNames. Ticking executeWordLetterLoad turns the
 * semicolon-separated wordsToMultiLanguage text into a CSV with one letter per column, written
 * under Application.dataPath. The two jobs share soundNames: LoadWordLetters ends a row with 1
 * only when its first field matches a name from the last LoadSounds run, so sounds should be
 * loaded first. Both jobs rebuild their outputs from scratch on each run.
 */
using System;

[Serializable]
[UnityEngine.ExecuteInEditMode()]
public class MultiLanguageLoaderAlphabet : UnityEngine.MonoBehaviour
{
    public bool executeSoundLoad;
    public UnityEngine.GameObject soundProto;
    public UnityEngine.TextAsset szoHangok;
    private string[] szoHangokSplits = new string[]{};
    private string[] szoHangNameSplits = new string[]{};
    private ExternalAudio extAudioComponent;
    
    public bool executeWordLetterLoad;
    public UnityEngine.TextAsset wordsToMultiLanguage;
    public string[] soundNames = new string[]{};
    public string[] wordTranslates = new string[]{};
    public string[] wordSplits = new string[]{};
    public string[] tempWordString = new string[]{};
    private string allWordStrings = string.Empty;
    private bool equalSoundName;
    
    public virtual void Start()
    {
        
    }
    
    public virtual void Update()
    {
        // The component runs in edit mode too, so each flag works as a one-shot inspector button.
        // The flag is cleared before the call, so a load that throws is not retried every frame.
        if (executeSoundLoad)
        {
            executeSoundLoad = false;
            LoadSounds();
        }
        
        if (executeWordLetterLoad)
        {
            executeWordLetterLoad = false;
            LoadWordLetters();
        }
    }
    
    /// <summary>
    /// Writes one row per input line that has a second field: that field, ";1", each character of it (without the line's CR), empty
    /// fields up to the longest word, then ";1" or ";0". Example: "cat;cat\r" with longest word 5
    /// gives "cat;1;c;a;t;;;1\n".
    /// </summary>
    public virtual void LoadWordLetters()
    {
        int i;
        int j;
        int maxLetters = 0;
        allWordStrings = string.Empty;
        // Splitting on \n alone leaves a trailing \r on each line of CRLF text, which is why the
        // second field is trimmed of \r wherever its length is used.
        wordTranslates = wordsToMultiLanguage.text.Split(new [] {Convert.ToChar("\n")} as char[]);
        tempWordString = new string[wordTranslates.Length];
        // The first pass only finds the longest trimmed second field, so that every row can be
        // padded to the same number of letter columns.
        for (i = 0; i < wordTranslates.Length; i++)
        {
            wordSplits = wordTranslates[i].Split(new [] {Convert.ToChar(";")} as char[]);
            if (wordSplits.Length < 2)
                continue;
            if (wordSplits[1].TrimEnd('\r').Length > maxLetters)
                maxLetters = wordSplits[1].TrimEnd('\r').Length;
        }
        
        for (i = 0; i < wordTranslates.Length; i++)
        {
            equalSoundName = false;
            wordSplits = wordTranslates[i].Split(new [] {Convert.ToChar(";")} as char[]);
            // Lines with no ';', including a final empty line, are skipped and leave their
            // tempWordString slot null, which adds nothing when the rows are joined.
            if (wordSplits.Length < 2)
                continue;
            tempWordString[i] = tempWordString[i] + wordSplits[1] + ";1";
            tempWordString[i] = tempWordString[i].Replace("\n", string.Empty);
            tempWordString[i] = tempWordString[i].Replace("\r", string.Empty);
            for (j = 0; j < wordSplits[1].TrimEnd('\r').Length; j++)
                tempWordString[i] = tempWordString[i] + ";" + wordSplits[1].Substring(j, 1);
            for (j = 0; j < maxLetters - (wordSplits[1].TrimEnd('\r').Length); j++)
                tempWordString[i] = tempWordString[i] + ";";
            tempWordString[i] = tempWordString[i].Replace("\n", string.Empty);
            tempWordString[i] = tempWordString[i].Replace("\r", string.Empty);
            for (j = 0; j < soundNames.Length; j++)
            {
                // The untrimmed first field must match a sound name exactly, including case; with
                // soundNames empty, every row ends in ;0.
                if (wordSplits[0] == soundNames[j])
                {
                    equalSoundName = true;
                    break;
                }
            }
            if (equalSoundName)
                tempWordString[i] = tempWordString[i] + ";1\n";
            else
                tempWordString[i] = tempWordString[i] + ";0\n";
        }
        
        for (i = 0; i < tempWordString.Length; i++)
            allWordStrings = allWordStrings + tempWordString[i];
        
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        // The target file is overwritten, and a parameterless UTF8Encoding writes no byte-order
        // mark.
        System.IO.StreamWriter outfile = new System.IO.StreamWriter(UnityEngine.Application.dataPath + "/HtmlData/data/szavak_angol_jav.csv", false, encoding);
        outfile.Write(allWordStrings);
        outfile.Close();
    }
    
    /// <summary>
    /// One clone of soundProto per non-blank line of szoHangok, named by the text before the first '.':
    /// "dog.wav" gives object "dog" with fileName "szavak/dog". Earlier clones stay in the scene.
    /// </summary>
    public virtual void LoadSounds()
    {
        int i;
        
        UnityEngine.Debug.Log("hangok betöltése elkezdődött");
        // Starting from an empty list means soundNames holds only the names from this run, in line
        // order.
        soundNames = new string[]{};
        szoHangokSplits = szoHangok.text.Split(new [] {Convert.ToChar("\n")} as char[]);
        for (i = 0; i < szoHangokSplits.Length; i++)
        {
            // Blank or whitespace-only lines, such as a lone \r or the empty string after a final
            // newline, produce no clone.
            if (szoHangokSplits[i].Trim().Length == 0)
                continue;
            szoHangNameSplits = szoHangokSplits[i].Split(new [] {Convert.ToChar(".")} as char[]);
            var soundObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(soundProto);
            // The clone shares the prototype's parent and scale but is placed at the world origin.
            soundObject.transform.parent = soundProto.transform.parent;
            soundObject.transform.position = UnityEngine.Vector3.zero;
            soundObject.transform.localScale = soundProto.transform.localScale;
            soundObject.name = szoHangNameSplits[0];
            // The prototype must carry an ExternalAudio component, because its fileName is set
            // right after this lookup.
            extAudioComponent = (ExternalAudio)soundObject.GetComponent(typeof(ExternalAudio));
            extAudioComponent.fileName = "szavak/" + szoHangNameSplits[0];
            soundNames = Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string), soundNames, new [] {szoHangNameSplits[0]} as string[]) as string[];
        }
        UnityEngine.Debug.Log("hangok betöltése befejeződött");
    }
    
}
