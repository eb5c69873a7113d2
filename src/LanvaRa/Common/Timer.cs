using UnityEngine;


namespace LanvaRa.Common
{
	/// <summary>
	/// Game clock on scaled time, so a pause stops it. Each new whole second is reported.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		public float ElapsedTime { get; set; }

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
			ServiceManager.Communicator.TimerUpdated(ElapsedTime);
		}

		private void Update()
		{
			if (!IsRunning)
			{
				return;
			}

			int seconds = (int)ElapsedTime;
			ElapsedTime += Time.deltaTime;
			if ((int)ElapsedTime != seconds)
			{
				ServiceManager.Communicator.TimerUpdated(ElapsedTime);
			}
		}
	}
}
