using System.Text.Json;
using VelviRo.Models;
using VelviRo.Services;

namespace DraneRa.Tests;

public class VelviRoTests
{
    /// <summary>
    /// about:blank is treated as inside, and host case is ignored. An http scheme, another
    /// subdomain, or a panel address that cannot be parsed all give false.
    /// </summary>
    [Theory]
    [InlineData("about:blank", "https://bayi.solnomex.com/admin/", true)]
    [InlineData("https://BAYI.solnomex.com/sale/order", "https://bayi.solnomex.com/admin/", true)]
    [InlineData("http://bayi.solnomex.com/admin/", "https://bayi.solnomex.com/admin/", false)]
    [InlineData("https://baska.solnomex.com/admin/", "https://bayi.solnomex.com/admin/", false)]
    [InlineData("https://bayi.solnomex.com/admin/", "bozuk", false)]
    public void IcerideMiYalnizPanelinKonaginaHttpsIleIzinVerir(string adres, string panel, bool beklenen)
    {
        Assert.Equal(beklenen, NavigasyonKurali.IcerideMi(adres, panel));
    }

    /// <summary>
    /// Only http, https, mailto and tel pass, and the scheme check ignores case. javascript: and
    /// file: links are refused.
    /// </summary>
    [Theory]
    [InlineData("http://ornek.com", true)]
    [InlineData("https://ornek.com", true)]
    [InlineData("mailto:ali@ornek.com", true)]
    [InlineData("tel:+902120000000", true)]
    [InlineData("HTTPS://ornek.com", true)]
    [InlineData("javascript:alert(1)", false)]
    [InlineData("file:///C:/Windows/notepad.exe", false)]
    public void DisaridaAcilabilirYalnizBilinenDuzenleri(string adres, bool beklenen)
    {
        Assert.Equal(beklenen, NavigasyonKurali.DisaridaAcilabilir(adres));
    }

    /// <summary>
    /// A panel URL must be https on a subdomain of solnomex.com. A logo URL must be https on
    /// solnomex.com itself. A host that only begins with solnomex.com fails both.
    /// </summary>
    [Theory]
    [InlineData("https://bayi.solnomex.com/", true, false)]
    [InlineData("https://solnomex.com/logo.png", false, true)]
    [InlineData("http://bayi.solnomex.com/", false, false)]
    [InlineData("http://solnomex.com/logo.png", false, false)]
    [InlineData("https://solnomex.com.x.net/", false, false)]
    public void PanelAltAlandanLogoKoktenHttpsIle(string adres, bool panel, bool logo)
    {
        Assert.Equal(panel, NavigasyonKurali.PanelAdresiGuvenli(adres));
        Assert.Equal(logo, NavigasyonKurali.LogoAdresiGuvenli(adres));
    }

    /// <summary>
    /// Exactly eight characters, all ASCII 0 to 9. A non-ASCII digit such as the Arabic-Indic three
    /// makes the code invalid.
    /// </summary>
    [Theory]
    [InlineData("12345678", true)]
    [InlineData("1234567", false)]
    [InlineData("123456789", false)]
    [InlineData("1234567a", false)]
    [InlineData("1234567٣", false)]
    [InlineData(null, false)]
    public void GecerliMiSekizAsciiRakam(string? kod, bool beklenen)
    {
        Assert.Equal(beklenen, KodBicimi.GecerliMi(kod));
    }

    [Theory]
    [InlineData("12 34-56.78 9", "12345678")]
    [InlineData(null, "")]
    public void TemizleRakamlariSekizHanedeKeser(string? metin, string beklenen)
    {
        Assert.Equal(beklenen, KodBicimi.Temizle(metin));
    }

    /// <summary>
    /// The last kod parameter wins: "12" and then "87654321" give 87654321. A percent-escaped digit
    /// gives null. The scheme must be solnomex and the host must be baglan.
    /// </summary>
    [Theory]
    [InlineData("solnomex://baglan?kod=12345678", "12345678")]
    [InlineData("solnomex://baglan?kod=12&kod=87654321", "87654321")]
    [InlineData("solnomex://baglan?kod=1234567%38", null)]
    [InlineData("https://baglan?kod=12345678", null)]
    [InlineData("solnomex://ayril?kod=12345678", null)]
    public void ProtokoldenKodBaglantidanKoduOkur(string arguman, string? beklenen)
    {
        Assert.Equal(beklenen, KodBicimi.ProtokoldenKod(arguman));
    }

    [Fact]
    public void TedarikciKaydiOkunurVeGirisAdresiTekEgikCizgiIleBirlesir()
    {
        // Kod is matched by its own name, the other fields by snake_case names. ToString returns
        // the company name.
        var kayit = JsonSerializer.Deserialize<Tedarikci>(
            """{"Kod": "12345678", "firma_adi": "Ana Toptan", "panel_url": "https://ana.solnomex.com/", "giris_yolu": "/giris", "erisim": false}""")!;

        Assert.Equal(("12345678", "Ana Toptan", false), (kayit.Kod, kayit.ToString(), kayit.Erisim));
        // panel_url ends with a slash and giris_yolu starts with one, but the joined address
        // contains only one.
        Assert.Equal("https://ana.solnomex.com/giris", kayit.GirisAdresi);
        // With no colour or logo given, the primary colour defaults to #0A2540 and LogoUrl stays
        // null.
        Assert.Equal(("#0A2540", null), (kayit.BirincilRenk, kayit.LogoUrl));
    }

    [Fact]
    public void GunlukHerCagridaBirSatirEkler()
    {
        // Each message includes a new GUID, so the test can recognise its own lines even if the
        // log already holds older entries.
        var ilk = "deneme " + Guid.NewGuid();
        var ikinci = "deneme " + Guid.NewGuid();
        Gunluk.Yaz(ilk);
        Gunluk.Yaz(ikinci);

        var satirlar = File.ReadAllLines(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Solnomex", "gunluk.log"));
        // Each line ends with a space and then the message, so some prefix comes before the text.
        Assert.EndsWith(" " + ilk, satirlar[^2]);
        Assert.EndsWith(" " + ikinci, satirlar[^1]);
    }
}
