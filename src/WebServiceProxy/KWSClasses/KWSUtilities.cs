/*
 * Small id helpers. GetDefaultId yields the string form of Guid.Empty, and IsValidId rejects that
 * string as well as null and empty. GetMachineUID MD5-hashes the UTF-8 machine name and reads the
 * 16 bytes as a Guid, so one machine name always yields the same id. ArrayToString joins elements
 * with single spaces and maps a null array to null and an empty array to an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace KWSClasses
{
    public static class KWSUtilities
    {
        public static string GetDefaultId()
        {
            return Guid.Empty.ToString();
        }

        public static bool IsValidId(string i_ID)
        {
            return !string.IsNullOrEmpty(i_ID) && (i_ID != GetDefaultId());
        }

        public static string ArrayToString<T>(T[] i_Array)
        {
            return (i_Array == null) ? null : string.Join(" ", i_Array);
        }

        public static int[] StringArrayToIntArray(string[] i_Values)
        {
            // Throws when the array is null or when int.Parse rejects any entry.
            return Array.ConvertAll(i_Values, int.Parse);
        }

        public static string GetMachineUID()
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).ToString();
            }
        }
    }
}
