using System;

namespace App.Backup
{
    class RandomName
    {
        private const string Letters = "abcdefghijklmnopqrstuvwxyz0123456789";
        private static Random random = new Random();

        /// <summary>
        /// A random name of the given length, made of lower-case letters and digits; used for
        /// temporary folders.
        /// </summary>
        public static string Generate(int length)
        {
            char[] name = new char[length];
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    name[i] = Letters[random.Next(Letters.Length)];
                }
            }
            return new string(name);
        }
    }
}
