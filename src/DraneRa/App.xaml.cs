/*
 * Program.Main runs the Velopack hook, then asks TekOrnek whether it is first (IlkMi); if not, it
 * calls DigerineHaberVer and exits without starting WPF. Otherwise App receives that TekOrnek.
 * OnStartup installs an error handler, loads settings from PanelDeposu and shows a short splash.
 * If no panel address is saved, it asks for one and saves it. It then opens AnaWindow and wires
 * later TekOrnek signals to OneGetir.
 */
using System.Windows;
using DraneRa.Services;
using DraneRa.Views;
using Velopack;

namespace DraneRa;

public partial class App : Application
{
    private readonly TekOrnek _tekOrnek;

    public App(TekOrnek tekOrnek) => _tekOrnek = tekOrnek;

    protected override async void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        DispatcherUnhandledException += (_, e) =>
        {
            MessageBox.Show("Beklenmeyen bir hata oluştu: " + e.Exception.Message,
                "DraneRa", MessageBoxButton.OK, MessageBoxImage.Error);
            // Marking the exception handled keeps the application running after the message;
            // otherwise WPF would terminate the process.
            e.Handled = true;
        };

        var depo = new PanelDeposu();
        var ayarlar = depo.Yukle();

        // Açılış ekranı çok kısa bir süre gösterilir
        var splash = new SplashWindow();
        splash.Show();
        await Task.Delay(700);
        splash.Close();

        if (ayarlar.PanelAdresi == null)
        {
            var adres = new AdresWindow();
            // Cancelling the dialog or leaving Sonuc null shuts down without saving, so the next
            // start asks again.
            if (adres.ShowDialog() != true || adres.Sonuc == null)
            {
                Shutdown();
                return;
            }
            ayarlar.PanelAdresi = adres.Sonuc;
            depo.Kaydet(ayarlar);
        }

        var ana = new AnaWindow(depo, ayarlar);
        ana.Closed += (_, _) => Shutdown();
        MainWindow = ana;
        ana.Show();

        // Dispatcher.Invoke runs OneGetir on the UI thread, because Dinle's callback may arrive on
        // another thread.
        _tekOrnek.Dinle(() => Dispatcher.Invoke(ana.OneGetir));

        // Arka planda güncelleme denetimi
        _ = new GuncellemeServisi().ArkaplandaDenetleAsync(ana);
    }
}

public static class Program
{
    [STAThread]
    public static void Main()
    {
        // Velopack's hook runs before the instance check and before any window is created.
        VelopackApp.Build().Run();

        // The using keeps tekOrnek alive until app.Run returns, then disposes it.
        using var tekOrnek = new TekOrnek();
        if (!tekOrnek.IlkMi)
        {
            tekOrnek.DigerineHaberVer();
            return;
        }

        var app = new App(tekOrnek);
        app.InitializeComponent();
        app.Run();
    }
}
