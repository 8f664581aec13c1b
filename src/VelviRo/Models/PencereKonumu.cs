/*
 * Defaults are no saved position (Sol and Ust null), a 1280 by 800 size and full screen on.
 */
namespace VelviRo.Models;

/// <summary>Pencerenin son konumu ve boyutu.</summary>
public sealed class PencereKonumu
{
    public double? Sol { get; set; }

    public double? Ust { get; set; }

    public double Genislik { get; set; } = 1280;

    public double Yukseklik { get; set; } = 800;

    public bool TamEkran { get; set; } = true;
}
