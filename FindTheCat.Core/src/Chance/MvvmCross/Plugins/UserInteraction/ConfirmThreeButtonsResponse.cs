/*
 * Lists the three possible answers to a prompt that offers three buttons.
 */
namespace Chance.MvvmCross.Plugins.UserInteraction
{
	public enum ConfirmThreeButtonsResponse
	{
		Positive,
		Negative,
		Neutral
	}
}
