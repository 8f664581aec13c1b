/*
 * Collections and Pencere start non-null, so a freshly constructed instance needs no null checks.
 */
namespace VelviRo.Models;

/// <summary>Uygulamanın saklanan ayarları.</summary>
public sealed class UygulamaAyarlari
{
    public string? SeciliKod { get; set; }

    public List<Tedarikci> Tedarikciler { get; set; } = new();

    public PencereKonumu Pencere { get; set; } = new();

    public List<string> Kisayollar { get; set; } = new();
}
