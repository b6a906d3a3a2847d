/*
 * Declares a timer that can be started, stopped, reset and disposed, counts whole seconds, and
 * announces changes through PropertyChanged.
 */
using System.ComponentModel;

namespace FindTheCat.Core.Services
{
	public interface IGameTimer
	{
		void Start();

		void Stop();

		void Dispose();

		void Reset();

		int SecondsElapsed { get; set; }

		bool IsEnable { get; }

		event PropertyChangedEventHandler PropertyChanged;
	}
}
