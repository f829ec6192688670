/*
 * Strips characters unusable in file names, including spaces and control characters, and turns ':'
 * and '?' into '_'. For example, "A B:C?" becomes "AB_C_".
 */
using System;

namespace ValvoLor.Readers.Tacho
{
    public class NameFilter
    {
        private static char[] ILLEGAL_CHARACTERS = { '/', '\n', '\r', '\t', '\0', '\f', '`', '*', '\\', '<', '>', '|', '\"', ' ', '\u0001' };

        public static string FilterFileName(string name)
        {
            for (int i=0; i< name.Length; i++)
            {
                foreach (char ILLEGAL_CHARACTER in ILLEGAL_CHARACTERS)
                {
                    name = name.Replace(ILLEGAL_CHARACTER.ToString(), "");
                }
            }
            name = name.Replace(":", "_");
            name = name.Replace("?", "_");
            return name;
        }

    }
}
