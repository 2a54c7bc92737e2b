// A stand-in for the SPT 4.0 server, which no registry serves: only what the mod calls.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using HarmonyLib;
using SPTarkov.Server.Core.Models.Eft.Ragfair;
using SPTarkov.Server.Core.Models.Spt.Logging;
using SPTarkov.Server.Core.Utils;

namespace SPTarkov.DI.Annotations
{
    public class InjectableAttribute : Attribute
    {
        public int TypePriority { get; set; }
    }
}

namespace SPTarkov.Server.Core.DI
{
    public interface IOnLoad
    {
        Task OnLoad();
    }

    public static class ServiceLocator
    {
        public static IServiceProvider ServiceProvider { get; set; } = null!;
    }
}

namespace SPTarkov.Server.Core.Models.Spt.Mod
{
    public abstract record AbstractModMetadata
    {
        public abstract string ModGuid { get; init; }
        public abstract string Name { get; init; }
        public abstract string Author { get; init; }
        public abstract List<string>? Contributors { get; init; }
        public abstract SemanticVersioning.Version Version { get; init; }
        public abstract SemanticVersioning.Range SptVersion { get; init; }
        public abstract List<string>? Incompatibilities { get; init; }
        public abstract Dictionary<string, SemanticVersioning.Range>? ModDependencies { get; init; }
        public abstract string? Url { get; init; }
        public abstract bool? IsBundleMod { get; init; }
        public abstract string License { get; init; }
    }
}

namespace SPTarkov.Server.Core.Helpers
{
    public class ModHelper
    {
        // A mod's folder is the one its DLL was loaded from
        public string GetAbsolutePathToModFolder(Assembly modAssembly) => Path.GetDirectoryName(modAssembly.Location)!;

        public T GetJsonDataFromFile<T>(string modPath, string pathToFile) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(modPath, pathToFile)))!;
    }

    public class RagfairSellHelper(TimeUtil timeUtil)
    {
        // The server's roll, reduced to: each item sells the given seconds from now
        public List<SellResult> RollForSale(IEnumerable<int> secondsUntilSale)
        {
            var now = timeUtil.GetTimeStamp();
            return secondsUntilSale.Select(seconds => new SellResult { SellTime = now + seconds }).ToList();
        }
    }
}

namespace SPTarkov.Server.Core.Models.Eft.Ragfair
{
    public class SellResult
    {
        public long SellTime { get; set; }
    }
}

namespace SPTarkov.Server.Core.Services
{
    public class DatabaseService
    {
        /// <summary>
        /// Globals start with default values here, so the removed-offer duration is 0 until
        /// something sets it; the real DatabaseService returns globals loaded from the server's
        /// database files.
        /// </summary>
        private readonly Globals globals = new();

        public Globals GetGlobals() => globals;
    }

    public class Globals
    {
        public Config Configuration { get; set; } = new();
    }

    public class Config
    {
        public RagFair RagFair { get; set; } = new();
    }

    public class RagFair
    {
        public double OfferDurationTimeInHourAfterRemove { get; set; }
    }
}

namespace SPTarkov.Server.Core.Models.Spt.Config
{
    public class RagfairConfig
    {
        public RagfairSellConfig Sell { get; set; } = new();
    }

    public class RagfairSellConfig
    {
        public int ExpireSeconds { get; set; }
    }
}

namespace SPTarkov.Server.Core.Servers
{
    public class ConfigServer
    {
        private readonly ConcurrentDictionary<Type, object> configs = new();

        // One instance per config type, so that what a mod changes is what the server reads
        public T GetConfig<T>() where T : new() => (T)configs.GetOrAdd(typeof(T), _ => new T());
    }
}

namespace SPTarkov.Server.Core.Utils
{
    public class TimeUtil
    {
        public long GetTimeStamp() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public class RandomUtil
    {
        public bool GetChance100(double chance) => Random.Shared.NextDouble() * 100 < chance;

        public int GetInt(int min, int max, bool exclusive) => Random.Shared.Next(min, exclusive ? max : max + 1);
    }
}

namespace SPTarkov.Server.Core.Models.Spt.Logging
{
    public enum LogLevel
    {
        Debug
    }
}

namespace SPTarkov.Server.Core.Models.Utils
{
    public interface ISptLogger<T>
    {
        bool IsLogEnabled(LogLevel level);
        void Debug(string data);
    }

    public class SptLogger<T> : ISptLogger<T>
    {
        public bool IsLogEnabled(LogLevel level) => true;

        public void Debug(string data) => Console.WriteLine(data);
    }
}

namespace SPTarkov.Reflection.Patching
{
    public class PatchPostfixAttribute : Attribute
    {
    }

    public abstract class AbstractPatch(string? harmonyId)
    {
        protected abstract MethodBase GetTargetMethod();

        // Patches the target with the subclass's [PatchPostfix] method
        public void Enable()
        {
            var postfix = GetType().GetMethods().First(method => method.IsDefined(typeof(PatchPostfixAttribute)));
            new Harmony(harmonyId ?? GetType().FullName).Patch(GetTargetMethod(), postfix: new HarmonyMethod(postfix));
        }
    }
}
