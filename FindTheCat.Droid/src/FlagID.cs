/*
 * Builds, once at construction, a list of 228 drawable resource ids looked up by name, so index i
 * holds the id of flag_i (flag_0 to flag_227). GetIdentifier gives 0 for any name without a
 * drawable.
 */
using System;
using Android.Content;
using System.Collections.Generic;
using FindTheCat.Core.Services;

namespace FindTheCat.Droid
{
	public class FlagID : IFlagID
	{
        private Context context;
		private String package;
		private const int flagCount = 228;

		public FlagID(Context context)
		{
			this.context = context;
			package = context.PackageName;
			setFlagList();
		}

		void setFlagList()
		{
			List<int> tempList = new List<int>();
			for (int i = 0; i < flagCount; i++)
			{
				tempList.Add(context.Resources.GetIdentifier(String.Format("flag_{0}", i.ToString()), "drawable", package));
			}

			FlagList = tempList;
		}

		public List<int> FlagList { get; set; }
	}
}
