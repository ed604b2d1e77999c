// Stand-in for the Easy Save 2 asset, written from DataUtil's calls. A path is "file?tag=…" with
// optional encrypt=true&password=… and savelocation=resources (the file is then read from the
// Resources folder under Application.dataPath). Many tags share one file, kept as JSON; encrypted
// values are AES-encrypted with a key made from the password.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

public static class ES2GlobalSettings
{
    public static string defaultEncryptionPassword = "es2-default-password";
}

public static class ES2
{
    class Spec
    {
        public string file, tag = "", password;
        public bool encrypt, hasTag;
    }

    static Spec Parse(string path)
    {
        var spec = new Spec();
        int q = path.IndexOf('?');
        spec.file = q < 0 ? path : path.Substring(0, q);
        bool resources = false;
        if (q >= 0)
            foreach (string pair in path.Substring(q + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? "" : pair.Substring(eq + 1);
                if (key == "tag") { spec.tag = value; spec.hasTag = true; }
                else if (key == "encrypt") spec.encrypt = value == "true";
                else if (key == "password") spec.password = value;
                else if (key == "savelocation") resources = value == "resources";
            }
        if (resources) spec.file = Path.Combine(Application.dataPath, "Resources", spec.file);
        return spec;
    }

    static Dictionary<string, string> Read(string file)
    {
        if (!File.Exists(file)) return new Dictionary<string, string>();
        return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
    }

    static void Write(string file, Dictionary<string, string> tags)
    {
        string dir = Path.GetDirectoryName(file);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        File.WriteAllText(file, JsonSerializer.Serialize(tags, new JsonSerializerOptions { WriteIndented = true }));
    }

    public static void Save<T>(T param, string path)
    {
        Spec spec = Parse(path);
        var tags = Read(spec.file);
        // Values are stored as invariant text and read back through Convert.ChangeType, so only
        // convertible types such as numbers, strings and bools round-trip; Easy Save 2 also saves
        // types such as Vector3 and arrays.
        string text = Convert.ToString(param, System.Globalization.CultureInfo.InvariantCulture);
        tags[spec.tag] = spec.encrypt ? Encrypt(text, spec.password) : text;
        Write(spec.file, tags);
    }

    public static T Load<T>(string path)
    {
        Spec spec = Parse(path);
        if (!Read(spec.file).TryGetValue(spec.tag, out string text))
            throw new KeyNotFoundException("ES2: no tag '" + spec.tag + "' in " + spec.file);
        if (spec.encrypt) text = Decrypt(text, spec.password);
        return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool Exists(string path)
    {
        Spec spec = Parse(path);
        return File.Exists(spec.file) && (!spec.hasTag || Read(spec.file).ContainsKey(spec.tag));
    }

    // Without a tag the whole file goes; with one, only that tag.
    public static void Delete(string path)
    {
        Spec spec = Parse(path);
        if (!spec.hasTag) { File.Delete(spec.file); return; }
        var tags = Read(spec.file);
        if (tags.Remove(spec.tag)) Write(spec.file, tags);
    }

    static byte[] Key(string password) { return SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")); }

    static string Encrypt(string text, string password)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = Key(password);
            byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
            var all = new byte[aes.IV.Length + data.Length];
            aes.IV.CopyTo(all, 0);
            data.CopyTo(all, aes.IV.Length);
            return Convert.ToBase64String(all);
        }
    }

    static string Decrypt(string text, string password)
    {
        byte[] all = Convert.FromBase64String(text);
        using (var aes = Aes.Create())
        {
            aes.Key = Key(password);
            byte[] iv = all[..16];
            return Encoding.UTF8.GetString(aes.DecryptCbc(all[16..], iv));
        }
    }
}
