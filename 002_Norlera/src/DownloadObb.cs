/*
 * Finds the Android expansion file through GooglePlayDownloader and loads the garden menu scene
 * once the main OBB exists. If the OBB is missing, it starts a fetch and polls for its path every
 * half second. It then opens the file through WWW before switching scenes. If the expansion path
 * is null, it stops with a restart message.
 */
using UnityEngine;
using System.Collections;

public class DownloadObb : MonoBehaviour {
	public UILabel LblMessage;

	private string m_MainPath;
	private string m_ExpPath;

	private void Awake () {
	}
	
	private void Start () {
		TryDownload();
	}

	private void TryDownload() {
		m_ExpPath = GooglePlayDownloader.GetExpansionFilePath();
		if (m_ExpPath == null)
		{
			Debug.LogError("GooglePlayDownloader.GetExpansionFilePath() returned null");
			LblMessage.text = "please restart the game";
		}
		else
		{
			Debug.Log("m_ExpPath: " + m_ExpPath);
			m_MainPath = GooglePlayDownloader.GetMainOBBPath(m_ExpPath);
			Debug.Log("m_MainPath: " + m_MainPath);
			
			if (m_MainPath != null) {
				LblMessage.text = "Loading";
				Application.LoadLevel(Scenes_Ench.garden_menu.ToString());
			}
			else {
				LblMessage.text = "Downloading";
				GooglePlayDownloader.FetchOBB();
				StartCoroutine(LoadLevelCR());
			}
		}
	}

	private IEnumerator LoadLevelCR() {
		// This loop has no limit and ends only when the downloader reports a path.
		while (m_MainPath == null) {
			m_MainPath = GooglePlayDownloader.GetMainOBBPath(m_ExpPath);
			Debug.Log("RETRY m_MainPath: " + m_MainPath);
			yield return new WaitForSeconds(0.5f);
		}

		string uri = "file://" + m_MainPath;
		Debug.Log("uri: " + uri);
		// Passes version 0 to the cache. If loading returns an error, the error is only logged and
		// no scene is loaded.
		WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
		
		Debug.Log("Before wait");
		yield return www;
		Debug.Log("After wait");
		
		if (www.error != null) {
			Debug.Log(www.error);
		}
		else {
			Application.LoadLevel(Scenes_Ench.garden_menu.ToString());
		}
	}
}
