/*
 * Declares a single lookup from an integer level to its name.
 */
namespace FindTheCat.Core.Services
{
	public interface ILevelName
	{
		string GetLevelName (int level);
	}
}
