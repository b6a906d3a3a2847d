/*
 * Declares a set of readable and writable game settings: music and sound volumes, country, level
 * progress, device and player identity, ad visibility, answers and usage counters.
 */
namespace FindTheCat.Core.Services
{
	public interface IGameSettings
	{
		float MusicVolumeSetting { get;  set; }

		float SoundVolumeSetting { get;  set; }

		int CountrySetting { get;  set; }

		int AllowedLevelSetting { get; set; }

		string DeviceIDSetting { get; set; }

		string PlayerNameSetting { get; set; }

		int SelectedLevelSetting { get; set; }

		bool IsNameAskedSetting { get; set; }

		bool IsAdsVisibleSetting { get; set; }

		int AnswersSetting { get; set; }

		int UsageCountSetting { get; set; }

		string GetDeviceID();

	}
}
