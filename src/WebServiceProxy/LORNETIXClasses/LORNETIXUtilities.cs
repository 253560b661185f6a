/*
 * Converts each string with int.Parse, so a null array or any null, non-numeric or out-of-range
 * entry throws.
 */
using System;

namespace LORNETIXClasses
{
    public static class LORNETIXUtilities
    {
        public static int[] StringArrayToIntArray(string[] i_Values)
        {
            return Array.ConvertAll(i_Values, int.Parse);
        }
    }
}
