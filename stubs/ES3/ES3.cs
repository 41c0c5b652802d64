// Working replacement of Easy Save 3's key store for running the game headless: each save file is a
// real file under Application.persistentDataPath holding one JSON value per key, AES-encrypted on request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public class ES3Settings
{
    public ES3.EncryptionType encryptionType = ES3.EncryptionType.None;
    public string encryptionPassword = "";

    public ES3Settings(ES3.EncryptionType encryptionType, string password)
    {
        this.encryptionType = encryptionType;
        this.encryptionPassword = password;
    }

    ES3Settings() { }

    // Easy Save's default settings, shipped next to the game as ES3Defaults.json; read on every use.
    internal static ES3Settings LoadDefaults()
    {
        // Easy Save itself reads its default settings from an ES3Defaults asset under Resources,
        // whereas this stub needs ES3Defaults.json beside the binary and throws
        // FileNotFoundException when that file is missing.
        string path = Path.Combine(AppContext.BaseDirectory, "ES3Defaults.json");
        if (!File.Exists(path))
            throw new FileNotFoundException("Easy Save default settings file is missing: " + path, path);
        var d = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        var s = new ES3Settings();
        if (d.TryGetValue("encryptionType", out var enc)) s.encryptionType = Enum.Parse<ES3.EncryptionType>(enc, true);
        if (d.TryGetValue("encryptionPassword", out var pw)) s.encryptionPassword = pw;
        return s;
    }
}

public static class ES3
{
    public enum EncryptionType { None, AES }

    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };
    static readonly byte[] Magic = Encoding.ASCII.GetBytes("ES3AES1\n");
    const int SaltSize = 16, IvSize = 16, Iterations = 10000;
    static readonly Dictionary<string, byte[]> keyCache = new Dictionary<string, byte[]>();

    public static bool FileExists(string file) { return File.Exists(PathOf(file)); }

    public static bool KeyExists(string key, string file, ES3Settings settings)
    {
        var data = Read(file, settings);
        return data != null && data.ContainsKey(key);
    }

    public static void Save<T>(string key, T value, string file, ES3Settings settings)
    {
        var data = Read(file, settings) ?? new Dictionary<string, JsonElement>();
        data[key] = JsonSerializer.SerializeToElement(value, Json);
        Write(file, settings, data);
    }

    public static T Load<T>(string key, string file, ES3Settings settings)
    {
        var data = Read(file, settings);
        if (data == null) throw new FileNotFoundException("File \"" + PathOf(file) + "\" could not be found.");
        if (!data.TryGetValue(key, out var v)) throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + file + "\".");
        return Convert<T>(key, v);
    }

    public static T Load<T>(string key, string file, T defaultValue, ES3Settings settings)
    {
        var data = Read(file, settings);
        if (data == null || !data.TryGetValue(key, out var v)) return defaultValue;
        return Convert<T>(key, v);
    }

    static T Convert<T>(string key, JsonElement v)
    {
        try { return v.Deserialize<T>(Json); }
        catch (JsonException e) { throw new FormatException("Key \"" + key + "\" does not hold a " + typeof(T).Name + ".", e); }
    }

    static string PathOf(string file) { return Path.Combine(UnityEngine.Application.persistentDataPath, file); }

    // Returns null when the file does not exist; throws when it exists but cannot be read with these settings.
    static Dictionary<string, JsonElement> Read(string file, ES3Settings settings)
    {
        string path = PathOf(file);
        if (!File.Exists(path)) return null;
        settings = settings ?? ES3Settings.LoadDefaults();
        byte[] bytes = File.ReadAllBytes(path);
        try
        {
            if (settings.encryptionType == EncryptionType.AES) bytes = Decrypt(bytes, settings.encryptionPassword);
            return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(bytes, Json)
                ?? throw new FormatException("File is empty.");
        }
        catch (Exception e) when (e is CryptographicException || e is JsonException || e is FormatException)
        {
            throw new FormatException("Could not load file \"" + path + "\" with encryption " + settings.encryptionType
                + ": it is corrupt, or was saved with different encryption settings or password.", e);
        }
    }

    // A call without settings uses the default settings.
    static void Write(string file, ES3Settings settings, Dictionary<string, JsonElement> data)
    {
        settings = settings ?? ES3Settings.LoadDefaults();
        string path = PathOf(file);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        // Each key maps straight to its value's JSON, with none of the type entry Easy Save writes
        // beside every saved value, so files from this stub and from Easy Save do not read each
        // other.
        byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(data, new JsonSerializerOptions(Json) { WriteIndented = true });
        if (settings.encryptionType == EncryptionType.AES) bytes = Encrypt(bytes, settings.encryptionPassword);
        string tmp = path + ".tmp";
        File.WriteAllBytes(tmp, bytes);
        File.Move(tmp, path, true);
    }

    // One salt for this process's writes, so the key is derived once; each write gets a new IV.
    static readonly byte[] WriteSalt = RandomNumberGenerator.GetBytes(SaltSize);

    // Encrypted layout: magic | salt | IV | AES-256-CBC(PKCS7) ciphertext, key = PBKDF2-SHA256(password, salt).
    static byte[] Encrypt(byte[] plain, string password)
    {
        byte[] salt = WriteSalt, iv = RandomNumberGenerator.GetBytes(IvSize);
        using var aes = Aes.Create();
        aes.Key = DeriveKey(password, salt);
        byte[] cipher = aes.EncryptCbc(plain, iv);
        var ms = new MemoryStream();
        ms.Write(Magic); ms.Write(salt); ms.Write(iv); ms.Write(cipher);
        return ms.ToArray();
    }

    static byte[] Decrypt(byte[] data, string password)
    {
        int head = Magic.Length + SaltSize + IvSize;
        if (data.Length < head + 16 || !data.AsSpan(0, Magic.Length).SequenceEqual(Magic))
            throw new FormatException("File is not AES-encrypted by ES3.");
        using var aes = Aes.Create();
        aes.Key = DeriveKey(password, data.AsSpan(Magic.Length, SaltSize).ToArray());
        return aes.DecryptCbc(data.AsSpan(head), data.AsSpan(Magic.Length + SaltSize, IvSize));
    }

    static byte[] DeriveKey(string password, byte[] salt)
    {
        string id = password + "\0" + System.Convert.ToBase64String(salt);
        lock (keyCache)
        {
            if (!keyCache.TryGetValue(id, out var key))
                keyCache[id] = key = Rfc2898DeriveBytes.Pbkdf2(password ?? "", salt, Iterations, HashAlgorithmName.SHA256, 32);
            return key;
        }
    }
}
