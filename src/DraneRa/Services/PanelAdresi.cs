using System.Net.Http;
using System.Text.RegularExpressions;

namespace DraneRa.Services;

public enum AdresDurum
{
    // Adres yönetici paneline aittir.
    Tamam,
    // Girişe geçerli bir panel adresi yazılmamış.
    Gecersiz,
    // Sunucu açık ama adres panel olarak tanınmadı.
    Bulunamadi,
    // Sunucu'ya hiç erişilemiyor: bağlantı yok ya da site kapalı.
    Baglanti
}

// Yönetici paneli `<takma_ad>.solnomex.com/admin/` adresindedir.
public static partial class PanelAdresi
{
    private const string Kok = "solnomex.com";

    // Tek bir alan adı etiketi: ilk ve son karakter harf ya da rakam, ortası harf, rakam ya da tire; en çok 63 karakter.
    [GeneratedRegex("^[a-z0-9](?:[a-z0-9-]{0,61}[a-z0-9])?$")]
    private static partial Regex Etiket();

    // Girilen adres bir takma ad, bir konak adı ya da takma adı taşıyan tam bir URL olabilir;
    // hepsi mağazanın kendi panel adresine çevrilir. Çözemezse null döner.
    public static string? Coz(string? giris)
    {
        var adres = (giris ?? "").Trim().ToLowerInvariant();
        if (adres.Length == 0)
        {
            return null;
        }
        if (Etiket().IsMatch(adres))
        {
            // www is the main site's own host, not a shop, so it is refused as an alias.
            return adres == "www" ? null : $"https://{adres}.{Kok}/admin/";
        }
        if (!adres.Contains("://", StringComparison.Ordinal))
        {
            adres = "https://" + adres;
        }
        if (!Uri.TryCreate(adres, UriKind.Absolute, out Uri? uri) || uri.Scheme is not ("https" or "http")
            || uri.UserInfo.Length > 0 || !uri.IsDefaultPort
            || !uri.Host.EndsWith("." + Kok, StringComparison.Ordinal))
        {
            return null;
        }
        // Strips ".solnomex.com"; if more than one label is left, the Etiket check below rejects
        // it.
        var takmaAd = uri.Host[..^(Kok.Length + 1)];
        return takmaAd != "www" && Etiket().IsMatch(takmaAd) ? $"https://{takmaAd}.{Kok}/admin/" : null;
    }

    public static string Host(string panelAdresi) => new Uri(panelAdresi).Host;

    // Adresin gerçekten yönetici paneli olduğunu sunucudan sorar; "Bağlantı yok" ile "Böyle bir mağaza yok"u ayırt eder.
    public static async Task<AdresDurum> DogrulaAsync(string panelAdresi, HttpClient? istemci = null)
    {
        var http = istemci ?? Varsayilan;
        try
        {
            // Redirects follow the HttpClient default, so a login page reached by redirect still
            // counts as success.
            using var yanit = await http.GetAsync(panelAdresi);
            if (!yanit.IsSuccessStatusCode)
            {
                // Sunucu cevap verdi ama bu adres paneli değil.
                return AdresDurum.Bulunamadi;
            }
            var govde = await yanit.Content.ReadAsStringAsync();
            return govde.Contains("common/login", StringComparison.Ordinal)
                || govde.Contains("solnomex", StringComparison.OrdinalIgnoreCase)
                    ? AdresDurum.Tamam
                    // 200 ama girişi değil: mağazanın kendi sitesi, HTML'siz bir çıkış ya da bir alan-adı bekleme sayfası.
                    : AdresDurum.Bulunamadi;
        }
        catch (Exception istisna) when (istisna is HttpRequestException or TaskCanceledException)
        {
            // Ana site cevap veriyorsa bağlantı var, yalnız panel adresi yok demektir.
            return await AnaSiteAcikMiAsync(http) ? AdresDurum.Bulunamadi : AdresDurum.Baglanti;
        }
    }

    private static async Task<bool> AnaSiteAcikMiAsync(HttpClient http)
    {
        try
        {
            using var yanit = await http.GetAsync("https://" + Kok + "/");
            // Ana site cevap veriyorsa cihaz ve ağ sağlam.
            return (int)yanit.StatusCode < 500;
        }
        catch (Exception istisna) when (istisna is HttpRequestException or TaskCanceledException)
        {
            return false;
        }
    }

    private static readonly HttpClient Varsayilan = new() { Timeout = TimeSpan.FromSeconds(15) };
}
