namespace VelviRo.Services;

/// <summary>
/// Çalışma kaydı.
/// </summary>
public static class Gunluk
{
    /// <summary>
    /// Shared lock object; one instance for the whole process.
    /// </summary>
    private static readonly object Kilit = new();
}
