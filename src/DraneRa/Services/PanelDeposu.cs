/*
 * Stores the panel address and window placement as indented JSON in panel.json, inside a per-user
 * roaming folder unless another folder is given. It also names a separate local folder for the
 * browser profile. Loading runs the stored address back through PanelAdresi.Coz, so a hand-edited
 * or unusable value comes back as null. A missing file, a file holding JSON null, or an unreadable
 * or malformed file all give fresh default settings.
 */
using System.IO;
using System.Text.Json;
using VelviRo.Models;

namespace DraneRa.Services;

// `<panel>.solnomex.com/admin/` adresini ve pencere konumunu taşır.
public sealed class PanelAyarlari
{
    public string? PanelAdresi { get; set; }

    public PencereKonumu Pencere { get; set; } = new();
}

public sealed class PanelDeposu
{
    private static readonly JsonSerializerOptions Bicim = new() { WriteIndented = true };

    private readonly string _dosya;

    public PanelDeposu(string? dizin = null)
    {
        dizin ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Solnomex");
        // CreateDirectory does nothing when the folder already exists, so constructing a store
        // again is harmless.
        Directory.CreateDirectory(dizin);
        _dosya = Path.Combine(dizin, "panel.json");
    }

    public PanelAyarlari Yukle()
    {
        try
        {
            if (File.Exists(_dosya) && JsonSerializer.Deserialize<PanelAyarlari>(File.ReadAllText(_dosya)) is { } ayar)
            {
                ayar.PanelAdresi = PanelAdresi.Coz(ayar.PanelAdresi);
                return ayar;
            }
        }
        catch (Exception istisna) when (istisna is JsonException or IOException)
        {
            // Bozuk dosya açılışı engellemez: boş ayarlarla başlanır.
        }
        return new PanelAyarlari();
    }

    public void Kaydet(PanelAyarlari ayarlar)
    {
        var gecici = _dosya + ".tmp";
        // Writing a .tmp sibling and then moving it over panel.json means an interrupted write
        // leaves the previous file intact rather than a truncated one.
        File.WriteAllText(gecici, JsonSerializer.Serialize(ayarlar, Bicim));
        File.Move(gecici, _dosya, overwrite: true);
    }

    // Oturum ve çerezler ayrı bir profil dizininde durur.
    public static string ProfilDizini => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Solnomex", "PanelProfili");
}
