using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using Gibberish.Models;

namespace Gibberish.Services;

/// <summary>
/// Loads settings.json on construction, holds it in memory and writes it back whole. The licence
/// key and instance ID are plaintext in memory and DPAPI-encrypted on disk.
/// </summary>
public class SettingsService
{
    private static readonly string SettingsDir = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        "Gibberish");
    private static readonly string SettingsFile = Path.Combine(SettingsDir, "settings.json");

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    public AppSettings Settings { get; private set; } = new();

    public SettingsService()
    {
        Load();
    }

    public void Load()
    {
        try
        {
            if (File.Exists(SettingsFile))
            {
                var json = File.ReadAllText(SettingsFile);
                // A file holding JSON "null" deserialises to null, so fall back to defaults rather
                // than leave Settings null.
                Settings = JsonSerializer.Deserialize<AppSettings>(json, JsonOptions) ?? new AppSettings();
                // Unprotect returns null when decryption fails, e.g. a file copied from another
                // Windows user, so the key reads as absent instead of failing the whole load.
                Settings.LicenseKey = Unprotect(Settings.LicenseKey);
                Settings.InstanceId = Unprotect(Settings.InstanceId);
            }
        }
        catch
        {
            // Any read or parse error resets to defaults; the broken file stays on disk until the
            // next Save overwrites it.
            Settings = new AppSettings();
        }

        // Prune history older than 30 days
        var cutoff = DateTime.UtcNow.AddDays(-30);
        // Runs on both the loaded and the default path, so history never holds more than 30 days
        // in memory.
        Settings.ConversionHistory.RemoveAll(r => r.Timestamp < cutoff);
    }

    public void Save()
    {
        try
        {
            Directory.CreateDirectory(SettingsDir);
            // Encrypt only for serialisation, then put the plaintext back so callers keep reading
            // readable values.
            var licenseKey = Settings.LicenseKey;
            var instanceId = Settings.InstanceId;
            Settings.LicenseKey = Protect(licenseKey);
            Settings.InstanceId = Protect(instanceId);
            var json = JsonSerializer.Serialize(Settings, JsonOptions);
            Settings.LicenseKey = licenseKey;
            Settings.InstanceId = instanceId;
            // Writing to a temp file and moving it over the target means a crash mid-write leaves
            // the previous settings.json intact.
            var tmp = SettingsFile + ".tmp";
            File.WriteAllText(tmp, json);
            File.Move(tmp, SettingsFile, overwrite: true);
            // Applied after the move because the moved file keeps the temp file's ACL, not the old
            // target's.
            RestrictToCurrentUser(SettingsFile);
        }
        catch { }
    }

    public void AddConversionRecord(string fromLanguage, string toLanguage, int charCount)
    {
        Settings.ConversionHistory.Add(new ConversionRecord
        {
            Timestamp = DateTime.UtcNow,
            FromLanguage = fromLanguage,
            ToLanguage = toLanguage,
            CharacterCount = charCount
        });

        // Prune entries older than 30 days
        var cutoff = DateTime.UtcNow.AddDays(-30);
        // Pruning here keeps the list bounded in long sessions that never reload.
        Settings.ConversionHistory.RemoveAll(r => r.Timestamp < cutoff);
        Save();
    }

    /// <summary>
    /// Timestamps are stored in UTC; converting each to local time makes "today" follow the user's
    /// local midnight.
    /// </summary>
    public int TodayConversionCount()
    {
        var today = DateTime.Now.Date;
        return Settings.ConversionHistory.Count(r => r.Timestamp.ToLocalTime().Date == today);
    }

    // Restrict settings.json to the current user: inherited rules are dropped, every
    // explicit rule is removed and only the current user gets full control. On a shared
    // or terminal server this keeps other users from reading the license key, instance ID
    // and conversion history.
    private static void RestrictToCurrentUser(string filePath)
    {
        try
        {
            var fileInfo = new FileInfo(filePath);
            var security = fileInfo.GetAccessControl();
            // Protection must be set before the loop, otherwise inherited rules would still apply
            // once explicit ones are removed.
            security.SetAccessRuleProtection(isProtected: true, preserveInheritance: false);

            foreach (FileSystemAccessRule rule in security.GetAccessRules(true, true, typeof(SecurityIdentifier)))
                security.RemoveAccessRule(rule);

            var currentUser = WindowsIdentity.GetCurrent().User;
            if (currentUser != null)
                security.AddAccessRule(new FileSystemAccessRule(
                    currentUser, FileSystemRights.FullControl, AccessControlType.Allow));

            fileInfo.SetAccessControl(security);
        }
        catch
        {
            // Locking down is best-effort; if the filesystem doesn't support ACLs
            // (e.g. unusual FAT/network shares) we silently fall through with default ACLs.
        }
    }

    // Encrypt for at-rest protection. Only applied for fields that are non-null/non-empty;
    // the DPAPI ciphertext is Base64 so it is plain JSON-safe. Encryption falls back to the
    // plain input on failure; decryption yields null when the value cannot be decrypted.
    private static string Protect(string? plaintext)
    {
        // Null or empty is written as is, so an unset key stays unset.
        if (string.IsNullOrEmpty(plaintext)) return plaintext!;
        // The prefix prevents double encryption if a value is saved while still encrypted.
        if (plaintext.StartsWith(DpapiPrefix)) return plaintext; // already encrypted
        try
        {
            var ciphertext = ProtectedData.Protect(
                Encoding.UTF8.GetBytes(plaintext), null, DataProtectionScope.CurrentUser);
            return DpapiPrefix + Convert.ToBase64String(ciphertext);
        }
        catch
        {
            // On failure the plaintext is written, and Unprotect passes it back unchanged since it
            // lacks the prefix.
            return plaintext;
        }
    }

    /// <summary>
    /// Marks encrypted values so plaintext from older files is still readable.
    /// </summary>
    private const string DpapiPrefix = "DPAPI:";

    private static string? Unprotect(string? value)
    {
        if (string.IsNullOrEmpty(value)) return value;
        if (!value.StartsWith(DpapiPrefix)) return value; // legacy/plaintext
        try
        {
            var raw = value[DpapiPrefix.Length..];
            var plaintext = ProtectedData.Unprotect(
                Convert.FromBase64String(raw), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plaintext);
        }
        catch
        {
            return null;
        }
    }
}
