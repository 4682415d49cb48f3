using System;
using System.IO;
using System.Media;
using System.Threading;

namespace DotaHIT.Core.Resources.Media
{
    public class SoundPlayerEx
    {
        /// <summary>
        /// Plays WAV sounds on a thread of their own, so the caller goes on at once.
        /// </summary>
        public class SoundPlayerAsync
        {
            public void PlaySound(Stream stream)
            {
                new Thread(() =>
                {
                    try
                    {
                        using (SoundPlayer player = new SoundPlayer(stream))
                            player.PlaySync();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Unable to play sound: " + ex.Message);
                    }
                }) { IsBackground = true }.Start();
            }
        }
    }
}
