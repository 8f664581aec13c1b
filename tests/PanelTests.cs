using System.Net;
using DraneRa.Services;
using VelviRo.Models;

namespace DraneRa.Tests;

public class PanelTests
{
    // Testin kendi sunucusu: adrese göre cevap verir; durum 0 ise o adrese ulaşılamaz.
    private sealed class Sunucu(int panelDurum, string govde, int anaDurum) : HttpMessageHandler
    {
        /// <summary>
        /// Only a request whose path is exactly "/admin/" gets the panel status and the given body.
        /// A request to any other path gets the main status and an empty body. A status of 0 throws
        /// instead of answering.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage istek, CancellationToken iptal)
        {
            var panelMi = istek.RequestUri!.AbsolutePath == "/admin/";
            var durum = panelMi ? panelDurum : anaDurum;
            if (durum == 0)
            {
                throw new HttpRequestException("ulaşılamadı");
            }
            return Task.FromResult(new HttpResponseMessage((HttpStatusCode)durum)
            {
                Content = new StringContent(panelMi ? govde : "")
            });
        }
    }

    /// <summary>
    /// Each call makes a new uniquely named directory, so tests never read each other's panel.json.
    /// </summary>
    private static string GeciciDizin() => Directory.CreateTempSubdirectory("dranera-").FullName;

    /// <summary>
    /// "  Bayi " is trimmed and lowercased to the alias "bayi". The first PanelDeposu on the empty
    /// directory loads a null address. A second PanelDeposu on the same directory proves that both
    /// the address and the window position are read back from disk.
    /// </summary>
    [Fact]
    public async Task IlkAcilistaAdresCozulurDogrulanirVeKaydedilir()
    {
        var dizin = GeciciDizin();
        var adres = PanelAdresi.Coz("  Bayi ");
        Assert.Equal(AdresDurum.Tamam,
            await PanelAdresi.DogrulaAsync(adres!, new HttpClient(new Sunucu(200, "<form action=\"common/login\">", 200))));

        var depo = new PanelDeposu(dizin);
        var ayarlar = depo.Yukle();
        Assert.Null(ayarlar.PanelAdresi);
        ayarlar.PanelAdresi = adres;
        ayarlar.Pencere = new PencereKonumu { Sol = 10, Ust = 20, Genislik = 900, Yukseklik = 600, TamEkran = false };
        depo.Kaydet(ayarlar);

        var yuklenen = new PanelDeposu(dizin).Yukle();
        Assert.Equal("https://bayi.solnomex.com/admin/", yuklenen.PanelAdresi);
        Assert.Equal((10d, 20d, 900d, 600d, false), (yuklenen.Pencere.Sol, yuklenen.Pencere.Ust,
            yuklenen.Pencere.Genislik, yuklenen.Pencere.Yukseklik, yuklenen.Pencere.TamEkran));
    }

    /// <summary>
    /// A bare alias, a host in mixed case, and a plain-http URL with a deeper path and a query all
    /// come out as the same https admin root.
    /// </summary>
    [Theory]
    [InlineData("bayi")]
    [InlineData("BAYI.solnomex.com")]
    [InlineData("http://bayi.solnomex.com/admin/urunler?x=1")]
    public void CozTakmaAdKonakVeTamAdresiPanelAdresineCevirir(string giris)
    {
        Assert.Equal("https://bayi.solnomex.com/admin/", PanelAdresi.Coz(giris));
    }

    /// <summary>
    /// Rejected inputs are null or blank text, the "www" alias, another domain, a domain that only
    /// starts with solnomex.com, a nested subdomain, an explicit port, user info before the host,
    /// and a non-http scheme.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("  ")]
    [InlineData("www")]
    [InlineData("www.solnomex.com")]
    [InlineData("bayi.baska.com")]
    [InlineData("bayi.solnomex.com.x.net")]
    [InlineData("a.b.solnomex.com")]
    [InlineData("bayi.solnomex.com:8080")]
    [InlineData("https://ali@bayi.solnomex.com/")]
    [InlineData("ftp://bayi.solnomex.com/")]
    public void CozGecersizGiristeNullDoner(string? giris)
    {
        Assert.Null(PanelAdresi.Coz(giris));
    }

    /// <summary>
    /// With a 200 reply, the body decides the result: a login route gives Tamam, a parked-domain
    /// page gives Bulunamadi. A 404 gives Bulunamadi. If the panel path is unreachable but the
    /// other path answers, the result is still Bulunamadi. Baglanti comes only when both requests
    /// fail.
    /// </summary>
    [Theory]
    [InlineData(200, "<a href=\"index.php?route=common/login\">", 200, AdresDurum.Tamam)]
    [InlineData(200, "<html>Bu alan adı satılıktır</html>", 200, AdresDurum.Bulunamadi)]
    [InlineData(404, "", 200, AdresDurum.Bulunamadi)]
    [InlineData(0, "", 200, AdresDurum.Bulunamadi)]
    [InlineData(0, "", 0, AdresDurum.Baglanti)]
    public async Task DogrulaSunucununCevabinaGoreDurumVerir(int panelDurum, string govde, int anaDurum, AdresDurum beklenen)
    {
        var istemci = new HttpClient(new Sunucu(panelDurum, govde, anaDurum));
        Assert.Equal(beklenen, await PanelAdresi.DogrulaAsync("https://bayi.solnomex.com/admin/", istemci));
    }

    [Theory]
    [InlineData("{\"PanelAdresi\": \"bayi\"}", "https://bayi.solnomex.com/admin/")]
    [InlineData("{bozuk", null)]
    public void YukleElleDuzenlenmisVeBozukDosyayiKarsilar(string icerik, string? beklenen)
    {
        var dizin = GeciciDizin();
        // PanelDeposu reads panel.json from the directory it is given.
        File.WriteAllText(Path.Combine(dizin, "panel.json"), icerik);
        // A hand-written bare alias is resolved to the full address on load. Malformed JSON yields
        // a null address instead of an exception.
        Assert.Equal(beklenen, new PanelDeposu(dizin).Yukle().PanelAdresi);
    }

    // Main'deki gibi tek iş parçacığında: kilidi alan iş parçacığı onu bırakır.
    [Fact]
    public void IkinciOrnekIlkineHaberVerir()
    {
        using var ilk = new TekOrnek();
        Assert.True(ilk.IlkMi);
        var geldi = new TaskCompletionSource();
        // TrySetResult is used so that a repeated signal does not throw.
        ilk.Dinle(() => geldi.TrySetResult());

        using var ikinci = new TekOrnek();
        Assert.False(ikinci.IlkMi);
        ikinci.DigerineHaberVer();
        Assert.True(geldi.Task.Wait(TimeSpan.FromSeconds(5)));
    }
}
