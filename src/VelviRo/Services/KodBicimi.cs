namespace VelviRo.Services;

/// <summary>
/// Tedarikçi kodu bicimi. Aracının üç yerinde de aynı kurallar geçerli:
/// bayiye kullanıcı adıyla gönderilen, birleştirmenin olanlardan bulduğu, protokol bağlantısından gelen.
/// Bu üçü ayrı ayrı denetlenseydi biri birinden ayrılabilirdi: bayiye geçerli diye giden koda
/// olanlardan gelen reddedilirdi, ya da tersi. Proje kuralı: tek doğruluk kaynağı.
/// </summary>
public static class KodBicimi
{
    /// <summary>
    /// Exactly eight ASCII digits; null, shorter, longer or non-ASCII digits all fail.
    /// </summary>
    public static bool GecerliMi(string? kod) =>
        kod is { Length: 8 } && kod.All(char.IsAsciiDigit);

    /// <summary>Konuşma kutusuna yazılan değer için: rakam dışındaki her şeyi siler, 8 hanede keser.</summary>
    public static string Temizle(string? metin) =>
        new((metin ?? "").Where(char.IsAsciiDigit).Take(8).ToArray());

    /// <summary>
    /// <c>solnomex://baglan?kod=…</c> bağlantısından kodu çıkarır.
    /// </summary>
    public static string? ProtokoldenKod(string? arguman)
    {
        // Canonicalization is off so the query stays as written: Uri would otherwise decode "%38" to "8".
        if (!Uri.TryCreate(arguman, new UriCreationOptions { DangerousDisablePathAndQueryCanonicalization = true }, out var adres)
            || adres.Scheme != "solnomex" || !adres.Host.Equals("baglan", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }
        // Query values are compared raw, not URL-decoded, so an encoded digit fails GecerliMi.
        foreach (var parca in adres.Query.TrimStart('?').Split('&'))
        {
            var cift = parca.Split('=', 2);
            // The first valid "kod" wins; an invalid earlier "kod" is skipped, not fatal.
            if (cift.Length == 2 && cift[0] == "kod" && GecerliMi(cift[1]))
            {
                return cift[1];
            }
        }
        return null;
    }
}
