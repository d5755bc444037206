/*
 * Plays two WAV files, resolved against the current directory, as high and low beeps through
 * SoundPlayer, starting both loads in the background when constructed.
 */
using System.Media;
using NMetronome;

namespace WindowsSound
{
    public class SystemMedia : IBeep
    {
        private string highFile = "high.wav";
        private string lowFile = "low.wav";

        SoundPlayer highPlayer;
        SoundPlayer lowPlayer;

        public SystemMedia()
        {
            highPlayer = new SoundPlayer(highFile);
            lowPlayer = new SoundPlayer(lowFile);
            highPlayer.LoadAsync();
            lowPlayer.LoadAsync();
        }

        public void BeepHigh()
        {
            highPlayer.Play();
        }

        public void BeepLow()
        {
            lowPlayer.Play();
        }

        /// <summary>
        /// Reports true because SoundPlayer.Play returns at once and plays the sound on another
        /// thread.
        /// </summary>
        public bool UsesOwnThread { get { return true; } }
    }
}
