/*
 * Shuffles a list in place by walking from the end and swapping each item with a random one at or
 * before it.
 */
using System;
using System.Collections.Generic;

namespace FindTheCat.Core
{
	public static class Helper
	{
		private static Random random = new Random();

		/// <summary>
		/// Shuffles the list in place (Fisher-Yates).
		/// </summary>
		public static void Shuffle<T>(IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}
	}
}
