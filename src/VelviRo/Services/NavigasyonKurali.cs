namespace VelviRo.Services;

/// <summary>
/// Aracın hangi adreslere gitmeye yetkili olduğu. Kurallar saf tutuldu: pencere olmadan,
/// ağ olmadan birim testle denetlenir.
/// </summary>
public static class NavigasyonKurali
{
    private const string Kok = "solnomex.com";

    /// <summary>
    /// Panel gerçekten <c>*.solnomex.com</c> adını mı yoksa yalnız adın sonunda bu parçayı mı taşıyor.
    /// Karşılaştırma adres çözüldükten sonra yapılır; "solnomex.com.degil.net" böyle reddedilir.
    /// </summary>
    public static bool PanelAdresiGuvenli(string adres)
    {
        if (!Uri.TryCreate(adres, UriKind.Absolute, out var uri))
        {
            return false;
        }
        // The leading dot keeps the bare "solnomex.com" and "xsolnomex.com" out; only subdomains
        // pass.
        return uri.Scheme == Uri.UriSchemeHttps
            && uri.Host.EndsWith("." + Kok, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Logo yalnız kök alan adından, https ile yüklenir.</summary>
    public static bool LogoAdresiGuvenli(string? adres)
    {
        // Only the exact root host matches; subdomains are rejected here, unlike panel addresses.
        return Uri.TryCreate(adres, UriKind.Absolute, out var uri)
            && uri.Scheme == Uri.UriSchemeHttps
            && uri.Host.Equals(Kok, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Adres panelin kendi konağında mı; yalnız https ile aynı konağa gidilir.
    /// </summary>
    public static bool IcerideMi(string adres, string panelAdresi)
    {
        // Boş sekme araç tarafından üretilir; ilk kurulumda gösterilecek sayfa yoktur.
        if (adres == "about:blank")
        {
            return true;
        }
        // A panel address that does not parse blocks every navigation except the blank tab.
        if (!Uri.TryCreate(adres, UriKind.Absolute, out var hedef) || !Uri.TryCreate(panelAdresi, UriKind.Absolute, out var panel))
        {
            return false;
        }
        // Port and path are not compared; only scheme and host are.
        return hedef.Scheme == Uri.UriSchemeHttps
            && hedef.Host.Equals(panel.Host, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Bağlantı dışarıya açılabilir mi. Yalnız http, https, mailto ve tel düzenleri kabul edilir;
    /// bilinmeyen düzen güvensizdir ve Windows'a verilmez.
    /// </summary>
    public static bool DisaridaAcilabilir(string adres)
    {
        // Uri lowercases the scheme, so "HTTPS:" also matches.
        return Uri.TryCreate(adres, UriKind.Absolute, out var uri)
            && uri.Scheme is "http" or "https" or "mailto" or "tel";
    }
}
