/// <summary>
/// RealTimeTimer times an interval in real time, so the time scale does not affect it. It starts
/// stopped, and isOver stays false until Start. For example, Start at 10.0 with an interval of 2 is
/// over after 12.0.
/// </summary>
public class TimeUtil
{
	#region --------------- RealTimeTimer

	public class RealTimeTimer
	{
		protected float _creationTime;
		protected float _interval;
		protected bool _stop = true;
		
		public RealTimeTimer()
		{
			_interval = 0.0f;
		}
		public RealTimeTimer(float interval)
		{
			_interval = interval;
		}

		public float interval
		{
			get { return _interval; }
			set { _interval = value; }
		}

		public bool isOver
		{
			get
			{
				if (_stop)
				{
					return false;
				}
				return UnityEngine.Time.realtimeSinceStartup > (_creationTime + _interval);
			}
		}

		public bool isStop
		{
			get { return _stop; }
		}

		public void Start()
		{
			_creationTime = UnityEngine.Time.realtimeSinceStartup;
			_stop = false;
		}
		public void Stop()
		{
			_stop = true;
		}
	}
	#endregion
}
