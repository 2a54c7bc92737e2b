using System.Reflection;
using HarmonyLib;
using Microsoft.Extensions.DependencyInjection;
using SPTarkov.Reflection.Patching;
using SPTarkov.Server.Core.DI;
using SPTarkov.Server.Core.Helpers;
using SPTarkov.Server.Core.Models.Eft.Ragfair;
using SPTarkov.Server.Core.Models.Spt.Logging;
using SPTarkov.Server.Core.Models.Utils;
using SPTarkov.Server.Core.Utils;

namespace _delayedFleaSales;

public class RollForSalePatch : AbstractPatch
{
    public RollForSalePatch() : base(null)
    {
    }
    protected override MethodBase GetTargetMethod()
    {
        return AccessTools.Method(typeof(RagfairSellHelper), nameof(RagfairSellHelper.RollForSale));
    }
    
    [PatchPostfix]
    public static List<SellResult> Postfix(List<SellResult> __result)
    {
        // Harmony calls this static method outside DI, so services come from ServiceLocator, which
        // Load must already have set.
        var timeUtil = ServiceLocator.ServiceProvider.GetService<TimeUtil>();
        var randomUtil = ServiceLocator.ServiceProvider.GetService<RandomUtil>();
        var time = timeUtil.GetTimeStamp();
        
        // Do nothing if there are no results
        if (__result.Count == 0)
        {
            // __result[0] below needs at least one entry.
            return __result;
        }
        
        // Do a check for chance to instant sale here instead of within the client function
        if (!randomUtil.GetChance100(DelayedFleaSales._modConfig.ChanceToInstantSell))
        {
            // If there are fewer than 90 seconds left until sale, moves the sale into the delayed window
            if (__result[0].SellTime - time < 90)
            {
                var delay = randomUtil.GetInt(DelayedFleaSales._modConfig.MinimumDelay,
                    DelayedFleaSales._modConfig.MaximumDelay, false);
                
                // For example, a sale due in 30 seconds with a delay of 100–200 becomes due in
                // 130–230 seconds.
                __result[0].SellTime += delay;
                if (ServiceLocator.ServiceProvider.GetService<ISptLogger<RagfairSellHelper>>().IsLogEnabled(LogLevel.Debug))
                {
                    ServiceLocator.ServiceProvider.GetService<ISptLogger<RagfairSellHelper>>().Debug($"[DFS] Delayed Sale: Added {delay} seconds");
                }
            }
        }
        return __result;
    }
}
