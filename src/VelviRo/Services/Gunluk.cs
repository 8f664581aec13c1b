namespace VelviRo.Services;

/// <summary>
/// Çalışma kaydı.
/// </summary>
public static class Gunluk
{
    /// <summary>
    /// Shared lock object; one instance for the whole process.
    /// </summary>
    private static readonly object Kilit = new();

    /// <summary>
    /// Kayıt dosyasına tarih ve saatiyle bir satır ekler; dosya panel profiliyle aynı Solnomex klasöründedir.
    /// </summary>
    public static void Yaz(string metin)
    {
        var dizin = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Solnomex");
        lock (Kilit)
        {
            Directory.CreateDirectory(dizin);
            File.AppendAllText(Path.Combine(dizin, "gunluk.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {metin}{Environment.NewLine}");
        }
    }
}
