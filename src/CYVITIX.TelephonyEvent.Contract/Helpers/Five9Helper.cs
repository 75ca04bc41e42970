using System;
using System.Security.Cryptography;
using System.Text;

namespace CYVITIX.TelephonyEvent.Contract.Helpers;

/// <summary>
/// Helper methods for Five9 operations.
/// </summary>
public static class Five9Helper
{
    /// <summary>
    /// Computes a SHA256 hash of the provided raw data.
    /// </summary>
    /// <param name="rawData">The raw data to hash.</param>
    /// <returns>A hexadecimal string representation of the hashed data.</returns>
    public static string ComputeSha256Hash(string rawData)
    {
        using SHA256 sha256 = SHA256.Create();
        byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(rawData));
        return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
    }
}
