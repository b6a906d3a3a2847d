/*
 * Carries the result of a text input prompt: an accepted flag plus the text.
 */
namespace Chance.MvvmCross.Plugins.UserInteraction
{
	public class InputResponse
	{
		public bool Ok { get; set; }

		public string Text { get; set; }
	}
}
