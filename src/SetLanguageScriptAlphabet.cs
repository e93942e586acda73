/// <summary>
/// Casts the first params argument to a string and hands it to k.data.SetLanguage.
/// </summary>
[System.Serializable()]
public class SetLanguageScriptAlphabet : UnityEngine.MonoBehaviour
{
    public virtual void SetLanguage(params object[] p)
    {
        string languageString = (string)p[0];
        k.data.SetLanguage(languageString);
    }
}
