/*
 * Fetches an image by URL, caches its raw bytes on local storage under a file name made from the
 * URL's MD5 hash, and hands the result to a callback as a path plus a texture. Instance lazily
 * creates a hidden host object that survives scene loads and makes sure the cache folder exists;
 * callers should go through it so defImgPath points at that folder before downloadImage runs.
 * downloadImage checks the cache and starts either the network coroutine or the local-file
 * coroutine, while loadLocalImage reads any existing file. Both coroutines load bytes through WWW
 * and report failure as a null texture.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 异步加载指定url界面然后存储到本地
/// 如果url的文字有变化，只是在文件名上修改md5值而已
/// </summary>
public class AsyncImageDownload : MonoBehaviour
{
	/// <summary>
	/// Absolute cache folder ending in a slash, because file names are appended to it directly.
	/// </summary>
	const string IMG_SD_PATH = "/storage/emulated/0/.android/.imgcache/.img/";
	static AsyncImageDownload _instance;
	/// <summary>
	/// Stays "/" until Instance is first read, so paths built before then point at the root.
	/// </summary>
	static string defImgPath = "/";
	void Awake()
	{
		// Disabling stops only per-frame callbacks; coroutines started with StartCoroutine still
		// run on a disabled component.
		enabled = false;
	}
	public static AsyncImageDownload Instance
	{
		get
		{
			if (_instance == null)
			{
				// The single host is made on first access and kept across scene loads.
				var go = new GameObject("AsyncImageDownload");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<AsyncImageDownload>();
				defImgPath = IMG_SD_PATH;
				if (!Directory.Exists(defImgPath))
				{
					Directory.CreateDirectory(defImgPath);
				}
			}
			return _instance;
		}
	}
	/// <summary>
	/// 下载图片
	/// </summary>
	public void downloadImage(string url, Action<string, Texture> completeEvent, int width = 128, int height = 128)
	{
		// A null or empty url reports failure at once, with an empty path and no coroutine.
		if (url == null || url.Length < 1)
		{
            if (null != completeEvent) {
                completeEvent(string.Empty, null);
            }
			return;
		}
		// The 32-character hex hash is the cache key, so the same URL text always maps to the same
		// file.
		string fileName = calculateMD5Hash(url);
		if (!File.Exists(defImgPath + fileName))
		{
			Debug.Log("DownloadImage");
			StartCoroutine(DownloadImage(url, fileName, completeEvent, width, height));
		}
		else
		{
			Debug.Log("LoadLocalImage");
			// A null filePath makes LoadLocalImage fall back to defImgPath, so it reads defImgPath
			// + fileName.
			StartCoroutine(LoadLocalImage(null, fileName, completeEvent, width, height));
		}
	}
	public void loadLocalImage(string filePath, Action<string, Texture> completeEvent, int width = 128, int height = 128)
	{
		// Both failure branches call back synchronously, before this method returns, unlike the
		// coroutine paths.
		if (string.IsNullOrEmpty(filePath))
		{
            if (null != completeEvent) {
                completeEvent(filePath, null);
            }
		}
		else if (File.Exists(filePath))
		{
			Debug.Log("loadLocalImage");
			StartCoroutine(LoadLocalImage(filePath, null, completeEvent, width, height));
		}
		else
		{
            if (null != completeEvent) {
                completeEvent(filePath, null);
            }
		}
	}
	/// <summary>
	/// The path passed to the callback is always defImgPath + saveName, on success and on failure
	/// alike.
	/// </summary>
	IEnumerator DownloadImage(string url, string saveName, Action<string, Texture> completeEvent, int width = 128, int height = 128)
	{
		Debug.Log("downloading new image, SaveName: " + saveName + ", SavePath: " + defImgPath + ", url: " + url);
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			// A body of 100 bytes or fewer, e.g. 80, counts as failure and is not written to disk.
			if (www.bytes != null && www.bytes.Length > 100)
			{
				// LoadImage resizes the texture to the decoded image, so width and height are only
				// its starting size.
				Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
				byte[] pngData = www.bytes;
				// The bytes are saved before decoding, so a body that fails to decode is still
				// cached and later reads come from disk.
				File.WriteAllBytes(defImgPath + saveName, pngData);
				texture.LoadImage(pngData);
                if (null != completeEvent) {
                    completeEvent(defImgPath + saveName, texture);
                }
			}
			else
			{
                if (null != completeEvent) {
                    completeEvent(defImgPath + saveName, null);
                }
			}
		}
		else
		{
            if (null != completeEvent) {
                completeEvent(defImgPath + saveName, null);
                Debug.Log("DownloadImage, url: " + url + ", saveName: " + saveName + ", www.error: " + www.error);
            }
		}
	}
	/// <summary>
	/// A null filePath becomes defImgPath and a null saveName becomes empty, so a cache name (null,
	/// "AB12…") or a full path (path, null) both form the file URL.
	/// </summary>
	IEnumerator LoadLocalImage(string filePath, string saveName, Action<string, Texture> completeEvent, int width = 128, int height = 128)
	{
		if (string.IsNullOrEmpty(filePath))
		{
			filePath = defImgPath;
		}
		if (saveName == null)
		{
			saveName = string.Empty;
		}
		filePath = "file:///" + filePath + saveName;
		WWW www = new WWW(filePath);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			if (www.bytes != null && www.bytes.Length > 100)
			{
				Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
				texture.LoadImage(www.bytes);
                if (null != completeEvent) {
                    completeEvent(filePath, texture);
                }
			}
			else
			{
                if (null != completeEvent) {
                    completeEvent(filePath, null);
                }
			}
		}
		else
		{
            if (null != completeEvent) {
                completeEvent(filePath, null);
                Debug.Log("LoadLocalImage, filePath: " + filePath + ", saveName: " + saveName + ", www.error: " + www.error);
            }
		}
	}
	/// <summary>
	/// Returns the 16-byte MD5 as 32 uppercase hex characters; Encoding.Default is the platform
	/// code page, so the bytes hashed for non-ASCII text can differ between platforms.
	/// </summary>
	public static string calculateMD5Hash(string input)
	{
		StringBuilder sb = new StringBuilder();
		try
		{
			MD5 md5CryptoService = new MD5CryptoServiceProvider();
			byte[] data = Encoding.Default.GetBytes(input);
			data = md5CryptoService.ComputeHash(data);
			for (int i = 0; i < data.Length; i++)
			{
				sb.Append(data[i].ToString("X2"));
			}
		}
		catch (Exception error)
		{
			Debug.Log("calculateMD5Hash error: " + error.StackTrace);
		}
		return sb.ToString();
	}
}
