/*
 * Plays the game's effects and music on Android. The loading methods fill two maps keyed by name:
 * sounds holds SoundPool ids and musics holds looping MediaPlayers, and a name already present is
 * skipped. The play methods look the name up, read the current volume from the settings, and do
 * nothing for an unknown name. The volume adjusters change what is already playing without saving
 * anything.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Media;
using Cirrious.CrossCore;
using FindTheCat.Core.Services;

namespace FindTheCat.Droid
{
    /// <summary>
    /// Short sounds go through one SoundPool, each music through its own looping MediaPlayer.
    /// Both play at the volumes stored in the settings, so changes made in Options take effect.
    /// </summary>
    public class SoundManager : ISoundManager
    {
        private Context context;
        private SoundPool soundPool;
        private Dictionary<string, int> sounds = new Dictionary<string, int>();
        private Dictionary<string, MediaPlayer> musics = new Dictionary<string, MediaPlayer>();
        private int lastStream;

        public SoundManager(Context context)
        {
            this.context = context;
            // Allows at most 8 streams at once on the music stream; the last argument is the
            // source quality.
            soundPool = new SoundPool(8, Stream.Music, 0);
        }

        private IGameSettings settings
        {
            // Resolved on each use, so it picks up the settings registered in Setup.
            get { return Mvx.Resolve<IGameSettings>(); }
        }

        public void PlayMusic(string music)
        {
            MediaPlayer player;
            if (musics.TryGetValue(music, out player))
            {
                float volume = settings.MusicVolumeSetting;
                player.SetVolume(volume, volume);
                player.Start();
            }
        }

        public void PauseMusic(string music)
        {
            MediaPlayer player;
            // Pausing keeps the position, so a later PlayMusic continues from there.
            if (musics.TryGetValue(music, out player) && player.IsPlaying)
                player.Pause();
        }

        public void DisposeMusic(string music)
        {
            MediaPlayer player;
            if (musics.TryGetValue(music, out player))
            {
                player.Release();
                // A released player cannot be reused; removing its key lets LoadAllMusic create a
                // new one.
                musics.Remove(music);
            }
        }

        public void DisposeAllMusic()
        {
            foreach (var player in musics.Values)
                player.Release();
            musics.Clear();
        }

        public void AdjustMusicVolume(float vol)
        {
            foreach (var player in musics.Values)
                player.SetVolume(vol, vol);
        }

        public void PlaySound(string sound)
        {
            int soundId;
            if (sounds.TryGetValue(sound, out soundId))
            {
                float volume = settings.SoundVolumeSetting;
                // Only the newest stream is remembered. It plays at priority 1, with no loop, at
                // normal rate.
                lastStream = soundPool.Play(soundId, volume, volume, 1, 0, 1f);
            }
        }

        public void AdjustSoundVolume(float vol)
        {
            // Reaches only the most recent stream, and the next PlaySound reads the saved setting
            // again.
            soundPool.SetVolume(lastStream, vol, vol);
        }

        public void LoadAllSounds(Dictionary<string, int> soundlist)
        {
            foreach (var sound in soundlist)
            {
                if (!sounds.ContainsKey(sound.Key))
                    sounds.Add(sound.Key, soundPool.Load(context, sound.Value, 1));
            }
        }

        public void LoadAllMusic(Dictionary<string, int> musiclist)
        {
            foreach (var music in musiclist)
            {
                if (!musics.ContainsKey(music.Key))
                {
                    MediaPlayer player = MediaPlayer.Create(context, music.Value);
                    player.Looping = true;
                    musics.Add(music.Key, player);
                }
            }
        }

        public Dictionary<string, int> Sounds
        {
            get { return sounds; }
        }

        public string DeviceModel { get; set; }
    }
}
