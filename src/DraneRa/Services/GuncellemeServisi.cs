/*
 * Checks a Velopack release feed for a newer version, downloads it, then asks whether to restart
 * now or apply it when the app exits. ArkaplandaDenetleAsync runs the same check without result
 * messages and swallows every exception. DenetleAsync with sonucuGoster true also reports the
 * not-installed and up-to-date cases in message boxes owned by the given window.
 */
using System.Windows;
using Velopack;
using Velopack.Sources;

namespace DraneRa.Services;

public sealed class GuncellemeServisi
{
    private const string Besleme = "https://solnomex.com/uygulama/panel";
    private const string Baslik = "DraneRa";

    private readonly UpdateManager _yonetici = new(Besleme);

    /// <summary>
    /// Shows a fixed placeholder word instead of a version whenever the update manager reports no
    /// current version.
    /// </summary>
    public string Surum => _yonetici.CurrentVersion?.ToString() ?? "geliştirme";

    public async Task ArkaplandaDenetleAsync(Window sahip)
    {
        try
        {
            await DenetleAsync(sahip, sonucuGoster: false);
        }
        catch (Exception)
        {
            // Açılışı güncelleme denetimine mahkûm etmeyiz.
        }
    }

    public async Task DenetleAsync(Window sahip, bool sonucuGoster)
    {
        // Not-installed runs return before any feed request is made.
        if (!_yonetici.IsInstalled)
        {
            if (sonucuGoster)
            {
                MessageBox.Show(sahip, "Geliştirme sürümünde güncelleme denetlenmez.", Baslik);
            }
            return;
        }

        var yeni = await _yonetici.CheckForUpdatesAsync();
        if (yeni is null)
        {
            if (sonucuGoster)
            {
                MessageBox.Show(sahip, "Uygulamanız güncel.", Baslik);
            }
            return;
        }

        // The download finishes before the prompt, so either choice below applies a package that
        // is already local.
        await _yonetici.DownloadUpdatesAsync(yeni);
        var cevap = MessageBox.Show(sahip,
            $"Yeni sürüm hazır ({yeni.TargetFullRelease.Version}). Şimdi yeniden başlatılsın mı?",
            Baslik, MessageBoxButton.YesNo, MessageBoxImage.Information);
        if (cevap == MessageBoxResult.Yes)
        {
            _yonetici.ApplyUpdatesAndRestart(yeni);
        }
        else
        {
            // On No, the downloaded update is queued to be applied after this process exits
            // instead of restarting now.
            _yonetici.WaitExitThenApplyUpdates(yeni, true, false);
        }
    }
}
