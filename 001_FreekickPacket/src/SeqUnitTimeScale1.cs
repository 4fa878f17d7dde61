/// <summary>
/// Starts TimeScaleManager's preset curve _timeScalePresetIndex over _timeScaleDuration seconds,
/// then disables itself; an index past the presets resets the scale to 1.
/// </summary>
public class SeqUnitTimeScale1 : SeqUnit
{
	public int _timeScalePresetIndex;
	public float _timeScaleDuration;

	public override void BeginSeq()
	{
		TimeScaleManager.instance.SetTimeScale(_timeScalePresetIndex, _timeScaleDuration);
		enabled = false;
	}
}
