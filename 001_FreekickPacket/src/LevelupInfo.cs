/// <summary>
/// One row of the level table: starting exp, stat values and training cost.
/// </summary>
[System.Serializable]
public class LevelupInfo
{
	public int		_exp;
	public float	_curve;
	public float	_power;
	public float	_speed;
	public float	_trapping;
	public int		_trainingPriceCoco;
}
