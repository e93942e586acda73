using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 *	
 *	kExternal
 *	Loads external asset files.
 *	
 */

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/External")]
public class kExternal : kAsset
{
	// variables
	[System.NonSerialized]
	public static Dictionary<string, ExternalFileStruct> files = new Dictionary<string, ExternalFileStruct>();
	
	// loads raw file (can be ANY file; compressed or not)
	public virtual IEnumerator LoadRaw(string id, string relativePath, string langId, bool errorIfExists)
	{
		// An id already in the table, whether finished or still downloading, is never requested
		// again. With errorIfExists it only logs; otherwise the loaded event fires again, once the
		// download is done, with the stored entry and the last argument set to true.
		if (files.ContainsKey(id))
		{
			if (errorIfExists)
			{
				Debug.LogError(kLogMessages.ERR_EXTERNAL_FILEID_EXISTS + " (" + id + ")", this);
			}
			else
			{
				ExternalFileStruct loadedFile = files[id];
				yield return loadedFile.www;
				kService.events.DoExternalLoaded(id, loadedFile.url, FileType.Raw, loadedFile, true);
			}
		}
		else
		{
			// A path with a protocol is used as is and skips the language lookup, so the retry
			// below requests the same url a second time.
			string url;
			// checks if 'relativePath' has a protocol
			if (kUtils.HasProtocol(relativePath))
				url = relativePath;
			else
				// tries the language version first
				url = kService.dataSource.GetProjectRelativeFileUrl(relativePath, langId);
			
			ExternalFileStruct file = new ExternalFileStruct();
			file.id = id;
			file.url = url;
			// The entry is registered before the download starts, so a second call with the same
			// id takes the branch above and IsLoaded reports true while the request is still in
			// flight.
			files.Add(id, file);

			file.www = new WWW(url);
			yield return file.www;
			
			if (file.www.error == null)
			{
				file.SetContent(file.www.bytes);
				kService.events.DoExternalLoaded(id, url, FileType.Raw, file, false);
			}
			else
			{
				// The entry must be removed before the retry, because Dictionary.Add throws on a
				// duplicate key.
				files.Remove(id);
				// if still not loaded, then it tries with the uppercase version of the language id
				if (kUtils.HasProtocol(relativePath))
					url = relativePath;
				else
					url = kService.dataSource.GetProjectRelativeFileUrl(relativePath, LanguageData.GetUppercaseLanguageId(langId));

				file = new ExternalFileStruct();
				file.id = id;
				file.url = url;
				files.Add(id, file);
				
				file.www = new WWW(url);
				yield return file.www;
				
				if (file.www.error == null)
				{
					file.SetContent(file.www.bytes);
					kService.events.DoExternalLoaded(id, url, FileType.Raw, file, false);
				}
				else
				{
					// Once both attempts fail, the id is left out of the table so a later call can
					// try again, and the error event reports the second url.
					files.Remove(id);
					kService.events.DoExternalLoadError(id, url, FileType.Raw, file.www.error);
					Debug.LogError(kLogMessages.ERR_EXTERNAL_LOADERROR + " (" + url + ")", this);
				}
			}
		}
	}
	public virtual void LoadRaw(string id, string relativePath, bool errorIfExists)
	{
		// An empty langId is passed to the language url lookup in both attempts.
		StartCoroutine(LoadRaw(id, relativePath, string.Empty, errorIfExists));
	}
	public virtual void LoadRaw(string id, string relativePath, string langId)
	{
		StartCoroutine(LoadRaw(id, relativePath, langId, false));
	}
	public virtual void LoadRaw(string id, string relativePath)
	{
		StartCoroutine(LoadRaw(id, relativePath, string.Empty, false));
	}
	
	// loads text
	public virtual IEnumerator LoadText(string id, string relativePath, string langId, bool errorIfExists)
	{
		// Same id and retry rules as LoadRaw; only the stored content differs.
		if (files.ContainsKey(id))
		{
			if (errorIfExists)
			{
				Debug.LogError(kLogMessages.ERR_EXTERNAL_FILEID_EXISTS + " (" + id + ")", this);
			}
			else
			{
				ExternalFileStruct loadedFile = files[id];
				yield return loadedFile.www;
				kService.events.DoExternalLoaded(id, loadedFile.url, FileType.Text, loadedFile, true);
			}
		}
		else
		{
			string url;
			// checks if 'relativePath' has a protocol
			if (kUtils.HasProtocol(relativePath))
				url = relativePath;
			else
				// tries the language version first
				url = kService.dataSource.GetProjectRelativeFileUrl(relativePath, langId);
			
			ExternalFileStruct file = new ExternalFileStruct();
			file.id = id;
			file.url = url;
			files.Add(id, file);

			file.www = new WWW(url);
			yield return file.www;

			if (file.www.error == null)
			{
				file.SetContent(file.www.text);
				kService.events.DoExternalLoaded(id, url, FileType.Text, file, false);
			}
			else
			{
				files.Remove(id);
				// if still not loaded, then it tries with the uppercase version of the language id
				if (kUtils.HasProtocol(relativePath))
					url = relativePath;
				else
					url = kService.dataSource.GetProjectRelativeFileUrl(relativePath, LanguageData.GetUppercaseLanguageId(langId));

				file = new ExternalFileStruct();
				file.id = id;
				file.url = url;
				files.Add(id, file);
				
				file.www = new WWW(url);
				yield return file.www;

				if (file.www.error == null)
				{
					file.SetContent(file.www.text);
					kService.events.DoExternalLoaded(id, url, FileType.Text, file, false);
				}
				else
				{
					files.Remove(id);
					kService.events.DoExternalLoadError(id, url, FileType.Text, file.www.error);
					Debug.LogError(kLogMessages.ERR_EXTERNAL_LOADERROR + " (" + url + ")", this);
				}
			}
		}
	}
	public virtual void LoadText(string id, string relativePath, bool errorIfExists)
	{
		StartCoroutine(LoadText(id, relativePath, string.Empty, errorIfExists));
	}
	public virtual void LoadText(string id, string relativePath, string langId)
	{
		StartCoroutine(LoadText(id, relativePath, langId, false));
	}
	public virtual void LoadText(string id, string relativePath)
	{
		StartCoroutine(LoadText(id, relativePath, string.Empty, false));
	}

	// loads texture
	public virtual IEnumerator LoadTexture(string id, string relativePath, string langId, bool errorIfExists)
	{
		// Same id and retry rules as LoadRaw; the content is stored as a texture.
		if (files.ContainsKey(id))
		{
			if (errorIfExists)
			{
				Debug.LogError(kLogMessages.ERR_EXTERNAL_FILEID_EXISTS + " (" + id + ")", this);
			}
			else
			{
				ExternalFileStruct loadedFile = files[id];
				yield return loadedFile.www;
				kService.events.DoExternalLoaded(id, loadedFile.url, FileType.Texture, loadedFile, true);
			}
		}
		else
		{
			string url;
			// checks if 'relativePath' has a protocol
			if (kUtils.HasProtocol(relativePath))
				url = relativePath;
			else
				// tries the language version first
				url = kService.dataSource.GetProjectRelativeFileUrl(relativePath, langId);
			
			ExternalFileStruct file = new ExternalFileStruct();
			file.id = id;
			file.url = url;
			files.Add(id, file);

			file.www = new WWW(url);
			yield return file.www;

			if (file.www.error == null)
			{
				file.SetContent(file.www.texture);
				kService.events.DoExternalLoaded(id, url, FileType.Texture, file, false);
			}
			else
			{
				files.Remove(id);
				// if still not loaded, then it tries with the uppercase version of the language id
				if (kUtils.HasProtocol(relativePath))
					url = relativePath;
				else
					url = kService.dataSource.GetProjectRelativeFileUrl(relativePath, LanguageData.GetUppercaseLanguageId(langId));

				file = new ExternalFileStruct();
				file.id = id;
				file.url = url;
				files.Add(id, file);

				file.www = new WWW(url);
				yield return file.www;

				if (file.www.error == null)
				{
					file.SetContent(file.www.texture);
					kService.events.DoExternalLoaded(id, url, FileType.Texture, file, false);
				}
				else
				{
					files.Remove(id);
					kService.events.DoExternalLoadError(id, url, FileType.Texture, file.www.error);
					Debug.LogError(kLogMessages.ERR_EXTERNAL_LOADERROR + " (" + url + ")", this);
				}
			}
		}
	}
	public virtual void LoadTexture(string id, string relativePath, bool errorIfExists)
	{
		StartCoroutine(LoadTexture(id, relativePath, string.Empty, errorIfExists));
	}
	public virtual void LoadTexture(string id, string relativePath, string langId)
	{
		StartCoroutine(LoadTexture(id, relativePath, langId, false));
	}
	public virtual void LoadTexture(string id, string relativePath)
	{
		StartCoroutine(LoadTexture(id, relativePath, string.Empty, false));
	}

	// load audio
	public virtual void LoadAudio(string id, string relativePath, string langId, bool errorIfExists, bool threeD)
	{
		StartCoroutine(LoadAudio(id, relativePath, langId, errorIfExists, threeD, true));
	}
	// loads audio and optionally gets the AudioClip immediately
	public virtual IEnumerator LoadAudio(string id, string relativePath, string langId, bool errorIfExists, bool threeD, bool getAudioClipImmediately)
	{
		// Only audio maps the language id to its alternate, and it does so before both attempts,
		// so the retry converts the mapped id to uppercase.
		langId = LanguageData.GetAlternateLanguageId(langId);

		if (files.ContainsKey(id))
		{
			if (errorIfExists)
			{
				Debug.LogError(kLogMessages.ERR_EXTERNAL_FILEID_EXISTS + " (" + id + ")", this);
			}
			else
			{
				ExternalFileStruct loadedFile = files[id];
				yield return loadedFile.www;
				k.events.DoExternalLoaded(id, loadedFile.url, FileType.Audio, loadedFile, true);
			}
		}
		else
		{
			string url;
			// checks if 'relativePath' has a protocol
			if (kUtils.HasProtocol(relativePath))
				url = relativePath;
			else
				// tries the language version first
				url = k.dataSource.GetProjectRelativeFileUrl(relativePath, langId);
			
			ExternalFileStruct file = new ExternalFileStruct();
			file.id = id;
			file.url = url;
			files.Add(id, file);

			file.www = new WWW(url);
			yield return file.www;

			if (file.www.error == null)
			{
				// The 3D flag has to be set before GetAudioClip so the clip is built with it. When
				// getAudioClipImmediately is false, only the download is kept.
				file.audioClipThreeD = threeD;
				if (getAudioClipImmediately)
					file.GetAudioClip();
				kService.events.DoExternalLoaded(id, url, FileType.Audio, file, false);
			}
			else
			{
				files.Remove(id);
				// if still not loaded, then it tries with the uppercase version of the language id
				if (kUtils.HasProtocol(relativePath))
					url = relativePath;
				else
					url = k.dataSource.GetProjectRelativeFileUrl(relativePath, LanguageData.GetUppercaseLanguageId(langId));

				file = new ExternalFileStruct();
				file.id = id;
				file.url = url;
				files.Add(id, file);

				file.www = new WWW(url);
				yield return file.www;

				if (file.www.error == null)
				{
					file.audioClipThreeD = threeD;
					
					if (getAudioClipImmediately)
						file.GetAudioClip();
					
					kService.events.DoExternalLoaded(id, url, FileType.Audio, file, false);
				}
				else
				{
					files.Remove(id);
					kService.events.DoExternalLoadError(id, url, FileType.Audio, file.www.error);
					Debug.LogError(kLogMessages.ERR_EXTERNAL_LOADERROR + " ("+url+")", this);
				}
			}
		}
	}
	public virtual void LoadAudio(string id, string relativePath, bool errorIfExists, bool threeD)
	{
		// These overloads start the coroutine through the overload above, which passes
		// getAudioClipImmediately as true.
		LoadAudio(id, relativePath, string.Empty, errorIfExists, threeD);
	}
	public virtual void LoadAudio(string id, string relativePath, string langId, bool threeD)
	{
		LoadAudio(id, relativePath, langId, false, threeD);
	}
	public virtual void LoadAudio(string id, string relativePath, bool threeD)
	{
		LoadAudio(id, relativePath, string.Empty, false, threeD);
	}

	// unload (file or asset)
	public virtual void Unload(string id)
	{
		if (files.ContainsKey(id))
		{
			// The content is cleared before the entry leaves the table, because after removal
			// nothing here holds the entry. An unknown id does nothing.
			files[id].ClearContent();
			files.Remove(id);
		}
	}

	// checks if the asset/file specified by 'id' is loaded
	public virtual bool IsLoaded(string id)
	{
		// Also true while the first download for the id is still pending.
		return files.ContainsKey(id);
	}
	
	// cancels all load processes
	public virtual void CancelAllLoads()
	{
		// This stops every coroutine on this component, including any other loads it is running.
		// Entries left without content by a stopped download leave the table, so a later load
		// starts again.
		StopAllCoroutines();
		foreach (string id in new List<string>(files.Keys)) if (files[id].type == FileType.None) files.Remove(id);
	}

	/// <summary>
	/// Left empty.
	/// </summary>
	public override void Main()
	{
	}
}
