/*
 * Builds an in-memory table of 83 answer entries for the platform-independent answer service
 * interface. The constructor fills the public list once by calling a static builder that adds
 * every entry in a fixed order. Each entry is one string holding a .jpg file name followed by four
 * comma-separated integers, so callers must split on commas to read the parts.
 */
using System.Collections.Generic;

namespace FindTheCat.Droid
{
    public class Answers : Core.Services.IAnswers
	{
        /// <summary>
        /// Holds the table after construction; it is never null unless a caller assigns null
        /// through the public setter, which can also swap in a different list.
        /// </summary>
        public List<string> AllAnswers { get; set; }

        public Answers()
        {
            // Every instance gets its own new list from the builder, so one instance's changes to
            // its list never reach another instance.
            AllAnswers = getAnswers();
        }

        /// <summary>
        /// Static because it reads no instance state; each call allocates a new list and appends
        /// entries one by one, so the list order is exactly the order of the Add calls below.
        /// </summary>
        private static List<string> getAnswers()
        {
            // Starts empty, so an entry removed from the calls below simply drops out of the table
            // with no other effect.
            var allAnswers = new List<string>();

			// Entries are grouped by file-name prefix but not sorted by number within a group;
			// this group covers numbers 01 to 21, each once.
			allAnswers.Add("veryeasy_12.jpg,96,63,321,357");
			allAnswers.Add("veryeasy_11.jpg,35,89,204,207");
			allAnswers.Add("veryeasy_03.jpg,135,332,284,478");
			allAnswers.Add("veryeasy_07.jpg,132,70,435,430");
			allAnswers.Add("veryeasy_19.jpg,242,192,412,293");
			allAnswers.Add("veryeasy_10.jpg,171,166,231,229");
			allAnswers.Add("veryeasy_08.jpg,165,6,355,157");
			allAnswers.Add("veryeasy_13.jpg,374,205,492,405");
			allAnswers.Add("veryeasy_14.jpg,316,237,393,366");
			allAnswers.Add("veryeasy_02.jpg,235,109,391,256");
			allAnswers.Add("veryeasy_21.jpg,132,151,171,185");
			allAnswers.Add("veryeasy_16.jpg,333,56,554,235");
			allAnswers.Add("veryeasy_09.jpg,47,18,121,221");
			allAnswers.Add("veryeasy_15.jpg,137,83,341,251");
			allAnswers.Add("veryeasy_20.jpg,213,187,344,322");
			allAnswers.Add("veryeasy_18.jpg,166,93,295,236");
			allAnswers.Add("veryeasy_06.jpg,150,49,471,648");
			allAnswers.Add("veryeasy_04.jpg,225,72,360,213");
			allAnswers.Add("veryeasy_01.jpg,214,95,389,328");
			allAnswers.Add("veryeasy_05.jpg,254,88,337,130");
			allAnswers.Add("veryeasy_17.jpg,251,259,347,328");

			// This group adds 16 entries, numbered 01 to 16, each appearing once.
			allAnswers.Add("easy_04.jpg,360,259,430,294");
			allAnswers.Add("easy_06.jpg,406,233,437,271");
			allAnswers.Add("easy_05.jpg,362,246,432,310");
			allAnswers.Add("easy_09.jpg,232,393,285,494");
			allAnswers.Add("easy_14.jpg,455,147,553,297");
			allAnswers.Add("easy_13.jpg,121,138,158,169");
			allAnswers.Add("easy_11.jpg,183,192,399,282");
			allAnswers.Add("easy_12.jpg,265,195,362,252");
			allAnswers.Add("easy_10.jpg,273,331,369,411");
			allAnswers.Add("easy_16.jpg,162,165,290,239");
			allAnswers.Add("easy_02.jpg,385,280,428,329");
			allAnswers.Add("easy_15.jpg,268,158,427,219");
			allAnswers.Add("easy_07.jpg,222,175,350,299");
			allAnswers.Add("easy_08.jpg,31,20,67,79");
			allAnswers.Add("easy_03.jpg,482,420,524,465");
			allAnswers.Add("easy_01.jpg,343,270,412,340");

			// This group adds 19 entries, numbered 01 to 19, each appearing once.
			allAnswers.Add("medium_02.jpg,320,416,343,434");
			allAnswers.Add("medium_04.jpg,815,383,847,421");
			allAnswers.Add("medium_03.jpg,285,373,314,401");
			allAnswers.Add("medium_17.jpg,551,283,566,331");
			allAnswers.Add("medium_13.jpg,253,192,290,214");
			allAnswers.Add("medium_06.jpg,97,348,139,385");
			allAnswers.Add("medium_01.jpg,62,260,113,309");
			allAnswers.Add("medium_05.jpg,79,163,104,189");
			allAnswers.Add("medium_10.jpg,9,100,63,175");
			allAnswers.Add("medium_12.jpg,273,226,316,251");
			allAnswers.Add("medium_08.jpg,237,264,296,315");
			allAnswers.Add("medium_19.jpg,221,303,249,325");
			allAnswers.Add("medium_18.jpg,50,295,69,328");
			allAnswers.Add("medium_07.jpg,197,190,274,231");
			allAnswers.Add("medium_14.jpg,366,278,457,343");
			allAnswers.Add("medium_16.jpg,233,229,330,262");
			allAnswers.Add("medium_09.jpg,235,253,293,287");
			allAnswers.Add("medium_11.jpg,202,332,253,405");
			allAnswers.Add("medium_15.jpg,11,400,57,426");

			// This group adds 17 entries, numbered 01 to 17, each appearing once.
			allAnswers.Add("hard_13.jpg,241,164,273,194");
			allAnswers.Add("hard_15.jpg,469,246,501,271");
			allAnswers.Add("hard_08.jpg,165,214,189,242");
			allAnswers.Add("hard_12.jpg,457,239,476,258");
			allAnswers.Add("hard_01.jpg,482,187,523,225");
			allAnswers.Add("hard_16.jpg,485,141,508,169");
			allAnswers.Add("hard_07.jpg,274,188,357,222");
			allAnswers.Add("hard_14.jpg,411,232,441,264");
			allAnswers.Add("hard_05.jpg,30,382,57,420");
			allAnswers.Add("hard_17.jpg,463,236,491,292");
			allAnswers.Add("hard_02.jpg,72,359,123,397");
			allAnswers.Add("hard_04.jpg,437,168,472,205");
			allAnswers.Add("hard_03.jpg,324,237,372,283");
			allAnswers.Add("hard_10.jpg,263,216,290,241");
			allAnswers.Add("hard_06.jpg,206,244,232,296");
			allAnswers.Add("hard_09.jpg,416,289,469,315");
			allAnswers.Add("hard_11.jpg,390,307,427,355");

			// This final group adds 10 entries, numbered 01 to 10, each appearing once, which
			// makes 83 entries in total.
			allAnswers.Add("insane_10.jpg,488,383,520,411");
			allAnswers.Add("insane_03.jpg,444,180,476,222");
			allAnswers.Add("insane_08.jpg,261,184,293,209");
			allAnswers.Add("insane_09.jpg,472,308,500,345");
			allAnswers.Add("insane_04.jpg,215,235,260,267");
			allAnswers.Add("insane_05.jpg,303,155,353,185");
			allAnswers.Add("insane_02.jpg,278,176,313,215");
			allAnswers.Add("insane_01.jpg,430,254,452,282");
			allAnswers.Add("insane_06.jpg,78,255,134,311");
			allAnswers.Add("insane_07.jpg,295,121,324,145");

            // Hands the caller the list itself rather than a copy, so the constructor stores this
            // same list in the property.
            return allAnswers;
        }
	}
}
