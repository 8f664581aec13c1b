using System.Text.Json;
using VelviRo.Models;
using VelviRo.Services;

// VelviRo örneği: tedarikcilerim kayıtlarını kurallardan geçirir; kalan argümanlar bağlantı ya da yazılmış koddur.
if (args.Length == 0)
{
    Console.Error.WriteLine("Kullanım: dotnet run --project examples/VelviRoOrnek -- <kayitlar.json> [bağlantı ya da kod...]");
    return 1;
}

static string Evet(bool deger) => deger ? "evet" : "hayır";

// If the file holds JSON null, Deserialize returns null and the empty collection takes its place,
// so nothing is printed for it.
foreach (var tedarikci in JsonSerializer.Deserialize<List<Tedarikci>>(File.ReadAllText(args[0])) ?? [])
{
    Console.WriteLine($"{tedarikci}: giriş {tedarikci.GirisAdresi}; erişim {Evet(tedarikci.Erisim)}; "
        + $"panel adresi güvenli {Evet(NavigasyonKurali.PanelAdresiGuvenli(tedarikci.PanelUrl))}; "
        + $"logo güvenli {Evet(NavigasyonKurali.LogoAdresiGuvenli(tedarikci.LogoUrl))}");
}

foreach (var arguman in args.Skip(1))
{
    if (arguman.StartsWith("solnomex://", StringComparison.OrdinalIgnoreCase))
    {
        // The `is { } kod` pattern separates a null result, shown as "kod yok", from a code that
        // was found.
        Console.WriteLine($"{arguman}: " + (KodBicimi.ProtokoldenKod(arguman) is { } kod ? "kod " + kod : "kod yok"));
    }
    else
    {
        var temiz = KodBicimi.Temizle(arguman);
        // Validity is checked on the cleaned text, not on the raw argument.
        Console.WriteLine($"{arguman}: {temiz}; geçerli {Evet(KodBicimi.GecerliMi(temiz))}");
    }
}
return 0;
