using System.IO;
using System.IO.Pipes;

namespace DraneRa.Services;

public sealed class TekOrnek : IDisposable
{
    /// <summary>
    /// Named per user, so two Windows users on the same machine each get their own single instance.
    /// </summary>
    private static readonly string Ad = "DraneRa-" + Environment.UserName;
    private readonly Mutex _kilit;

    public bool IlkMi { get; }

    public TekOrnek()
    {
        // initiallyOwned: only the process that created the mutex owns it and may release it in
        // Dispose.
        _kilit = new Mutex(true, Ad, out bool yeni);
        IlkMi = yeni;
    }

    // Çalışan pencereye "öne gel" işareti gönderir; kilidin sahibi dinlediği için ikinci pencere hiç açılmaz.
    public void DigerineHaberVer()
    {
        try
        {
            using var boru = new NamedPipeClientStream(".", Ad, PipeDirection.Out);
            // Waits up to two seconds for the first instance's listener.
            boru.Connect(2000);
            boru.WriteByte(1);
        }
        catch (Exception istisna) when (istisna is TimeoutException or IOException)
        {
            // Karşı taraf kapanırken hâlâ kilidi tutuyorsa işaret kaybolur; ikinci bir pencere açılmaz, yeterli.
        }
    }

    public void Dinle(Action geldi)
    {
        _ = Task.Run(async () =>
        {
            while (true)
            {
                try
                {
                    // One server instance at a time; each signal is served on a fresh pipe, and
                    // CurrentUserOnly refuses clients from other accounts.
                    await using var boru = new NamedPipeServerStream(Ad, PipeDirection.In, 1,
                        PipeTransmissionMode.Byte, PipeOptions.CurrentUserOnly | PipeOptions.Asynchronous);
                    await boru.WaitForConnectionAsync();
                    // Runs on a worker thread, so the callback must move to the UI dispatcher
                    // itself.
                    geldi();
                }
                catch (IOException)
                {
                    // Tek boru örneği; hata olursa sonraki döngü yeni bir boru açar.
                }
            }
        });
    }

    public void Dispose()
    {
        if (IlkMi)
        {
            _kilit.ReleaseMutex();
        }
        _kilit.Dispose();
    }
}
