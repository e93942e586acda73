/*
 * Holds one external file's identity and its content, stored as raw bytes, text, a texture or an
 * audio clip, with type recording which kind was last set. The SetContent overloads ignore null or
 * empty input, so a failed load keeps the earlier content and type. GetAudioClip turns a finished
 * WWW download into an AudioClip. It picks the audio format by looking up the URL's extension in
 * the kExternalAudioTypeExtensions table.
 */
using System;
using UnityEngine;

[Serializable]
public class ExternalFileStruct {
    public string id;
    public string url;
    public FileType type;
    public byte[] raw;
    public string text;
    public Texture2D texture;
    public AudioClip audioClip;
    public WWW www;
    public bool audioClipThreeD;
    
    public ExternalFileStruct() {
        this.id = string.Empty;
        this.url = string.Empty;
        this.type = FileType.None;
        this.text = string.Empty;
    }
    
    /// <summary>
    /// Each overload sets only its own field and type, so older content of another kind stays
    /// referenced until ClearContent runs.
    /// </summary>
    public virtual void SetContent(byte[] content) {
        if ((content != null)) {
            this.raw = content;
            this.type = FileType.Raw;
        }
    }
    
    public virtual void SetContent(string content) {
        if (!string.IsNullOrEmpty(content)) {
            this.text = content;
            this.type = FileType.Text;
        }
    }
    
    public virtual void SetContent(Texture2D content) {
        if (content) {
            this.texture = content;
            this.type = FileType.Texture;
        }
    }

    public virtual void SetContent(AudioClip content) {
        if (content) {
            this.audioClip = content;
            this.type = FileType.Audio;
        }
    }

    /// <summary>
    /// Resets content only; id, url, www and audioClipThreeD are left as they are.
    /// </summary>
    public virtual void ClearContent() {
        this.raw = null;
        this.text = string.Empty;
        this.texture = null;
        this.audioClip = null;
        this.type = FileType.None;
    }

    /// <summary>
    /// Does nothing until the download has finished, so callers poll it. If the URL has no
    /// extension, nothing changes and www is kept.
    /// </summary>
    public virtual void GetAudioClip() {
        if ((this.www != null) && this.www.isDone) {
            var tmpExt = kUtils.ExtractExtension(this.www.url);
            if (tmpExt.Length > 0) {
                this.audioClip = this.www.GetAudioClip(this.audioClipThreeD, false, kExternalAudioTypeExtensions.GetAudioType(tmpExt));
                this.type = FileType.Audio;
                if (this.audioClip) this.audioClip.name = kUtils.ExtractFileName(this.id);
                // Dropping the request makes later calls return at once, so the clip is created
                // only once per download.
                this.www = null;
            }
        }
    }
}

[Serializable]
public class kExternalAudioTypeExtensions {
    public string extension;
    public AudioType audioType;
    [NonSerialized]
    public static kExternalAudioTypeExtensions[] audioTypeExtensions = new kExternalAudioTypeExtensions[] {
        new kExternalAudioTypeExtensions("mp3", AudioType.MPEG),
        new kExternalAudioTypeExtensions("ogg", AudioType.OGGVORBIS),
        new kExternalAudioTypeExtensions("wav", AudioType.WAV),
        new kExternalAudioTypeExtensions("aiff", AudioType.AIFF),
        new kExternalAudioTypeExtensions("aif", AudioType.AIFF),
        new kExternalAudioTypeExtensions("mod", AudioType.MOD),
        new kExternalAudioTypeExtensions("it", AudioType.IT),
        new kExternalAudioTypeExtensions("s3m", AudioType.S3M),
        new kExternalAudioTypeExtensions("xm", AudioType.XM)
    };

    public kExternalAudioTypeExtensions(string extension, AudioType audioType) {
        this.extension = string.Empty;
        this.extension = extension;
        this.audioType = audioType;
    }

    /// <summary>
    /// Linear scan where the first match wins, so both "aiff" and "aif" give AIFF. An extension
    /// that is not listed yields UNKNOWN.
    /// </summary>
    public static AudioType GetAudioType(string extension) {
        for (int i = 0; (i < kExternalAudioTypeExtensions.audioTypeExtensions.Length); i++) {
            if (kUtils.StringsEqual(kExternalAudioTypeExtensions.audioTypeExtensions[i].extension, extension, true)) {
                return kExternalAudioTypeExtensions.audioTypeExtensions[i].audioType;
            }
        }
        return AudioType.UNKNOWN;
    }
}
