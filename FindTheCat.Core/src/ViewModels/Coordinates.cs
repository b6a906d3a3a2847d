/*
 * Holds an answer rectangle as integer (x, y) points for its top-left and bottom-right corners.
 */
using System;

namespace FindTheCat.Core.ViewModels
{
	public class Coordinates
	{
		public Tuple<int, int> TopLeft { get; set; }
		public Tuple<int, int> BottomRight { get; set; }
	}
}
