
/// <summary>
/// Picks the next unit at random, passing 0 and Length - 1 to CommonAction.RandomValue; an empty
/// array gives null.
/// </summary>
public class SeqUnitRandomSelect : SeqUnit
{
	public SeqUnit[] _nextSeqUnits;

	public override SeqUnit nextSeqUnit
	{
		get
		{
			if (_nextSeqUnits.Length == 0)
			{
				return null;
			}
			return _nextSeqUnits[CommonAction.RandomValue(0, _nextSeqUnits.Length - 1)];
		}
	}
}
