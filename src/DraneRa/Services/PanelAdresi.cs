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

    // Panele girilen yer bir takma ad, bir ev adresi ya da takma adı ve yolu ile tam bir dayanakta olabilir;
    // hepsi evin kendi panel adresine çevrilir. Çözemezse null döner.
    public static string? Coz(string? giris)
    {
        var gozden = (giris ?? "").Trim().ToLowerInvariant();
        if (gozden.Length == 0)
        {
            return null;
        }
        if (Etiket().IsMatch(gozden))
        {
            // www is the main site's own host, not a shop, so it is refused as an alias.
            return gozden == "www" ? null : $"https://{gozden}.{Kok}/admin/";
        }
        if (!gozden.Contains("://", StringComparison.Ordinal))
        {
            gozden = "https://" + gozden;
        }
        if (!Uri.TryCreate(gozden, UriKind.Absolute, out Uri? deger) || deger.Scheme is not ("https" or "http")
            || deger.UserInfo.Length > 0 || !deger.IsDefaultPort
            || !deger.Host.EndsWith("." + Kok, StringComparison.Ordinal))
        {
            return null;
        }
        // Strips ".solnomex.com"; if more than one label is left, the Etiket check below rejects
        // it.
        var ev = deger.Host[..^(Kok.Length + 1)];
        return ev != "www" && Etiket().IsMatch(ev) ? $"https://{ev}.{Kok}/admin/" : null;
    }

    public static string Host(string panelAdresi) => new Uri(panelAdresi).Host;

    // Adresin gerçekten yönetici paneli olduğunu sunucudan sorar; "Bağlantı yok" ile "Böyle bir ev yok"u ayırt eder.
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
                    // 200 ama girişi değil: evin kendi sitesi, HTML'siz bir çıkış ya da bir alan-adı bekleme sayfası.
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
