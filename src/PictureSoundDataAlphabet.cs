/*
 * Edit-mode data holder: outside play mode, Awake parses editorXML and, when editorUpdate is set,
 * rebuilds noLangWords from the child element at xmlChildIndex. It makes one entry per grandchild,
 * holding that grandchild's attribute values in attribute order. WindowQuizAlphabet reads these
 * rows, taking names[0] as the base name and names[gameDataIndex] as the language-specific one.
 */
using System;

[Serializable()]
[UnityEngine.ExecuteInEditMode()]
public class PictureSoundDataAlphabet : UnityEngine.MonoBehaviour
{
    public bool editorUpdate;
    public int xmlChildIndex;
    public UnityEngine.TextAsset editorXML;
    public NoLangWordClassAlphabet[] noLangWords;
    private XMLNode editorXMLNode;
    private XMLNode dataNode;
    
    public virtual void Awake()
    {
        if (UnityEngine.Application.isPlaying)
        {
            return;
        }
        
        AwakeEditor();
    }
    
    public virtual void AwakeEditor()
    {
        int i;
        int j;
        if (editorXML)
        {
            editorXMLNode = kXML.Parse(editorXML.text);
        }
        if (editorUpdate)
        {
            // Without parsed XML, or with the index past the last child, it only prints a message,
            // and noLangWords keeps its serialized contents.
            if ((editorXMLNode != null) && (xmlChildIndex < editorXMLNode.children.Length))
            {
                dataNode = editorXMLNode.children[xmlChildIndex];
                if (dataNode != null)
                {
                    int length = dataNode.children.Length;
                    noLangWords = new NoLangWordClassAlphabet[length];
                    for (i = 0; i < length; i++)
                    {
                        noLangWords[i] = new NoLangWordClassAlphabet();
                        // The order of the attributes sets each name's column index.
                        noLangWords[i].names = new string[dataNode.children[i].attributeNames.Length];
                        for (j = 0; j < dataNode.children[i].attributeNames.Length; j++)
                            noLangWords[i].names[j] = dataNode.children[i].attributes[dataNode.children[i].attributeNames[j]];
                    }
                }
            }
            else
                UnityEngine.MonoBehaviour.print("NO XML");
        }
    }
    
    public virtual void Start()
    {
        
    }
    
    public virtual void Update()
    {
    }
    
}
