/*
 * Checks the metronome ticker by giving it a recorder that logs each beat as a letter, then
 * polling that log from the test thread. Tempos of thousands of beats per minute put beats only
 * milliseconds apart, so the tests finish quickly. Waits poll with a twenty-second limit. Silence
 * is judged by a beat count that stops growing. Each test disposes its ticker, which ends the
 * beating thread.
 */
namespace NMetronome.Tests {
	using System;
	using System.Diagnostics;
	using System.Text;
	using System.Threading;
	using Xunit;

	public class MetronomeTickerTests {
		// Records each beat as 'H' or 'L'.
		private class Recorder : IBeep {
			private readonly StringBuilder beats = new StringBuilder();

			public void BeepHigh() { Add('H'); }
			public void BeepLow() { Add('L'); }
			public bool UsesOwnThread { get { return false; } }

			/// <summary>
			/// The test thread reads this log while the beating thread appends to it, so both sides
			/// lock the same builder.
			/// </summary>
			public string Beats { get { lock (beats) { return beats.ToString(); } } }
			public int Count { get { return Beats.Length; } }
			public bool Background { get; private set; }

			private void Add(char beat) {
				Background = Thread.CurrentThread.IsBackground;
				lock (beats) { beats.Append(beat); }
			}
		}

		private static MetronomeTicker Ticker(Recorder recorder, int bpm) {
			MetronomeTicker ticker = new MetronomeTicker(recorder);
			ticker.BPM = bpm;
			return ticker;
		}

		private static void WaitFor(Func<bool> condition) {
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition()) {
				// Fails the test instead of hanging when the beats never arrive.
				Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out waiting for beats");
				Thread.Sleep(5);
			}
		}

		// A beat already under way may still land; after that the recorder must stay quiet.
		private static void AssertSilent(Recorder recorder) {
			Thread.Sleep(200);
			int count = recorder.Count;
			Thread.Sleep(400);
			Assert.Equal(count, recorder.Count);
		}

		/// <summary>
		/// Pattern 4 accents every fourth beat, giving HLLL repeated, while -1 gives only high
		/// beats and 0 only low ones.
		/// </summary>
		[Theory]
		[InlineData(4, "HLLLHLLLH")]
		[InlineData(-1, "HHHHHHHHH")]
		[InlineData(0, "LLLLLLLLL")]
		public void BeepPatternAccentsTheFirstBeatOfEachBar(int pattern, string expected) {
			Recorder recorder = new Recorder();
			using (MetronomeTicker ticker = Ticker(recorder, 6000)) {
				ticker.BeepPattern = pattern;
				ticker.Start();
				WaitFor(() => recorder.Count >= expected.Length);
			}
			// StartsWith, because extra beats may land before Dispose stops the ticker.
			Assert.StartsWith(expected, recorder.Beats);
		}

		[Fact]
		public void StopSilencesAndStartResumes() {
			Recorder recorder = new Recorder();
			using (MetronomeTicker ticker = Ticker(recorder, 6000)) {
				ticker.Start();
				WaitFor(() => recorder.Count >= 3);
				ticker.Stop();
				AssertSilent(recorder);
				int stopped = recorder.Count;
				ticker.Start();
				WaitFor(() => recorder.Count >= stopped + 3);
			}
		}

		[Fact]
		public void BpmSetsThePaceAlsoWhileRunning() {
			Recorder slow = new Recorder();
			Recorder fast = new Recorder();
			using (MetronomeTicker slowTicker = Ticker(slow, 30))
			using (MetronomeTicker fastTicker = Ticker(fast, 3000)) {
				slowTicker.Start();
				fastTicker.Start();
				WaitFor(() => fast.Count >= 20);
				// At 30 BPM beats are two seconds apart, while 20 beats at 3000 BPM take about 400
				// ms.
				Assert.InRange(slow.Count, 0, 3);
				// Swap the paces while both run; each finishes the pause it is in first.
				slowTicker.BPM = 3000;
				fastTicker.BPM = 6;
				int fastBefore = fast.Count;
				int slowBefore = slow.Count;
				WaitFor(() => slow.Count >= slowBefore + 20);
				Assert.InRange(fast.Count - fastBefore, 0, 2);
			}
			// A zero tempo is rejected with DivideByZeroException as soon as it is set.
			Assert.Throws<DivideByZeroException>(() => new MetronomeTicker(slow).BPM = 0);
		}

		[Fact]
		public void DisposeEndsTheTickingThread() {
			Recorder recorder = new Recorder();
			MetronomeTicker ticker = Ticker(recorder, 6000);
			ticker.Start();
			WaitFor(() => recorder.Count >= 3);
			// A caller that never disposes must still be able to exit.
			Assert.True(recorder.Background);
			ticker.Dispose();
			AssertSilent(recorder);
		}
	}
}
