/*
 * Persists a test-mode on/off flag in PlayerPrefs, XOR-masking both the key and the stored value
 * with the application's product name. A missing key, or any unmasked value other than the enabled
 * marker, reads as disabled.
 */
namespace DRATEREX.Base.TestMode.Services
{
    using UnityEngine;
    using System.Text;

    public class DPBaseTestModePrefs
    {
        private const string PrefsKey = "IsTestModeEnabled";
        private const string PrefsValueEnabled = "111111";
        private const string PrefsValueDisabled = "000000";

        public static bool GetIsEnabled()
        {
            bool isEnabled = false;
            string key = EncryptOrDecrypt(PrefsKey, Application.productName);
            if (PlayerPrefs.HasKey(key))
            {
                isEnabled = EncryptOrDecrypt(PlayerPrefs.GetString(key), Application.productName) == PrefsValueEnabled;
            }
            return isEnabled;
        }

        public static void SetIsEnabled(bool isEnabled)
        {
            PlayerPrefs.SetString(EncryptOrDecrypt(PrefsKey, Application.productName),
                                  EncryptOrDecrypt(isEnabled ? PrefsValueEnabled : PrefsValueDisabled, Application.productName));
            // Writes the preference to disk now rather than at application quit.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// XOR with the same key undoes itself, so one method both masks and unmasks. The key
        /// repeats: for a 3-character key, text index 5 uses key[5 % 3] = key[2].
        /// </summary>
        private static string EncryptOrDecrypt(string text, string key)
        {
            var res = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                uint x1 = text[i];
                // The key must be non-empty, or the modulo throws DivideByZeroException.
                uint x2 = key[i % key.Length];
                char result = (char)(x1 ^ x2);
                res.Append(result);
            }
            return res.ToString();
        }
    }
}
