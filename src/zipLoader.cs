using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Downloads a zipped profile: one "user_KEY.txt" entry per Profile.keys part.
/// </summary>
public class zipLoader
{
	public bool doneNorm = false;
	public Dictionary<string, string> loaded = new Dictionary<string, string>();

	public IEnumerator load(string url, string id)
	{
		WWW w = new WWW(url);
		yield return w;
		if (!string.IsNullOrEmpty(w.error))
		{
			Debug.Log("profile zip of " + id + ": " + w.error);
			yield break;
		}
		using (ZipArchive zip = new ZipArchive(new MemoryStream(w.bytes)))
		{
			foreach (string key in Profile.keys)
			{
				ZipArchiveEntry e = zip.GetEntry("user_" + key + ".txt");
				loaded[key] = e == null ? string.Empty : new StreamReader(e.Open()).ReadToEnd();
			}
		}
		// The farm and the items must be there, as for a profile loaded part by part.
		doneNorm = loaded["entities"] != string.Empty && loaded["items"] != string.Empty;
	}
}
