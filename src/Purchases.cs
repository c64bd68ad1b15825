/// <summary>
/// A store pack: its product Id and the amounts it grants.
/// </summary>
public static class Purchases
{
	[System.Serializable]
	public class Pack
	{
		public string Id;
		public int ImpulsesAmount, ShieldsAmount, MultipliersAmount, BucksAmount, CoinsAmount;
	}
}
