// Stand-in for the host's Common.FileSystemUtilities: only the call that the plug-in makes.
using System;
using System.Collections.Generic;

namespace Common.FileSystemUtilities
{
    public static class FileSystem
    {
        /// <summary>
        /// Returns path relative to the folder basePath, with "..\" parts where path lies
        /// outside it; a path with nothing in common with basePath (another drive) is returned as it is.
        /// </summary>
        public static string MakePathRelative(string basePath, string path)
        {
            string[] baseParts = basePath.TrimEnd('\\').Split('\\');
            string[] pathParts = path.Split('\\');
            int common = 0;
            while (common < baseParts.Length && common < pathParts.Length
                && string.Equals(baseParts[common], pathParts[common], StringComparison.OrdinalIgnoreCase))
            {
                common++;
            }

            if (common == 0)
            {
                return path;
            }

            List<string> parts = new List<string>();
            for (int i = common; i < baseParts.Length; i++)
            {
                parts.Add("..");
            }

            for (int i = common; i < pathParts.Length; i++)
            {
                parts.Add(pathParts[i]);
            }

            return string.Join("\\", parts);
        }
    }
}
