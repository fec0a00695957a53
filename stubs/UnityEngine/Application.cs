// A plain stand-in for the Unity engine, which is not rebuilt here: Application, Time and WWW.
// There is no renderer, so CaptureScreenshot writes a blank PNG of the screen's size.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string persistentDataPath = Folder("PersistentData");
		public static string streamingAssetsPath = Folder("StreamingAssets");

		// Set by Quit(); the host's loop reads it.
		public static bool quitRequested;

		public static void Quit() { quitRequested = true; }

		// Writes a blank (black) PNG of the screen's size × superSize, under persistentDataPath.
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int width = Screen.width * superSize, height = Screen.height * superSize;
			var pixels = new MemoryStream();
			using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + width * 3];
				for (var y = 0; y < height; y++) zlib.Write(row);
			}
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 2;
			using (var file = File.Create(Path.Combine(persistentDataPath, filename)))
			{
				file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				WriteChunk(file, "IHDR", header);
				WriteChunk(file, "IDAT", pixels.ToArray());
				WriteChunk(file, "IEND", new byte[0]);
			}
		}

		private static void WriteChunk(Stream file, string type, byte[] data)
		{
			var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			var number = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
			file.Write(number);
			file.Write(typed);
			uint crc = 0xFFFFFFFF;
			foreach (var b in typed)
			{
				crc ^= b;
				for (var k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
			}
			BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
			file.Write(number);
		}

		private static string Folder(string name)
		{
			return Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, name)).FullName;
		}
	}

	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 1f / 3f;
		public static float timeScale = 1f;
		public static float deltaTime;
		public static float unscaledDeltaTime;
	}

	// Reads a file:// URL's bytes at once; any other URL, or a missing file, gives an error.
	public class WWW
	{
		public readonly bool isDone = true;
		public readonly byte[] bytes;
		public readonly string error;

		public WWW(string url)
		{
			var path = url.StartsWith("file://") ? url.Substring(7) : null;
			if (path != null && File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "Cannot read " + url;
		}
	}
}
