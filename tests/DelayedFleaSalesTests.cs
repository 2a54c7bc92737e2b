/*
 * Checks the mod end to end: each test writes a config.json next to the test binaries, clears
 * postfixes on RollForSale, and runs Program.Load so the mod's OnLoad handlers read that file and
 * patch the sale roll. Assertions read the removed-offer expiry from globals in hours and from
 * RagfairConfig in seconds, or compare sale times with a timestamp taken before the roll. The
 * file, the patches and ServiceLocator are shared by the whole process, so every test reloads
 * through this Load helper.
 */
using HarmonyLib;
using Microsoft.Extensions.DependencyInjection;
using SPTarkov.Server.Core.Helpers;
using SPTarkov.Server.Core.Models.Spt.Config;
using SPTarkov.Server.Core.Servers;
using SPTarkov.Server.Core.Services;
using SPTarkov.Server.Core.Utils;
using Xunit;

public class DelayedFleaSalesTests
{
    private static Task<IServiceProvider> Load(int expireSeconds, int chanceToInstantSell)
    {
        // The delay range of 100 to 200 seconds is the same in every test; only the expiry and the
        // instant-sell chance vary.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "config.json"),
            $"{{\"ExpireRemovedOfferTimeInSeconds\": {expireSeconds}, \"ChanceToInstantSell\": {chanceToInstantSell}, \"MinimumDelay\": 100, \"MaximumDelay\": 200}}");
        // Each OnLoad patches again, and Harmony stacks postfixes
        new Harmony("tests").Unpatch(AccessTools.Method(typeof(RagfairSellHelper), "RollForSale"), HarmonyPatchType.Postfix);
        return Program.Load();
    }

    private static List<long> SellsIn(IServiceProvider services, params int[] seconds)
    {
        var now = services.GetRequiredService<TimeUtil>().GetTimeStamp();
        return services.GetRequiredService<RagfairSellHelper>().RollForSale(seconds).Select(result => result.SellTime - now).ToList();
    }

    [Theory]
    [InlineData(300, 300)]
    [InlineData(0, 1)]
    public async Task LoadSetsRemovedOfferExpiry(int configured, int expected)
    {
        var services = await Load(configured, 0);
        // The value is in hours and is compared to 12 decimal places, so 300 seconds must appear
        // as 300 / 3600, about 0.0833 hours.
        Assert.Equal(expected / 3600.0, services.GetRequiredService<DatabaseService>().GetGlobals().Configuration.RagFair.OfferDurationTimeInHourAfterRemove, 12);
        Assert.Equal(expected, services.GetRequiredService<ConfigServer>().GetConfig<RagfairConfig>().Sell.ExpireSeconds);
    }

    [Fact]
    public async Task FirstSaleDueSoonIsDelayed()
    {
        var services = await Load(300, 0);
        var sellsIn = SellsIn(services, 30, 30);
        // 30 seconds plus a delay of 100 to 200 lands in 130 to 230, and one extra second is
        // allowed for a timestamp tick; the second sale in the same roll is expected to have no
        // delay.
        Assert.InRange(sellsIn[0], 130, 231);
        Assert.InRange(sellsIn[1], 30, 31);
        Assert.Empty(SellsIn(services));
    }

    [Theory]
    [InlineData(0, 90)]
    [InlineData(100, 30)]
    public async Task SaleDueLaterOrInstantIsNotDelayed(int chanceToInstantSell, int seconds)
    {
        Assert.InRange(SellsIn(await Load(300, chanceToInstantSell), seconds)[0], seconds, seconds + 1);
    }
}
