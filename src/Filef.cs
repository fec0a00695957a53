using UnityEngine;
using System;
using System.IO;

namespace Zalrarix
{
	public static class Filef
	{
		public static void CreateFileInData(string localUrl, byte[] bytes)
		{
			var filePath = Path.Combine(GetDataPath(), localUrl);
			var dirPath = GetDataPath();
			localUrl = localUrl.Replace("\\", "/");
			string[] chunks = localUrl.Split('/');
			for (int cIndex = 0; cIndex < chunks.Length - 1; cIndex++)
			{
				dirPath += "/";
				dirPath += chunks[cIndex];
			}
			if (!Directory.Exists(dirPath)){
				Directory.CreateDirectory(dirPath);
			}
			FileStream fileDest = File.Create(filePath);
			fileDest.Write(bytes, 0, bytes.Length);
			fileDest.Close();
		}

		public static void DeleteFileInData(string localUrl)
		{
			var filePath = Path.Combine(GetDataPath(), localUrl);
			var dirPath = GetDataPath();
			localUrl = localUrl.Replace("\\", "/");
			string[] chunks = localUrl.Split('/');
			for (int cIndex = 0; cIndex < chunks.Length - 1; cIndex++)
			{
				dirPath += "/";
				dirPath += chunks[cIndex];
			}
			if (!Directory.Exists(dirPath)){
				Directory.CreateDirectory(dirPath);
			}
			File.Delete(filePath);
		}

		public static bool ExistsInData(string localUrl)
		{
			var filePath = Path.Combine(GetDataPath(), localUrl);
			return File.Exists(filePath);
		}

		public static bool ExistsInStreamingAssets(string localUrl)
		{
			var filePath = Path.Combine(GetStreamingAssetsPath(), localUrl);
			return File.Exists(filePath);
		}

		public static string GetDataWWW(string localUrl)
		{
			var filePath = Path.Combine(GetDataPath(), localUrl);
			#if UNITY_ANDROID || UNITY_IOS || UNITY_EDITOR
				if(Application.platform == RuntimePlatform.IPhonePlayer ||
				   Application.platform == RuntimePlatform.OSXEditor ||
				   Application.platform == RuntimePlatform.OSXPlayer
				){ filePath = Uri.EscapeUriString(filePath); }
			#endif

			filePath = "file://" + filePath;

			return filePath;
		}

		public static string GetStreamingAssetsWWW(string localUrl, bool formatForWebView)
		{
			var filePath = Path.Combine(GetStreamingAssetsPath(), localUrl);
			if(formatForWebView) filePath = Path.Combine("file:///android_asset/", localUrl);

			#if UNITY_ANDROID || UNITY_IOS || UNITY_EDITOR
				if(Application.platform == RuntimePlatform.IPhonePlayer ||
				   Application.platform == RuntimePlatform.OSXEditor ||
				   Application.platform == RuntimePlatform.OSXPlayer
				){ filePath = Uri.EscapeUriString(filePath); }
			#endif
			
			return filePath;
		}

		public static string GetDataPath()
		{
			return Application.persistentDataPath;
		}
		
		public static string GetStreamingAssetsPath()
		{
			return Application.streamingAssetsPath;
		}

		public static bool IsValidWWW(WWW www)
		{
			bool ret = true;
			
			if (www == null)
			{
				ret = false;
			}
			else if (!www.isDone)
			{
				ret = false;
			}
			else if (!string.IsNullOrEmpty(www.error))
			{
				ret = false;
			}
			else if (www.bytes == null)
			{
				ret = false;
			}
			else if (www.bytes.Length == 0)
			{
				ret = false;
			}
			
			return ret;
		}

		public static bool IsValidURL(string url)
		{
			bool ret = true;
			
			if (string.IsNullOrEmpty(url))
			{
				ret = false;
			}
			else if (url == "null")
			{
				ret = false;
			}
			
			return ret;
		}
	}
}
