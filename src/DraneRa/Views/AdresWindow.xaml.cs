using System.Windows;
using System.Windows.Input;
using DraneRa.Services;

namespace DraneRa.Views;

/// <summary>Bayiye panel adresini soran ilk açılış penceresi.</summary>
public partial class AdresWindow : Window
{
    /// <summary>Bağlanması gereken tam adres; iptalde null kalır.</summary>
    public string? Sonuc { get; private set; }

    public AdresWindow(string? mevcut = null)
    {
        InitializeComponent();
        if (mevcut != null)
        {
            // Only the first label of the saved host is shown; "bayi.solnomex.com" shows "bayi".
            AdresKutusu.Text = PanelAdresi.Host(mevcut).Split('.')[0];
        }
        Loaded += (_, _) =>
        {
            AdresKutusu.Focus();
            AdresKutusu.SelectAll();
        };
    }

    /// <summary>Göründüğü gibi yazılmış, çözülmüş adres; geçerli değilse null.</summary>
    private string? Aday => PanelAdresi.Coz(AdresKutusu.Text);

    private void AdresDegisti(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
        // The fixed suffix hint hides once the user types a dot or slash, since the text is then
        // treated as a fuller address.
        Ek.Visibility = AdresKutusu.Text.Contains('.') || AdresKutusu.Text.Contains('/')
            ? Visibility.Collapsed : Visibility.Visible;

        var aday = Aday;
        Onizleme.Text = aday ?? "";
        Baglan.IsEnabled = aday != null;
        // Any edit clears the last check's error.
        Hata.Visibility = Visibility.Collapsed;
    }

    private void TusBasildi(object sender, KeyEventArgs e)
    {
        // Enter follows the button's enabled state, so it can't start a second check while one is
        // running.
        if (e.Key == Key.Enter && Baglan.IsEnabled)
        {
            BaglanTiklandi(sender, e);
        }
    }

    /// <summary>
    /// Adresin gerçekten bir panele ait olduğunu doğrular; doğrulanırsa pencereyi sonuçla kapatır.
    /// </summary>
    private async void BaglanTiklandi(object sender, RoutedEventArgs e)
    {
        // Re-resolved here rather than trusting the preview, since the text may have changed.
        var adres = Aday;
        if (adres == null)
        {
            return;
        }

        // Disabled during the async check to prevent overlapping requests.
        Baglan.IsEnabled = false;
        Baglan.Content = "Kontrol ediliyor...";
        var durum = await PanelAdresi.DogrulaAsync(adres);
        Baglan.Content = "Devam";
        Baglan.IsEnabled = true;

        if (durum != AdresDurum.Tamam)
        {
            // A network failure and a missing panel get different messages; only the first
            // suggests a retry.
            Hata.Text = durum == AdresDurum.Baglanti
                ? "Sunucuya ulaşılamadı. İnternet bağlantınızı kontrol edip tekrar deneyin."
                : "Bu adreste bir Solnomex paneli bulunamadı. Adresi kurulum e-postanızdan kontrol edin.";
            Hata.Visibility = Visibility.Visible;
            return;
        }

        Sonuc = adres;
        // Setting DialogResult closes the dialog; Sonuc is set first so the caller reads it after
        // ShowDialog returns true.
        DialogResult = true;
    }
}
