using System;
using System.IO;
using System.Text;

namespace norvetor.Shared.Text
{
    /// <summary>
    /// A collection of string utilities.
    /// </summary>
    public static class StringUtils
    {
        public const int DefaultStringLengthCeiling = 100;

        /// <summary>
        /// Appends a path delimeter if the passed in path does not already have one.
        /// </summary>
        /// <param name="path">The path to append the path delimeter to.</param>
        /// <returns>The path with the path delimeter at the end.</returns>
        public static string AppendPathDelimeter(string path)
        {
            string updatedPath = path;

            // An empty path is returned unchanged, so it never becomes a lone separator; a null
            // path throws on the Length check.
            if (updatedPath.Length > 0 && updatedPath[updatedPath.Length - 1] != Path.DirectorySeparatorChar)
                updatedPath += Path.DirectorySeparatorChar;

            return updatedPath;
        }

        /// <summary>
        /// Generates a string of the given number of random uppercase characters.
        /// </summary>
        /// <returns>The randomized string.</returns>
        public static string GenerateString(int size)
        {
            var builder = new StringBuilder();

            if (size > 0)
            {
                // The seed is the low 32 bits of the current tick count, so calls made within the
                // same tick can produce the same string.
                var random = new Random((int)DateTime.Now.Ticks);

                char ch;
                int i = 0;
                int shift;

                for (i = 0; i < size; i++)
                {
                    // NextDouble is in [0, 1), so this yields 65 through 90, the capital letters A
                    // to Z; for example 0.5 gives floor(13 + 65) = 78, which is 'N'.
                    shift = Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65));

                    ch = Convert.ToChar(shift);
                    builder.Append(ch);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Generates a random string based on the default length ceiling defined in this utility.
        /// </summary>
        /// <returns>The randomized string.</returns>
        public static string GenerateString()
        {
            var random = new Random((int)DateTime.Now.Ticks);
            // Next excludes its upper bound, so the length is 0 to 99, and a length of 0 gives an
            // empty string.
            int size = random.Next(DefaultStringLengthCeiling);

            return GenerateString(size);
        }
    }
}
