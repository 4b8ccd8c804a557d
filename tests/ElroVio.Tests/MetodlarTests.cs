/*
 * Checks Metodlar's static lookups against fixed tables: log channel to index, baud rate to index
 * and back, and model string to its position, with -1 expected for any value outside a table.
 */
using ElroVio;
using Xunit;

public class MetodlarTests
{
    /// <summary>
    /// Channel values 3 and 0 are not in the table, so both must give -1.
    /// </summary>
    [Theory]
    [InlineData(1, 1)]
    [InlineData(4, 3)]
    [InlineData(64, 7)]
    [InlineData(3, -1)]
    [InlineData(0, -1)]
    public void LogKanaliIndekse(int kanal, int indeks)
    {
        Assert.Equal(indeks, Metodlar.logKanalToIndeks(kanal));
    }

    [Theory]
    [InlineData(2400, 0)]
    [InlineData(38400, 4)]
    [InlineData(115200, 6)]
    [InlineData(1200, -1)]
    public void BaudRateVeIndeks(int baudRate, int indeks)
    {
        Assert.Equal(indeks, Metodlar.baudRateToIndeks(baudRate));
        // The reverse lookup is only checked when there is an index, since -1 has no baud rate to
        // map back to.
        if (indeks >= 0)
        {
            Assert.Equal(baudRate, Metodlar.indeksToBaudRate(indeks));
        }
    }

    [Theory]
    [InlineData(7)]
    [InlineData(-1)]
    public void AralikDisiIndeksBaudRateVermez(int indeks)
    {
        Assert.Equal(-1, Metodlar.indeksToBaudRate(indeks));
    }

    [Theory]
    [InlineData("606100", 0)]
    [InlineData("606400", 4)]
    [InlineData("606131", 8)]
    [InlineData("606", -1)]
    [InlineData(null, -1)]
    public void ModelSirasi(string model, int sira)
    {
        Assert.Equal(sira, Metodlar.modelSiraGetir(model));
    }
}
