/// <summary>
/// Linear per-level values for a location's queue, lobby and customer frequency. Each method takes
/// a starting value from LocationSettings and adds a per-level step times level; customer frequency
/// subtracts the step instead. GameManager then scales the price results by the location
/// multiplier. For example, queueInitialPrice 100 with increment 50 at level 2 gives 200.
/// </summary>
public static class BalanceMath
{
    public static int CalculateQueueCapacity(LocationSettings locationSettings, int level)
    {
        return locationSettings.queueInitialCapacity + locationSettings.queueCapacityIncrement * level;
    }

    public static int CalculateQueueCapacityPrice(LocationSettings locationSettings, int level)
    {
        return locationSettings.queueInitialPrice + locationSettings.queuePriceIncrement * level;
    }

    public static float CalculateCustomerFrequency(LocationSettings locationSettings, int level)
    {
        return locationSettings.customerFrequencyInitial - locationSettings.customerFrequencyDecrement * level;
    }

    public static int CalculateCustomerFrequencyLevelPrice(LocationSettings locationSettings, int level)
    {
        return locationSettings.frequencyInitialPrice + locationSettings.frequencyPriceIncrement * level;
    }

    public static int CalculateLobbyCapacity(LocationSettings locationSettings, int level)
    {
        return locationSettings.lobbyInitialCapacity + locationSettings.lobbyCapacityIncrement * level;
    }

    public static int CalculateLobbyCapacityLevelPrice(LocationSettings locationSettings, int level)
    {
        return locationSettings.lobbyInitialPrice + locationSettings.lobbyPriceIncrement * level;
    }
}
