/*
 * Save-value encoding: a number as invariant text, DES (CBC, PKCS7) with a fixed key and IV, then Base64.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Tools {
    public static class EncryptUtil {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("rUn3Lane");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("c0inPath");

        public static string EncryptDES(int value) {
            return Encrypt(value.ToString(CultureInfo.InvariantCulture));
        }

        public static string EncryptDES(double value) {
            return Encrypt(value.ToString(CultureInfo.InvariantCulture));
        }

        public static string DecryptDES(string text) {
            using (DES des = DES.Create()) {
                des.Key = Key;
                return Encoding.UTF8.GetString(des.DecryptCbc(Convert.FromBase64String(text), IV));
            }
        }

        public static int DecryptDES2Int(string text) {
            return int.Parse(DecryptDES(text), CultureInfo.InvariantCulture);
        }

        public static double DecryptDES2Double(string text) {
            return double.Parse(DecryptDES(text), CultureInfo.InvariantCulture);
        }

        private static string Encrypt(string text) {
            using (DES des = DES.Create()) {
                des.Key = Key;
                return Convert.ToBase64String(des.EncryptCbc(Encoding.UTF8.GetBytes(text), IV));
            }
        }
    }
}
