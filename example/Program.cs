// The start: the SPT server's part in loading the mod, then a flea sale due in the seconds given.
using _delayedFleaSales;
using Microsoft.Extensions.DependencyInjection;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.DI;
using SPTarkov.Server.Core.Helpers;
using SPTarkov.Server.Core.Models.Spt.Config;
using SPTarkov.Server.Core.Models.Utils;
using SPTarkov.Server.Core.Servers;
using SPTarkov.Server.Core.Services;
using SPTarkov.Server.Core.Utils;

public static class Program
{
    /// <summary>
    /// Prints the mod's metadata and the two removed-offer expiry values left after loading, then
    /// rolls one sale per argument and prints each sale's delay; an argument that is not an integer
    /// makes int.Parse throw before any sale prints.
    /// </summary>
    public static async Task Main(string[] args)
    {
        var metadata = new ModMetadata();
        Console.WriteLine($"{metadata.Name} {metadata.Version} for SPT {metadata.SptVersion}");
        var services = await Load();
        // Both values are read after Load, so they show what the OnLoad handlers set on the shared
        // singletons rather than the values those services start with.
        Console.WriteLine($"Removed offers stay {services.GetRequiredService<DatabaseService>().GetGlobals().Configuration.RagFair.OfferDurationTimeInHourAfterRemove} hours (globals), "
            + $"{services.GetRequiredService<ConfigServer>().GetConfig<RagfairConfig>().Sell.ExpireSeconds} seconds (RagfairConfig)");

        if (args.Length == 0)
        {
            Console.WriteLine("No seconds given: no sale was rolled");
            return;
        }
        // This timestamp is taken before RollForSale takes its own, so when a second ticks over in
        // between, an argument of 30 prints 31.
        var now = services.GetRequiredService<TimeUtil>().GetTimeStamp();
        foreach (var result in services.GetRequiredService<RagfairSellHelper>().RollForSale(args.Select(int.Parse)))
        {
            Console.WriteLine($"Item sells in {result.SellTime - now} seconds");
        }
    }

    // The server registers its services and the mod's [Injectable] classes, then calls each OnLoad
    public static async Task<IServiceProvider> Load()
    {
        // Every service is a singleton, so the instances that OnLoad changes are the same ones
        // that Main and the tests read afterwards.
        var services = new ServiceCollection()
            .AddSingleton<ModHelper>()
            .AddSingleton<DatabaseService>()
            .AddSingleton<ConfigServer>()
            .AddSingleton<TimeUtil>()
            .AddSingleton<RandomUtil>()
            .AddSingleton<RagfairSellHelper>()
            .AddSingleton(typeof(ISptLogger<>), typeof(SptLogger<>));
        // Only types in the assembly of ModMetadata that carry [Injectable] themselves are taken,
        // and each is registered as an IOnLoad implementation.
        foreach (var type in typeof(ModMetadata).Assembly.GetTypes().Where(type => type.IsDefined(typeof(InjectableAttribute), false)))
        {
            services.AddSingleton(typeof(IOnLoad), type);
        }
        // The provider is set before any OnLoad runs, so handlers can resolve services through
        // ServiceLocator.
        ServiceLocator.ServiceProvider = services.BuildServiceProvider();
        foreach (var onLoad in ServiceLocator.ServiceProvider.GetServices<IOnLoad>())
        {
            await onLoad.OnLoad();
        }
        return ServiceLocator.ServiceProvider;
    }
}
