/*
 * Turns a level index into its localized menu name by looking up a string resource by name at
 * runtime. Any index outside 0 to 4 falls back to the very-easy entry.
 */
using FindTheCat.Core;
using FindTheCat.Core.Services;
using Android.Content;

namespace FindTheCat.Droid
{
    public class LevelName : ILevelName
    {
        /// <summary>
        /// Kept for its Resources and PackageName, which every lookup needs.
        /// </summary>
        private Context context;

        public LevelName(Context context)
        {
            this.context = context;
        }

        public string GetLevelName(int level)
        {
            int resource;
            switch (level)
            {
                case 0: resource = context.Resources.GetIdentifier("menu_veryeasy", "string", context.PackageName); break;
                case 1: resource = context.Resources.GetIdentifier("menu_easy", "string", context.PackageName); break;
                case 2: resource = context.Resources.GetIdentifier("menu_medium", "string", context.PackageName); break;
                case 3: resource = context.Resources.GetIdentifier("menu_hard", "string", context.PackageName); break;
                case 4: resource = context.Resources.GetIdentifier("menu_insane", "string", context.PackageName); break;
                default: resource = context.Resources.GetIdentifier("menu_veryeasy", "string", context.PackageName); break;
            }

            // GetIdentifier returns 0 when no string has that name, and GetText then throws, so
            // all five resource names must exist in the app's strings.
            return context.Resources.GetText(resource);
        }
    }
}
