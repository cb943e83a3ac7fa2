/*
 * Holds a fixed Base64 byte table, an index list and an integer, and exposes them only through
 * Data(). Data() returns null when IsPopulated is false. Otherwise it returns whatever the shared
 * static helper called below builds from all three fields. Nothing here writes to the fields after
 * static initialization, so each call passes the helper identical inputs.
 */
using System;
namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        /// <summary>
        /// Decoded once during static initialization. A malformed string would throw there,
        /// surfacing as a type initializer exception on the first use of the class.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("UFwfGQ4IFRoVHx0IGVwMExAVHwUl23l1AGs8Km1iCK/L919HO9+pE2P5//ln5UE7S47V5zzyUKjN7G6kXD89TP59XkxxenVW+jT6i3F9fX3CiA/nkq4Yc7cFM0ik3kKFBIMXtPxoV6wVO+gKdYKIF/FSPNqLOzEDBVwdDw8JERkPXB0fHxkMCB0SHxl0Ikz+fW16fylhXHj+fXRM/n14THF6dVb6NPqLcX19eXl8f/59fXwgAz3U5IWtthrgWBdtrN/HmGdWv2NcExpcCBQZXAgUGRJcHQwMEBUfHXl8f/59c3xM/n12fv59fXyY7dV1Y+2nYjssl3mRIgX4UZdK3iswKZBaTFh6fyl4d29hPQwMEBlcPxkOCBUaFR8dCBUTElw9CQgUEw4VCAVNT0omTB5Nd0x1en8peHpvfikvTW8uGRAVHRIfGVwTElwIFBUPXB8ZDtffDe47Lym901M9z4SHnwyxmt8wDBAZXC4TEwhcPz1MYmtxTEpMSE5SPNqLOzEDdCJMY3p/KWFfeGRMaklOTUhMT0oma3FPSUxOTEVOTUhMTP54x0z+f9/cf359fn59fkxxenVW+jT6i3F9fXl5fEweTXdMdXp/KWpMaHp/KXh/b3E9DAwQGVwuExMINaQK409oGd0L6LVRfn99fH3f/n16fylhcnhqeGhXrBU76Ap1gogX8UrlMFEEy5Hw56CPC+eOCq4LTDO9dFd6fXl5e359amIUCAgMD0ZTUwsGTP59Ckxyen8pYXN9fYN4eH9+fctnwe8+WG5Wu3NhyjHgIh+0N/xryUbRiHNyfO53zV1qUgipQHGnHmoSGFwfExIYFQgVExIPXBMaXAkPGXpMc3p/KWFvfX2DeHlMf319g0xhCBQTDhUIBU1qTGh6fyl4f29xPQz+fXx6dVb6NPqLHxh5fUz9jkxWenh6b34pL01vTG16fyl4dm92PQwMOQJjMBcs6j31uAged2z/PftP9v1cHRIYXB8ZDggVGhUfHQgVExJcDKVKA737KaXb5cVOPoekqQ3iAt0uWJ6XrcsMo3M5nVu2jREEkZvJa2vUoAJeSbZZqaVzqheo3lhfbYvd0EFaG1z2TxaLcf6zopffU4UvFicYe5ABRf/3L1yvRLjNw+YzdheDV4BTTP2/enRXen15eXt+fkz9ymb9zwsLUh0MDBAZUh8TEVMdDAwQGR8dG/N0yFyLt9BQXBMMykN9TPDLP7MIFRoVHx0IGVweBVwdEgVcDB0OCAwQGVw/GQ4IFRoVHx0IFRMSXD0J92X1ooU3EIl7115MfpRkQoQsda9MbXp/KXh2b3Y9DAwQGVw1Eh9STXPhQY9XNVRmtIKyycVypSJgqrdB6eIGcNg79yeoaktPt7hzMbJoFa3zD/0cumcndVPuzoQ4NIwcROJpic1MJJAmeE7wFM/zYaIZD4MbIhnAGElfaTdpJWHP6IuK4OKzLMa9JCwQGVw1Eh9STVpMWHp/KXh3b2E9DB4QGVwPCB0SGB0OGFwIGQ4RD1wdtWUOiSFyqQMj545Zf8Yp8zEhcY0OHR8IFR8ZXA8IHQgZERkSCA9STLwfTwuLRntQKpemc11ypsYPZTPJLNb2qaaYgKx1e0vMCQld");
        /// <summary>
        /// Its 61 entries range from 13 to 60. Changing any entry changes what Data() returns.
        /// </summary>
        private static int[] order = new int[] { 44,52,49,13,50,32,40,33,47,17,41,14,15,41,14,47,38,24,40,31,33,44,52,47,27,30,48,35,28,59,47,43,59,59,34,49,47,45,58,53,54,56,51,45,47,47,53,50,58,49,52,54,55,58,59,56,59,59,58,59,60 };
        private static int key = 124;

        public readonly static bool IsPopulated = true;

        /// <summary>
        /// Callers must handle a null result, because the guard returns null instead of calling the
        /// helper.
        /// </summary>
        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
