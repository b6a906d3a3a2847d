/*
 * Declares per-level lookups of name, filename, image count and length, each keyed by an integer
 * level, plus a total image count.
 */
namespace FindTheCat.Core.Services
{
	public interface IGameHelper
	{

		int GetTotalImageCount { get; }

		string GetLevelName (int level);

		string GetLevelFilename (int level);

		int GetLevelImageCount (int level);

		int GetLevelLength (int level);
	}
}
