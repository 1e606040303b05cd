using System;
using System.IO;
using System.Media;

namespace SelreFen.Media.Audios
{
    /// <summary>A sound that can be played.</summary>
    public interface IAudio
    {
        void PlaySound();
    }

    /// <summary>
    /// A wave file, loaded once and played without waiting for the end.
    /// </summary>
    public class Wave : IAudio, IDisposable
    {
        readonly SoundPlayer _Player;

        /// <summary>Loads the wave file; a missing file throws FileNotFoundException.</summary>
        public Wave(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("Wave file not found", fileName);
            _Player = new SoundPlayer(fileName);
            _Player.Load();
        }

        public void PlaySound()
        {
            try
            {
                _Player.Play();
            }
            catch (InvalidOperationException)
            {
                // A machine without a sound device plays nothing.
            }
        }

        public void Dispose()
        {
            _Player.Dispose();
        }
    }
}
