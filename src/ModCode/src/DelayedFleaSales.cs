using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.Utils;
using SPTarkov.Server.Core.DI;
using SPTarkov.Server.Core.Helpers;
using SPTarkov.Server.Core.Models.Spt.Config;
using SPTarkov.Server.Core.Models.Utils;
using SPTarkov.Server.Core.Services;
using SPTarkov.Server.Core.Servers;

namespace _delayedFleaSales
{
    [Injectable(TypePriority = 400000)]
    public class DelayedFleaSales : IOnLoad
    {
        private ModHelper modHelper;
        private DatabaseService databaseService;
        /// <summary>
        /// This is static because the static Postfix reads it. It is null until OnLoad runs, and
        /// each OnLoad replaces it.
        /// </summary>
        public static ModConfig _modConfig;
        /// <summary>
        /// This is edited in place later, so it must be the object ConfigServer serves and not a
        /// copy.
        /// </summary>
        private readonly RagfairConfig _ragfairConfig;

        public DelayedFleaSales(ModHelper modHelper, DatabaseService databaseService, ConfigServer configServer)
        {
            this.modHelper = modHelper;
            this.databaseService = databaseService;
            _ragfairConfig = configServer.GetConfig<RagfairConfig>();
        }

        public Task OnLoad()
        {
            var pathToMod = modHelper.GetAbsolutePathToModFolder(Assembly.GetExecutingAssembly());
            // config.json is read from the folder the mod's DLL was loaded from.
            _modConfig = modHelper.GetJsonDataFromFile<ModConfig>(pathToMod, "config.json");

            // The patch is enabled only after _modConfig is set, because the postfix reads it on
            // every roll.
            new RollForSalePatch().Enable();

            EditGlobals();
            EditRagFairConfig();

            return Task.CompletedTask;
        }

        private void EditGlobals()
        {
            // Converts the config received from seconds into hours for globals. Ensures nothing below 1 second is sent.
            var removedFleaOfferTimeInSeconds = _modConfig.ExpireRemovedOfferTimeInSeconds;
            // Zero or negative values become 1 second.
            if (removedFleaOfferTimeInSeconds < 1)
            {
                removedFleaOfferTimeInSeconds = 1;
            }
            // For example, 300 seconds gives 300 / 3600 = 0.0833 hours, and the 1-second floor
            // gives about 0.000278 hours.
            var removedFleaOfferTimeInHours = TimeSpan.FromSeconds(removedFleaOfferTimeInSeconds).TotalHours;

            // Sets literally the same exact time that is set in the config for the removed offers in the media tab.
            var globals = databaseService.GetGlobals();
            globals.Configuration.RagFair.OfferDurationTimeInHourAfterRemove = removedFleaOfferTimeInHours;
        }

        private void EditRagFairConfig()
        {
            // RagFairConfig takes the config received in seconds as is. Ensures nothing below 1 second is sent.
            var removedFleaOfferTimeInSeconds = _modConfig.ExpireRemovedOfferTimeInSeconds;
            // This clamp repeats the one in EditGlobals so both expiry values stay equal. Changing
            // only one lets globals and RagfairConfig disagree.
            if (removedFleaOfferTimeInSeconds < 1)
            {
                removedFleaOfferTimeInSeconds = 1;
            }
            
            // Sets literally the same exact time that is set in the config for the removed offers in the media tab.
            _ragfairConfig.Sell.ExpireSeconds = removedFleaOfferTimeInSeconds;
        }
    }
}
