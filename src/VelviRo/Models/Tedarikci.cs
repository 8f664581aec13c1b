using System.Text.Json.Serialization;

namespace VelviRo.Models;

/// <summary>Bayiye atanmış bir tedarikçi: <c>tedarikcilerim</c> ucundan gelen kayıt.</summary>
public sealed class Tedarikci
{
    public string Kod { get; set; } = "";

    [JsonPropertyName("firma_adi")]
    public string FirmaAdi { get; set; } = "";

    [JsonPropertyName("panel_url")]
    public string PanelUrl { get; set; } = "";

    [JsonPropertyName("giris_yolu")]
    public string GirisYolu { get; set; } = "/";

    /// <summary>Bayinin tedarikçiye girme hakkı.</summary>
    [JsonPropertyName("erisim")]
    public bool Erisim { get; set; } = true;

    [JsonPropertyName("logo_url")]
    public string? LogoUrl { get; set; }

    [JsonPropertyName("birincil_renk")]
    public string BirincilRenk { get; set; } = "#0A2540";

    [JsonPropertyName("mesaj")]
    public string? Mesaj { get; set; }

    /// <summary>Panel girişinin tam adresi.</summary>
    [JsonIgnore]
    public string GirisAdresi => PanelUrl.TrimEnd('/') + "/" + GirisYolu.TrimStart('/');

    /// <summary>
    /// Controls that show a Tedarikci without a template display its firm name.
    /// </summary>
    public override string ToString() => FirmaAdi;
}
