/// <summary>
/// App store choices, numbered from zero, for the rating prompt.
/// </summary>
public enum UniRateMarketType{
	GooglePlay = 0,
	AmazonAppstore
}
