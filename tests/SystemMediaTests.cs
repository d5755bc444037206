namespace WindowsSound.Tests {
	using System.IO;
	using Xunit;

	public class SystemMediaTests {
		// Runs in the output folder, where the sounds are copied. Mono plays in the background, and the
		// test host swallows a missing file's error there, so the files are checked as well.
		[Fact]
		public void PlaysTheShippedSounds() {
			SystemMedia media = new SystemMedia();
			media.BeepHigh();
			media.BeepLow();
			Assert.True(File.Exists("high.wav") && File.Exists("low.wav"));
		}
	}
}
