/*
 * Settings read from config.json at load; times and delays count in seconds.
 */
namespace _delayedFleaSales;

public class ModConfig
{
    public int ExpireRemovedOfferTimeInSeconds { get; set; }
    public int ChanceToInstantSell { get; set; }
    public int MinimumDelay { get; set; }
    public int MaximumDelay { get; set; }
}
