/*
 * Holds one word's list of names, filled from XML attributes by PictureSoundDataAlphabet.
 */
using System;

[Serializable()]
public class NoLangWordClassAlphabet
{
    public string[] names;
}
