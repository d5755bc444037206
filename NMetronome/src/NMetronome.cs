/*
 * Plays beeps through an injected IBeep on a background thread, spaced by an interval derived from
 * BPM, with BeepPattern choosing high or low tones. Start launches the thread once; afterwards
 * Start and Stop only flip a flag the loop polls, so the thread is reused.
 */
namespace NMetronome {
	using System;
	using System.Threading;

	public class MetronomeTicker : IDisposable {
		#region Fields (5) 

		private  int beepCount;
		private IBeep beepService;
		private bool isRunning;
		private int sleepTime = 1000;
		private Thread tickThread;

		#endregion Fields 

		#region Constructors (1) 

		public MetronomeTicker(IBeep beepService) {
			this.beepService = beepService;
			tickThread = new Thread(Runner);
		}

		#endregion Constructors 

		#region Properties (2) 

		public int BPM {
			set {
				// Milliseconds per beat: 120 BPM gives 60000 / 120 = 500 ms; zero throws
				// DivideByZeroException.
				sleepTime = 60000 / value;
				if (isRunning) {
					Stop();
					Start();
				}
			}
		}

		public int BeepPattern { get; set; }

		#endregion Properties 

		#region Methods (6) 

		public void Start() {
			if (isRunning) {
				return;
			}
			isRunning = true;
			// A Thread starts only once, so later Starts rely on the loop seeing isRunning again.
			if (tickThread.ThreadState == ThreadState.Unstarted) {
				tickThread.IsBackground = true;
				tickThread.Start();
			}
		}

		public void Stop() {
			isRunning = false;
		}

		private void Runner() {
			while (true) {
				if (isRunning) {
					// -1 gives all high, 0 all low; 4 gives high, low, low, low.
					if (BeepPattern == -1) {
						beepService.BeepHigh();
					}
					else if (BeepPattern == 0) {
						beepService.BeepLow();
					}
					else {
						if (beepCount%BeepPattern == 0) {
							beepService.BeepHigh();
						}
						else {
							beepService.BeepLow();
						}
						beepCount++;
						if (beepCount >= BeepPattern) {
							beepCount = 0;
						}
					}

					Thread.Sleep(sleepTime);
				}
				else {
					// Polls the flag twice a second while stopped.
					Thread.Sleep(500);
				}

			}
		}
		#region IDisposable Members

		/// <summary>
		/// Zwalnia wszystkie używane przez klasę zasoby
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		~MetronomeTicker() {
			Dispose(false);
		}
		/// <summary>
		/// Zasoby używające właściwie interfejsu IDisposable powinny 
		/// implementować zwalnianie zasobów niezarządzanych tu
		/// </summary>
		/// <param name="disposing">czy zwalniać obiekty zarządzane przez GC</param>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				tickThread.Abort();
			}
		}

		#endregion Methods 
	}

}

namespace NMetronome {
	public interface IBeep{
		void BeepHigh();
		void BeepLow();
		[System.Obsolete("Not used for now", true)]
		bool UsesOwnThread { get; } 
	}
}
