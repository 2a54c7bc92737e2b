/*
 * Declares the mod's identity to the server: its ID, name, author, version, licence and the server
 * versions it supports, leaving the optional fields unset.
 */
using SPTarkov.Server.Core.Models.Spt.Mod;
using SemanticVersioning;

namespace _delayedFleaSales;

public record ModMetadata : AbstractModMetadata
{
    public override string ModGuid { get; init; } = "com.branodor.delayedfleasales";
    public override string Name { get; init; } = "Delayed Flea Sales";
    public override string Author { get; init; } = "branodor";
    public override List<string>? Contributors { get; init; }
    public override SemanticVersioning.Version Version { get; init; } = new("2.0.1");
    /// <summary>
    /// The tilde range accepts 4.0.11 and any later 4.0 patch release, but not 4.1.
    /// </summary>
    public override SemanticVersioning.Range SptVersion { get; init; } = new("~4.0.11");
    public override List<string>? Incompatibilities { get; init; }
    public override Dictionary<string, SemanticVersioning.Range>? ModDependencies { get; init; }
    public override string? Url { get; init; }
    public override bool? IsBundleMod { get; init; }
    public override string License { get; init; } = "MIT";
}
