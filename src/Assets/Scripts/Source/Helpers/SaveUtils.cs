/*
 * Turns serializable objects into Base64 text and back with BinaryFormatter, and flattens a string
 * dictionary into one delimited string. ObjectToStr and StrToObject form a round trip, so text
 * produced by one is read back by the other with the same T.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

public static class SaveUtils {
    public static string ObjectToStr<T>(T _saveMe) {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, _saveMe);
        return Convert.ToBase64String(ms.GetBuffer());
    }

    public static T StrToObject<T>(string _data) where T : class {
        // Null or empty input returns null without using the formatter, and a deserialized object
        // that is not a T also yields null through the as cast.
        if (!string.IsNullOrEmpty(_data)) {
            BinaryFormatter bf = new BinaryFormatter();
            try {
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(_data));
                return bf.Deserialize(ms) as T;

            } catch (UnityEngine.UnityException unityException) {
                throw new UnityEngine.UnityException(unityException.Message);
            }
        }
        return null;
    }
    public static string ToString(this Dictionary<string, string> d, string keyValueSeparator, string sequenceSeparator) {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in d) {
            stringBuilder.Append(pair.Key);
            stringBuilder.Append(keyValueSeparator);
            stringBuilder.Append(pair.Value);
            stringBuilder.Append(sequenceSeparator);
        }
        if (stringBuilder.Length == 0) {
            return string.Empty;
        }
        // Drops exactly one trailing character: {"a":"1","b":"2"} with "=" and ";" gives a=1;b=2.
        return stringBuilder.ToString(0, stringBuilder.Length - 1);
    }
}
