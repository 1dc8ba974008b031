/// <summary>
/// Enumerates two app store markets, Google Play and Amazon Appstore, with explicit values.
/// </summary>
public enum UniRateMarketType
{
    GooglePlay = 0,
    AmazonAppstore = 1,
}
