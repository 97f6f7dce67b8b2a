using System.IO;
using MideRel.Extensions;

namespace MideRel.Utils
{
	public static class PathUtil
	{
		/// <summary>
		/// Takes multiple path items and combine them together
		/// Examples: ("a/path") -> returns a/path
		///           ("a/", "path") -> returns a/path
		///           ("D:/", "path", "to file") -> returns D:/path/to file
		/// </summary>
		public static string Combine(params string[] paths)
		{
			// A null or empty array gives null.
			if(paths.IsNullOrEmpty())
			{
				return null;
			}
			var path = paths[0];
			for(var i = 1; i < paths.Length; ++i)
			{
				// Path.Combine drops earlier segments when a later one is rooted. Example: ("a",
				// "/b") gives "/b".
				path = Path.Combine(path, paths[i]);
			}
			return path;
		}

		public static string RemoveExtension(string path)
		{
			if(path.IsNullOrEmpty())
			{
				return null;
			}

			// Example: "dir/file.txt" becomes "dir/file". A path with no extension is returned
			// unchanged.
			var extension = Path.GetExtension(path) ?? string.Empty;

			return path.Substring(0, path.Length - extension.Length);
		}
	}
}
