/*
 * Hosts the panel in a WebView2 control inside a WPF window. The constructor applies the saved
 * size and position, sets the title from the panel host, saves placement on Closing and starts
 * WebView2 on Loaded. Until that start finishes, _hazir stays false and the actions that use the
 * browser core do nothing. Navigations and popups are checked with NavigasyonKurali: panel pages
 * stay in the control, and other links go to the system's registered handler. An address change or
 * a window close is written back through PanelDeposu.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelviRo.Models;
using VelviRo.Services;
using DraneRa.Services;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;

namespace DraneRa.Views;

public partial class AnaWindow : Window
{
    private readonly PanelDeposu _depo;
    private readonly PanelAyarlari _ayarlar;
    /// <summary>
    /// Becomes true only after the core exists and its handlers are attached, because
    /// Web.CoreWebView2 cannot be used before then.
    /// </summary>
    private bool _hazir;

    private string PanelAdresi => _ayarlar.PanelAdresi;

    /// <summary>
    /// The panel address in ayarlar is read right away for the title, so the caller must pass
    /// settings that already hold a resolved address.
    /// </summary>
    public AnaWindow(PanelDeposu depo, PanelAyarlari ayarlar)
    {
        _depo = depo;
        _ayarlar = ayarlar;
        InitializeComponent();
        KonumuUygula();
        BasligiGuncelle();
        Closing += (_, _) => KonumuSakla();
        Loaded += async (_, _) => await BaslatAsync();
    }

    // İkinci bir açılışın işaretiyle ilk çalışan pencere öne alınır.
    public void OneGetir()
    {
        if (WindowState == WindowState.Minimized)
        {
            WindowState = WindowState.Normal;
        }
        Activate();
    }

    private async Task BaslatAsync()
    {
        try
        {
            // A null browser folder lets WebView2 find the installed runtime. The user data folder
            // is the app's own profile folder, so sessions, cookies and saved passwords live
            // there, and VeriSil clears them there.
            var ortam = await CoreWebView2Environment.CreateAsync(null, PanelDeposu.ProfilDizini);
            await Web.EnsureCoreWebView2Async(ortam);
        }
        catch (Exception istisna) when (istisna is WebView2RuntimeNotFoundException
                                            or InvalidOperationException
                                            or IOException
                                            or System.Runtime.InteropServices.COMException)
        {
            UyariGoster("Bileşen eksik", "Microsoft Edge WebView2 açılamadı. Uygulamayı yeniden kurmayı deneyin.");
            return;
        }

        var cekirdek = Web.CoreWebView2;
        cekirdek.Settings.UserAgent += " DraneRa/" + (Assembly.GetExecutingAssembly().GetName().Version?.ToString(2) ?? "1.0");
        cekirdek.Settings.IsStatusBarEnabled = false;
        cekirdek.Settings.IsZoomControlEnabled = true;
        cekirdek.Settings.IsPasswordAutosaveEnabled = true;
        cekirdek.Settings.IsGeneralAutofillEnabled = true;
        cekirdek.Settings.AreDevToolsEnabled = false;

        cekirdek.NavigationStarting += GezintiBasliyor;
        cekirdek.NavigationCompleted += GezintiBitti;
        cekirdek.NewWindowRequested += YeniPencereIstendi;
        cekirdek.DownloadStarting += IndirmeBasliyor;

        // Set only after the handlers are attached, so even the first navigation goes through
        // GezintiBasliyor.
        _hazir = true;
        Ac();
    }

    private void Ac()
    {
        if (!_hazir)
        {
            return;
        }
        UyariGizle();
        Web.CoreWebView2.Navigate(PanelAdresi);
    }

    private void BasligiGuncelle()
    {
        var etiket = DraneRa.Services.PanelAdresi.Host(PanelAdresi);
        Adres.Text = etiket;
        Title = etiket + " - DraneRa";
    }

    // Gezinti yalnız bu site içinde kalır; dışarı çıkan bağlantı varsayılan tarayıcıda açılır.
    private void GezintiBasliyor(object? sender, CoreWebView2NavigationStartingEventArgs e)
    {
        // Leaving the panel cancels the in-control navigation and hands the address to DisaridaAc,
        // so the control stays on the current page.
        if (!NavigasyonKurali.IcerideMi(e.Uri, PanelAdresi))
        {
            e.Cancel = true;
            DisaridaAc(e.Uri);
        }
    }

    private void GezintiBitti(object? sender, CoreWebView2NavigationCompletedEventArgs e)
    {
        if (e.IsSuccess)
        {
            UyariGizle();
            return;
        }
        // İptal edilen ya da yarıda kesilen gezinti hata sayılmaz.
        var durum = e.WebErrorStatus;
        // Any other failure replaces the browser with the warning panel. A later successful
        // navigation hides the warning again.
        if (durum != CoreWebView2WebErrorStatus.ConnectionAborted
            && durum != CoreWebView2WebErrorStatus.OperationCanceled)
        {
            UyariGoster("Bağlantı yok", "Panele ulaşılamıyor. İnternet bağlantınızı kontrol edip tekrar deneyin.");
        }
    }

    // Pencere açtıran bağlantı (target="_blank") aynı panelde açılır.
    private void YeniPencereIstendi(object? sender, CoreWebView2NewWindowRequestedEventArgs e)
    {
        // Handled is set in every case, so WebView2 never opens its own popup window.
        e.Handled = true;
        if (NavigasyonKurali.IcerideMi(e.Uri, PanelAdresi))
        {
            Web.CoreWebView2.Navigate(e.Uri);
            return;
        }
        DisaridaAc(e.Uri);
    }

    // İndirilen dosyanın nereye kaydedileceği kullanıcıya sorulur.
    private void IndirmeBasliyor(object? sender, CoreWebView2DownloadStartingEventArgs e)
    {
        // The deferral keeps the download waiting while the dialog runs on the dispatcher.
        // Disposing it at the end of the using block lets the download continue with the chosen
        // path, or be cancelled.
        var erteleme = e.GetDeferral();
        Dispatcher.BeginInvoke(() =>
        {
            using (erteleme)
            {
                // Only the file name from WebView2's proposed path is suggested, not its folder.
                var kaydet = new SaveFileDialog { FileName = Path.GetFileName(e.ResultFilePath), Title = "Dosyayı kaydet" };
                if (kaydet.ShowDialog(this) == true)
                {
                    e.ResultFilePath = kaydet.FileName;
                    // Handled hides WebView2's own download UI for a file the user has already
                    // placed.
                    e.Handled = true;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        });
    }

    private void UyariGoster(string baslik, string metin)
    {
        UyariBaslik.Text = baslik;
        UyariMetin.Text = metin;
        Uyari.Visibility = Visibility.Visible;
        // Hidden rather than Collapsed keeps the browser's layout space while the warning is
        // shown.
        Web.Visibility = Visibility.Hidden;
    }

    private void UyariGizle()
    {
        Uyari.Visibility = Visibility.Collapsed;
        Web.Visibility = Visibility.Visible;
    }

    private static void DisaridaAc(string adres)
    {
        // Addresses that NavigasyonKurali rejects are dropped without any message.
        if (!NavigasyonKurali.DisaridaAcilabilir(adres))
        {
            return;
        }
        try
        {
            // UseShellExecute hands the address to the operating system, which opens it with the
            // handler registered for it.
            Process.Start(new ProcessStartInfo(adres) { UseShellExecute = true });
        }
        catch (Exception istisna) when (istisna is Win32Exception
                                            or InvalidOperationException)
        {
            // A failed launch is only logged; the user sees nothing.
            Gunluk.Yaz("panel: dış bağlantı açılamadı " + istisna.Message);
        }
    }

    private void MenuAc(object sender, RoutedEventArgs e)
    {
        // The menu is opened from code with an explicit placement target so that it appears beside
        // the button.
        MenuDugme.ContextMenu.PlacementTarget = MenuDugme;
        MenuDugme.ContextMenu.IsOpen = true;
    }

    private void Geri(object sender, RoutedEventArgs e)
    {
        if (_hazir && Web.CoreWebView2.CanGoBack)
        {
            Web.CoreWebView2.GoBack();
        }
    }

    private void Yenile(object sender, RoutedEventArgs e)
    {
        if (_hazir)
        {
            UyariGizle();
            // The warning is hidden before reloading; if the reload fails, GezintiBitti shows it
            // again.
            Web.CoreWebView2.Reload();
        }
    }

    private void YenileKomut(object sender, ExecutedRoutedEventArgs e) => Yenile(sender, e);

    private void AnaSayfa(object sender, RoutedEventArgs e) => Ac();

    private void Yazdir(object sender, RoutedEventArgs e)
    {
        if (_hazir)
        {
            Web.CoreWebView2.ShowPrintUI();
        }
    }

    private void MagazaAc(object sender, RoutedEventArgs e)
        => DisaridaAc("https://" + DraneRa.Services.PanelAdresi.Host(PanelAdresi) + "/");

    private void AdresDegistir(object sender, RoutedEventArgs e)
    {
        var pencere = new AdresWindow(PanelAdresi) { Owner = this };
        // Cancelling the dialog, getting a null result or choosing the same address changes
        // nothing, and nothing is saved or reloaded.
        if (pencere.ShowDialog() != true || pencere.Sonuc is null || pencere.Sonuc == PanelAdresi)
        {
            return;
        }
        _ayarlar.PanelAdresi = pencere.Sonuc;
        _depo.Kaydet(_ayarlar);
        BasligiGuncelle();
        Ac();
    }

    private async void VeriSil(object sender, RoutedEventArgs e)
    {
        if (!_hazir || MessageBox.Show(this,
                "Bu bilgisayardaki panel oturumu, çerezler ve kayıtlı şifreler silinsin mi? Sonraki girişte kullanıcı adı ve şifre yeniden istenir.",
                "Kayıtlı verileri sil", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
        {
            return;
        }
        // Clears the browsing data of the whole profile, then returns to the panel start page so
        // that login is asked for again.
        await Web.CoreWebView2.Profile.ClearBrowsingDataAsync();
        Ac();
    }

    private async void GuncellemeDenetle(object sender, RoutedEventArgs e)
    {
        try
        {
            // A new service instance is created for each check. Feed or download errors are shown
            // in a message box instead of escaping this async void handler.
            await new GuncellemeServisi().DenetleAsync(this, true);
        }
        catch (Exception istisna)
        {
            MessageBox.Show(this, "Güncelleme denetlenemedi: " + istisna.Message, "DraneRa");
        }
    }

    private void Hakkinda(object sender, RoutedEventArgs e)
    {
        MessageBox.Show(this,
            "DraneRa\nSürüm: " + new GuncellemeServisi().Surum
            + "\nhttps://solnomex.com",
            "Hakkında");
    }

    private void KonumuUygula()
    {
        var konum = _ayarlar.Pencere;
        Width = konum.Genislik;
        Height = konum.Yukseklik;
        // The saved corner is used only if it stays on the virtual screen with a 100-unit margin.
        // For a screen spanning 0 to 1920, Left -50 passes because -50+100 > 0. Left 1850 fails
        // because it is not below 1820, so the window is centered instead.
        if (konum.Sol is { } sol && konum.Ust is { } ust
            && sol + 100 > SystemParameters.VirtualScreenLeft
            && sol < SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth - 100
            && ust >= SystemParameters.VirtualScreenTop
            && ust < SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight - 100)
        {
            Left = sol;
            Top = ust;
        }
        else
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        if (konum.TamEkran)
        {
            // Maximizing comes after the normal bounds are set, so restoring the window returns to
            // the saved size.
            WindowState = WindowState.Maximized;
        }
    }

    private void KonumuSakla()
    {
        // When the window is not Normal, RestoreBounds supplies the normal-state rectangle.
        // TamEkran is true only when maximized, so a minimized window is saved as a normal one.
        var sinir = WindowState == WindowState.Normal ? new Rect(Left, Top, Width, Height) : RestoreBounds;
        _ayarlar.Pencere = new PencereKonumu
        {
            Sol = sinir.Left, Ust = sinir.Top, Genislik = sinir.Width, Yukseklik = sinir.Height,
            TamEkran = WindowState == WindowState.Maximized
        };
        _depo.Kaydet(_ayarlar);
    }
}
