/*
 * Backs the options screen. Player name, country and the two volumes are not stored here: each
 * getter reads the resolved IGameSettings, and each setter writes it and raises a change only when
 * the value differs. The volumes are shown as whole percentages of the stored fraction.
 * IsServerUpdating is the only mirrored value: it is copied from ILeaderboards at construction and
 * then kept in step through the service's change event. The UpdateServer command plays a click and
 * asks the service to update. CountryList supplies a fixed list of country names whose positions
 * are plain integer indices.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FindTheCat.Core.ViewModels
{
    /// <summary>
    /// Each instance subscribes to the leaderboards service when it is built, so the service's
    /// event holds a reference to it from then on.
    /// </summary>
    public class OptionsViewModel
        : MvxViewModel
    {
        #region Fileds

        /// <summary>
        /// The source for every player preference below. This view model keeps no copies of those
        /// values.
        /// </summary>
        private IGameSettings settings;
        /// <summary>
        /// Provides IsServerUpdating, its change event and the UpdateServerInfo call.
        /// </summary>
        private ILeaderboards leaderboards;
        /// <summary>
        /// Used only to play the "click" sound when UpdateServer runs.
        /// </summary>
        private ISoundManager soundManager;
        /// <summary>
        /// Local mirror of leaderboards.IsServerUpdating. It is read from the service at
        /// construction and then changes through the service's change event.
        /// </summary>
        private bool isServerUpdating;
        /// <summary>
        /// Built once in the constructor and never reassigned. It is exposed through CountryList.
        /// </summary>
        private List<string> countryList;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the country list, resolves the three services, seeds the server-updating flag and
        /// subscribes to leaderboard changes. All three services must already be registered with
        /// Mvx.
        /// </summary>
        public OptionsViewModel()
        {
            #region Country List

            // Holds 228 names at positions 0 to 227, matching the trailing comments, with position
            // 0 "Unknown". Position is the only identity an entry has here, so inserting, removing
            // or reordering an entry shifts the number of every entry after it. Adding a name in
            // the middle to keep alphabetical order would renumber all later countries.
            countryList = new List<string>()
                {
                    // try to keep this list ordered alphabetically, and not to exceed width of 42 characters
                    "Unknown",                                  // 00
                    "Afghanistan",                              // 01
                    "Aland Islands",                            // 02
                    "Albania",                                  // 03
                    "Algeria",                                  // 04
                    "American Samoa",                           // 05 
                    "Andorra",                                  // 06
                    "Angola",                                   // 07 
                    "Anguilla",                                 // 08
                    "Antarctica",                               // 09
                    "Antigua & Barbuda",                        // 10
                    "Argentina",                                // 11
                    "Armenia",                                  // 12
                    "Aruba",                                    // 13
                    "Australia",                                // 14 
                    "Austria",                                  // 15 
                    "Azerbaijan",                               // 16
                    "Bahamas",                                  // 17
                    "Bahrain",                                  // 18
                    "Bangladesh",                               // 19
                    "Barbados",                                 // 20 
                    "Belarus",                                  // 21 
                    "Belgium",                                  // 22
                    "Belize",                                   // 23
                    "Benin",                                    // 24
                    "Bermuda",                                  // 25
                    "Bhutan",                                   // 26
                    "Bolivia",                                  // 27
                    "Bosnia & Herzegovina",                     // 28
                    "Botswana",                                 // 29
                    "Brazil",                                   // 30
                    "Brunei Darussalam",                        // 31
                    "Bulgaria",                                 // 32
                    "Burkina Faso",                             // 33
                    "Burundi",                                  // 34
                    "Cambodia",                                 // 35
                    "Cameroon",                                 // 36
                    "Canada",                                   // 37 
                    "Cape Verde",                               // 38
                    "Cayman Islands",                           // 39
                    "Central African Rep",                      // 40
                    "Chad",                                     // 41
                    "Chile",                                    // 42
                    "China",                                    // 43 
                    "Christmas Island",                         // 44
                    "Cocos Islands",                            // 45
                    "Colombia",                                 // 46
                    "Comoros",                                  // 47 
                    "Congo",                                    // 48
                    "Congo Republic",                           // 49 
                    "Cook Islands",                             // 50
                    "Costa Rica",                               // 51 
                    "Côte D",                                   // 52 
                    "Croatia",                                  // 53 
                    "Cuba",                                     // 54 
                    "Cyprus",                                   // 55
                    "Czech Republic",                           // 56
                    "Denmark",                                  // 57
                    "Djibouti",                                 // 58 
                    "Dominica",                                 // 59 
                    "Dominican Republic",                       // 60
                    "East Timor",                               // 61
                    "Ecuador",                                  // 62 
                    "Egypt",                                    // 63 
                    "El Salvador",                              // 64 
                    "Equatorial Guinea",                        // 65 
                    "Eritrea",                                  // 66
                    "Estonia",                                  // 67 
                    "Ethiopia",                                 // 68 
                    "Falkland Islands",                         // 69 
                    "Faroe Islands",                            // 70 
                    "Fiji",                                     // 71 
                    "Finland",                                  // 72 
                    "France",                                   // 73
                    "Gabon",                                    // 74 
                    "Gambia",                                   // 75 
                    "Georgia",                                  // 76 
                    "Germany",                                  // 77 
                    "Ghana",                                    // 78 
                    "Gibraltar",                                // 79 
                    "Greece",                                   // 80 
                    "Greenland",                                // 81 
                    "Grenada",                                  // 82 
                    "Guam",                                     // 83 
                    "Guatemala",                                // 84 
                    "Guernsey",                                 // 85 
                    "Guinea",                                   // 86 
                    "Guyana",                                   // 87 
                    "Haiti",                                    // 88 
                    "Honduras",                                 // 89 
                    "Hong Kong",                                // 90 
                    "Hungary",                                  // 91
                    "Iceland",                                  // 92 
                    "India",                                    // 93 
                    "Indonesia",                                // 94 
                    "Iran",                                     // 95 
                    "Iraq",                                     // 96 
                    "Ireland",                                  // 97 
                    "Isle of Man",                              // 98 
                    "Israel",                                   // 99
                    "Italy",                                    // 100
                    "Jamaica",                                  // 101
                    "Japan",                                    // 102
                    "Jersey",                                   // 103
                    "Jordan",                                   // 104
                    "Kazakhstan",                               // 105
                    "Kenya",                                    // 106
                    "Kiribati",                                 // 107 
                    "Korea, North",                             // 108
                    "Korea, South",                             // 109
                    "Kosovo",                                   // 110
                    "Kuwait",                                   // 111
                    "Kyrgyzstan",                               // 112
                    "Lao People",                               // 113
                    "Latvia",                                   // 114 
                    "Lebanon",                                  // 115
                    "Lesotho",                                  // 116 
                    "Liberia",                                  // 117 
                    "Libyan Arab Jamahiriya",                   // 118 
                    "Liechtenstein",                            // 119 
                    "Lithuania",                                // 120 
                    "Luxembourg",                               // 121 
                    "Macao",                                    // 122 
                    "Macedonia",                                // 123 
                    "Madagascar",                               // 124 
                    "Malawi",                                   // 125 
                    "Malaysia",                                 // 126 
                    "Maldives",                                 // 127 
                    "Mali",                                     // 128
                    "Malta",                                    // 129 
                    "Marshall Islands",                         // 130 
                    "Mauritania",                               // 131 
                    "Mauritius",                                // 132
                    "Mayotte",                                  // 133
                    "Mexico",                                   // 134 
                    "Micronesia",                               // 135 
                    "Moldova",                                  // 136 
                    "Monaco",                                   // 137 
                    "Mongolia",                                 // 138
                    "Montenegro",                               // 139
                    "Montserrat",                               // 140
                    "Morocco",                                  // 141
                    "Mozambique",                               // 142
                    "Myanmar",                                  // 143
                    "Namibia",                                  // 144
                    "Nauru",                                    // 145
                    "Nepal",                                    // 146
                    "Netherlands",                              // 147 
                    "New Caledonia",                            // 148 
                    "New Zealand",                              // 149 
                    "Nicaragua",                                // 150 
                    "Niger",                                    // 151 
                    "Nigeria",                                  // 152 
                    "Niue",                                     // 153
                    "Norfolk Island",                           // 154 
                    "Northern Mariana Is",                      // 155 
                    "Norway",                                   // 156
                    "Oman",                                     // 157 
                    "Pakistan",                                 // 158 
                    "Palau",                                    // 159 
                    "Palestinian Territory",                    // 160 
                    "Panama",                                   // 161 
                    "Papua New Guinea",                         // 162 
                    "Paraguay",                                 // 163 
                    "Peru",                                     // 164 
                    "Philippines",                              // 165 
                    "Pitcairn",                                 // 166 
                    "Poland",                                   // 167 
                    "Portugal",                                 // 168
                    "Puerto Rico",                              // 169
                    "Qatar",                                    // 170
                    "Romania",                                  // 171 
                    "Russian Federation",                       // 172 
                    "Rwanda",                                   // 173 
                    "St Barthélemy",                            // 174 
                    "St Kitts and Nevis",                       // 175 
                    "St Lucia",                                 // 176 
                    "St Vincent & Grenadines",                  // 177 
                    "Samoa",                                    // 178 
                    "San Marino",                               // 179
                    "Sao Tome & Principe",                      // 180
                    "Saudi Arabia",                             // 181
                    "Senegal",                                  // 182
                    "Serbia",                                   // 183
                    "Seychelles",                               // 184
                    "Sierra Leone",                             // 185
                    "Singapore",                                // 186
                    "Slovakia",                                 // 187
                    "Slovenia",                                 // 188
                    "Solomon Islands",                          // 189
                    "Somalia",                                  // 190
                    "South Africa",                             // 191
                    "South Georgia Is",                         // 192
                    "Spain",                                    // 193
                    "Sri Lanka",                                // 194
                    "Sudan",                                    // 195
                    "Suriname",                                 // 196  
                    "Swaziland",                                // 197
                    "Sweden",                                   // 198
                    "Switzerland",                              // 199
                    "Syrian Arab Republic",                     // 200
                    "Taiwan",                                   // 201
                    "Tajikistan",                               // 202
                    "Tanzania",                                 // 203
                    "Thailand",                                 // 204
                    "Togo",                                     // 205
                    "Tonga",                                    // 206
                    "Trinidad & Tobago",                        // 207 
                    "Tunisia",                                  // 208 
                    "Turkey",                                   // 209 
                    "Turkmenistan",                             // 210 
                    "Turks & Caicos Is",                        // 211 
                    "Tuvalu",                                   // 212 
                    "Uganda",                                   // 213 
                    "Ukraine",                                  // 214 
                    "United Arab Emirates",                     // 215 
                    "United Kingdom",                           // 216 
                    "United States",                            // 217 
                    "Uruguay",                                  // 218 
                    "Uzbekistan",                               // 219 
                    "Vanuatu",                                  // 220 
                    "Vatican City",                             // 221 
                    "Venezuela",                                // 222 
                    "Vietnam",                                  // 223 
                    "Western Sahara",                           // 224 
                    "Yemen",                                    // 225 
                    "Zambia",                                   // 226 
                    "Zimbabwe"                                  // 227 
                };

            #endregion

            settings = Mvx.Resolve<IGameSettings>();
            // Read just below for the initial IsServerUpdating value, so it must be assigned
            // before that line.
            leaderboards = Mvx.Resolve<ILeaderboards>();
            // Sets the field rather than the property, so no change is raised during construction.
            // Bindings read the seeded value when they attach.
            isServerUpdating = leaderboards.IsServerUpdating;

            // UpdateServerExec uses soundManager, which is assigned on the next line. The command
            // cannot run before the constructor returns, so the field is set by then.
            UpdateServer = new MvxCommand(UpdateServerExec);
            soundManager = Mvx.Resolve<ISoundManager>();
            // From here on, every IsServerUpdating change on the service is copied through the
            // property, which raises this view model's own change.
            leaderboards.PropertyChanged += leaderboards_PropertyChanged;
        }

        /// <summary>
        /// Reacts only to the "IsServerUpdating" name, which must match the name the service
        /// raises. Other names, such as the score events the level view models watch, are ignored.
        /// </summary>
        private void leaderboards_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsServerUpdating")
            {
                // Goes through the property so a change is raised only when the value actually
                // differs.
                IsServerUpdating = leaderboards.IsServerUpdating;
            }
        }

        #endregion

        #region UpdateServer (Command)

        /// <summary>
        /// Created without a can-execute check, so it stays enabled even while IsServerUpdating is
        /// true, and every run calls the service again.
        /// </summary>
        public IMvxCommand UpdateServer { get; protected set; }
        protected void UpdateServerExec()
        {
            // The click plays before the request. This method reads no result, so any progress
            // shows up only through IsServerUpdating.
            soundManager.PlaySound("click");
            // No arguments are passed, so what the update uses comes from the service's own state.
            leaderboards.UpdateServerInfo();
        }

        #endregion

        #region IsServerUpdating (Property)

        /// <summary>
        /// Mirrors the service flag. The setter is public, but a value set from outside is
        /// overwritten at the service's next IsServerUpdating change.
        /// </summary>
        public bool IsServerUpdating
        {
            get { return isServerUpdating; }
            set
            {
                // Equal values are ignored, so repeated identical service events raise no
                // duplicate change here.
                if (isServerUpdating != value)
                {
                    isServerUpdating = value;
                    RaisePropertyChanged(() => IsServerUpdating);
                }
            }
        }

        #endregion

        #region PlayerName (Property)

        /// <summary>
        /// Reads and writes PlayerNameSetting directly. The setter compares the untrimmed input
        /// with the stored name but stores the trimmed text. For example, with "Ann" stored,
        /// setting "Ann " counts as different, so "Ann" is stored again and a change is raised.
        /// </summary>
        public string PlayerName
        {
            // No caching: each read asks the settings service.
            get { return settings.PlayerNameSetting; }
            set
            {
                if (settings.PlayerNameSetting != value)
                {
                    // A null value that differs from the stored name reaches Trim and throws
                    // NullReferenceException. An empty string is stored as empty.
                    settings.PlayerNameSetting = value.Trim();
                    // Bindings that read back after this change get the trimmed text, which may
                    // differ from what was typed.
                    RaisePropertyChanged(() => PlayerName);
                }
            }
        }

        #endregion

        #region PlayerCountry (Property)

        /// <summary>
        /// An integer country position, read from and written to CountrySetting with no range
        /// check. Position 0 is "Unknown" in CountryList, and a value such as 300 is stored as
        /// given.
        /// </summary>
        public int PlayerCountry
        {
            get { return settings.CountrySetting; }
            set
            {
                // Only a different integer is written and announced.
                if (settings.CountrySetting != value)
                {
                    settings.CountrySetting = value;
                    RaisePropertyChanged(() => PlayerCountry);
                }
            }
        }

        #endregion

        #region MusicVolume (Property)

        /// <summary>
        /// Shows the stored music volume fraction as a whole percentage, truncating: 0.755 stored
        /// reads as 75, not 76. The setter converts back by dividing by 100 and applies no range
        /// check, so 150 stores 1.5.
        /// </summary>
        public int MusicVolume
        {
            // Multiplies before casting, so 0.5 stored reads as exactly 50.
            get { return (int)(settings.MusicVolumeSetting * 100); }
            set
            {
                // Compares in the same truncated percent units as the getter, so writing the
                // percent already shown changes nothing and raises nothing.
                int current = (int)(settings.MusicVolumeSetting * 100);
                if (current != value)
                {
                    // The f suffix makes this float division. Plain int division would turn 50
                    // into 0 instead of 0.5.
                    settings.MusicVolumeSetting = value / 100f;
                    RaisePropertyChanged(() => MusicVolume);
                }
            }
        }

        #endregion

        #region SoundVolume (Property)

        /// <summary>
        /// Uses the same percent mapping as MusicVolume, applied to SoundVolumeSetting: 0.2 stored
        /// reads as 20, and writing 35 stores 0.35.
        /// </summary>
        public int SoundVolume
        {
            get { return (int)(settings.SoundVolumeSetting * 100); }
            set
            {
                // The comparison is truncated here too: a stored 0.359 reads as 35, so writing 35
                // leaves 0.359 unchanged.
                int current = (int)(settings.SoundVolumeSetting * 100);
                if (current != value)
                {
                    // Dividing by 100f keeps the fraction, so writing 0 stores 0 and writing 100
                    // stores 1.
                    settings.SoundVolumeSetting = value / 100f;
                    RaisePropertyChanged(() => SoundVolume);
                }
            }
        }

        #endregion

        #region CountryList (Property)

        /// <summary>
        /// Returns the list instance built in the constructor, with no change notification. An edit
        /// made through it is seen by every reader.
        /// </summary>
        public List<string> CountryList
        {
            get { return countryList; }
        }
        #endregion

    }
}
