using System;
using System.IO;

namespace cylaria.Core
{
	public class ImageLib
	{
		private static readonly string[] IMAGE_EXTENSIONS = { "jpg", "jpeg", "gif", "png", "bmp" };

		/// <summary>
		/// The extension without its dot, in lower case; empty when the name has none.
		/// </summary>
		public static string GetExtension(string fileName)
		{
			int dot = fileName.LastIndexOf('.');
			return dot < 0 ? "" : fileName.Substring(dot + 1).ToLower();
		}

		public static bool IsImage(string fileName)
		{
			return Array.IndexOf(IMAGE_EXTENSIONS, GetExtension(fileName)) >= 0;
		}

		/// <summary>
		/// The last segment of a path, split on the given separator and on this host's own.
		/// </summary>
		public static string GetFileName(string path, char separator)
		{
			string[] parts = path.Split(separator, Path.DirectorySeparatorChar);
			return parts[parts.Length - 1];
		}
	}
}
