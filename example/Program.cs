/*
 * Runs a ticker on system sounds at the given tempo and accent pattern for a set number of
 * seconds.
 */
namespace Example {
	using System.Threading;
	using NMetronome;
	using WindowsSound;

	public static class Program {
		// Arguments: BPM, beep pattern, seconds to beat.
		public static void Main(string[] args) {
			using (MetronomeTicker ticker = new MetronomeTicker(new SystemMedia())) {
				ticker.BPM = int.Parse(args[0]);
				ticker.BeepPattern = int.Parse(args[1]);
				ticker.Start();
				// Seconds become milliseconds, so 5 gives 5000.
				Thread.Sleep(int.Parse(args[2]) * 1000);
				ticker.Stop();
			}
		}
	}
}
