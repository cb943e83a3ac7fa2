/*
 * Has the same shape as AppleTangle: a Base64 byte table, a 15-entry index list and an integer
 * key. They are released only through Data(), which returns null when IsPopulated is false and
 * otherwise passes all three to the shared static helper.
 */
using System;
namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        private static byte[] data = System.Convert.FromBase64String("Yx0AmyRo+0O/pmBTeVaFggbpsubS2j3lz1EIf1ejeuGGujbZuCSG7IliDEWtERBDQtvvmc9X+D2Wvf0pKuNC+pZ7aidcP86hvAQiKgyYgPZkdzshmLMfU/jQQV34ArIJ0Z5dCVG+BQj8iPc/LRcK1mgol7aO9zUoNgu8AtnpAzaH/ufhgfjSi4ApKc0aWQ+1xPnOb3/8cKiJakqlUFg0vMdwqkl9KeZkjw2q23Fczhk4zcKQ1GblxtTp4u3OYqxiE+nl5eXh5OddR7aUJ4JL6aAWAvaUd1fC7hSZlmbl6+TUZuXu5mbl5eR5MvbEXbRecSj2VJq8wPZ7Vl4cTlvF0Dj/m9fOoltxqLA7qN8/A4vYXv/F/5qvxjPuS7kROG/eg+bn5eTl");
        private static int[] order = new int[] { 8,9,3,12,6,5,7,7,12,12,11,12,13,13,14 };
        private static int key = 228;

        public readonly static bool IsPopulated = true;

        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
