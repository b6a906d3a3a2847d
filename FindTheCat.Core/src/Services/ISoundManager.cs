/*
 * Declares music tracks that are played, paused and disposed by name, named sound effects, a
 * separate volume control for each, bulk loading from name-to-integer dictionaries, and a device
 * model string.
 */
using System.Collections.Generic;


namespace FindTheCat.Core.Services
{
	public interface ISoundManager
	{
		

		void PlayMusic(string music);

		void PauseMusic(string music);

		void DisposeMusic(string music);

		void DisposeAllMusic();

		void AdjustMusicVolume(float vol);



		void PlaySound(string sound);

		void AdjustSoundVolume(float vol);

		void LoadAllSounds(Dictionary<string, int> soundlist);

		void LoadAllMusic(Dictionary<string, int> musiclist);

		/// <summary>
		/// Has the same name-to-integer shape that LoadAllSounds accepts.
		/// </summary>
		Dictionary<string, int> Sounds { get; }

		string DeviceModel { get; set; }
	}

}
