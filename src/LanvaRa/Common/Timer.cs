using UnityEngine;


namespace LanvaRa.Common
{
	/// <summary>
	/// Game clock on scaled time, so a pause stops it. Each new whole second, and a time set, is reported.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		private float _elapsedTime;

		public float ElapsedTime
		{
			get { return _elapsedTime; }
			set
			{
				_elapsedTime = value;
				ServiceManager.Communicator.TimerUpdated(value);
			}
		}

		public bool IsRunning { get; private set; }

		public void Run()
		{
			IsRunning = true;
		}

		public void Stop()
		{
			IsRunning = false;
		}

		public void Reset()
		{
			ElapsedTime = 0;
		}

		private void Update()
		{
			if (!IsRunning)
			{
				return;
			}

			int seconds = (int)_elapsedTime;
			_elapsedTime += Time.deltaTime;
			if ((int)_elapsedTime != seconds)
			{
				ServiceManager.Communicator.TimerUpdated(_elapsedTime);
			}
		}
	}
}
