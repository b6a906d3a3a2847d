/*
 * Drives the app through a simulated phone against a local scores server to check submitting a
 * level time, the leaderboard view and updating the player's name and country. SubmitAs runs one
 * full round from a fresh phone: it sets the name and country, finishes a level, submits,
 * dismisses the dialog and opens the leaderboard. It stores that phone's device ID in a static
 * field that the two-device test reads right after each call. The failure theory uses
 * RefusingServer or a closed port to check that every submit and update attempt shows an error. A
 * last test calls the flag and row-colour converters directly.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Android;
using Android.Graphics;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding;
using FindTheCat.Core;
using FindTheCat.Droid;
using FindTheCat.LeaderboardServer;
using Xunit;

namespace FindTheCat.Tests
{
    /// <summary>Submit score, leaderboards, update player info against the scores server stand-in.</summary>
    public class ScoreTests
    {
        /// <summary>
        /// Holds the device ID of the phone in the most recent SubmitAs call, so it must be read
        /// before the next call replaces it.
        /// </summary>
        private static string deviceId;

        private static void SubmitAs(ScoresServer server, string data, string name, int country, int secondsPerPicture)
        {
            // A separate data directory gives each simulated phone its own stored settings and
            // device ID, so two calls with different directories act as two devices.
            using (var phone = new Phone(dataDir: data, scoresPort: server.Port))
            {
                deviceId = Phone.Settings.DeviceIDSetting;
                Phone.Settings.PlayerNameSetting = name;
                Phone.Settings.CountrySetting = country;
                phone.CompleteLevel(secondsPerPicture);
                // Counted before the submit, so the range check below allows the submit and the
                // leaderboard fetch together to open at most one new TCP connection.
                int connections = server.Connections;
                phone.Do("click btnSubmitScore");
                phone.WaitFor(() => Device.Dialog != null);
                Assert.Contains("[dialog] Score sent | Your time is on the leaderboard. | [OK]", phone.Screen);

                phone.Do("dialog positive");
                phone.Do("click btnLevelCompleted");
                phone.Do("back");
                phone.Do("click btnLeaderboards");
                // Waits for the player's own name to appear, which means the leaderboard reply has
                // arrived and been bound to rows.
                phone.WaitFor(() => phone.Screen.Contains("#txtName \"" + name + "\""));
                Assert.InRange(server.Connections, connections, connections + 1);
            }
        }

        [Fact]
        public void SubmittedScoresOfTwoDevicesShowFastestFirstAndUpdateRenamesOwnRows()
        {
            // A fresh temp directory per run keeps stored settings from earlier runs out of this
            // test; the second device uses the same path with a suffix.
            var dataA = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "findthecat-test-" + Guid.NewGuid().ToString("N"));
            var dataB = dataA + "b";
            using (var server = new ScoresServer(0))
            {
                SubmitAs(server, dataA, "Ann", 14, 3);
                // The first device finishes at 3 seconds per picture and the request carries
                // score=63, so deviceId here must still be that device's ID.
                Assert.Contains("id=add&name=Ann&score=63&level=0&country=14&deviceid=" + deviceId, server.Requests);
                SubmitAs(server, dataB, "Bob", 0, 1);

                using (var phone = new Phone(dataDir: dataB, scoresPort: server.Port))
                {
                    phone.Do("click btnLeaderboards");
                    phone.WaitFor(() => phone.Screen.Contains("#txtName \"Ann\""));
                    // Splitting on the row marker leaves the text before the first row in element
                    // 0, which Skip(1) drops, so one element remains per row.
                    var rows = phone.Screen.Split("#scoreRow").Skip(1).ToArray();
                    Assert.Equal(2, rows.Length);
                    // The second device finished at 1 second per picture (21s) against 63s, so its
                    // row ranks first; it is also the viewing device's own row, hence the dark
                    // green background.
                    Assert.Contains("background=#ff006400", rows[0]);
                    Assert.Contains("#txtNo \"1\"", rows[0]);
                    Assert.Contains("#txtName \"Bob\"", rows[0]);
                    Assert.Contains("#imgFlag image=flag_0", rows[0]);
                    Assert.Contains("#txtScore \"21s\"", rows[0]);
                    // Only the row's first line carries the row's own attributes, so the missing
                    // background is checked there and child lines are ignored.
                    Assert.DoesNotContain("background", rows[1].Split('\n')[0]);
                    Assert.Contains("#imgFlag image=flag_14", rows[1]);
                    // 63 seconds are shown as minutes and seconds, "1:03m", while under a minute
                    // stays in seconds, as in "21s".
                    Assert.Contains("#txtScore \"1:03m\"", rows[1]);

                    phone.Do("tab easy");
                    // An empty Easy tab also looks like a list that is still loading, so the wait
                    // needs both the level=1 request and IsGettingScore to be cleared before
                    // checking for no rows.
                    phone.WaitFor(() => server.Requests.Last() == "id=view&level=1" && !Mvx.Resolve<Core.Services.ILeaderboards>().IsGettingScore);
                    Assert.Contains("#txtLevelName \"Easy\"", phone.Screen);
                    Assert.DoesNotContain("#scoreRow", phone.Screen);
                    phone.Do("back");

                    phone.Do("click btnOptions");
                    phone.Do("text txtPlayerName Bea");
                    phone.Do("select countrySpinner 5");
                    int connections = server.Connections;
                    phone.Do("click btnUpdate");
                    phone.WaitFor(() => Device.Dialog != null);
                    Assert.Contains("[dialog] Player updated", phone.Screen);
                    // The update request carries the current device ID, which is how the server
                    // finds this player's rows to rename and re-flag.
                    Assert.Equal("id=update&name=Bea&country=5&deviceid=" + Phone.Settings.DeviceIDSetting, server.Requests.Last());
                    phone.Do("dialog positive");
                    phone.Do("back");
                    phone.Do("click btnLeaderboards");
                    phone.WaitFor(() => phone.Screen.Contains("#txtName \"Bea\""));
                    Assert.Contains("#imgFlag image=flag_5", phone.Screen);
                    // Compared with the count taken before the update, the update and the
                    // leaderboard reload must open no new connection.
                    Assert.Equal(connections, server.Connections);
                }
            }
            System.IO.Directory.Delete(dataA, true);
            System.IO.Directory.Delete(dataB, true);
        }

        /// <summary>Answers every request with 400.</summary>
        private static int RefusingServer()
        {
            // Port 0 lets the system choose a free loopback port, read back from LocalEndpoint
            // after Start.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The accept loop runs in the background for the rest of the process; each client gets
            // one read of up to 4096 bytes, which is not parsed, and then a fixed 400 reply.
            Task.Run(async () =>
            {
                while (true)
                    using (var client = await listener.AcceptTcpClientAsync())
                    {
                        var stream = client.GetStream();
                        await stream.ReadAsync(new byte[4096]);
                        // Content-Length 0 with Connection: close ends the response right away, so
                        // the client does not wait for a body or reuse the connection.
                        await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                    }
            });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SubmitAndUpdateAlertErrorsEachTimeWhenServerRefusesOrIsDown(bool refusing)
        {
            // true gives a server that answers with 400; false gives the port from
            // Phone.ClosedPort, so both a rejected request and an unreachable server are covered.
            using (var phone = new Phone(scoresPort: refusing ? RefusingServer() : Phone.ClosedPort()))
            {
                phone.CompleteLevel(1);
                // Two attempts check that the error dialog appears each time and not only the
                // first.
                for (int attempt = 0; attempt < 2; attempt++)
                {
                    phone.Do("click btnSubmitScore");
                    phone.WaitFor(() => Device.Dialog != null);
                    Assert.Contains("[dialog] Score not sent", phone.Screen);
                    phone.Do("dialog positive");
                    // Waits until IsErrorSubmitting is false again, so the second attempt starts
                    // only after the first attempt's error state has been reset.
                    phone.WaitFor(() => !Mvx.Resolve<Core.Services.ILeaderboards>().IsErrorSubmitting);
                }
                Assert.Equal(2, phone.Count("[dialog] Score not sent"));
                Assert.False(phone.Saw("[dialog] Score sent"));

                phone.Do("click btnLevelCompleted");
                phone.Do("back");
                phone.Do("click btnOptions");
                phone.Do("click btnUpdate");
                phone.WaitFor(() => Device.Dialog != null);
                Assert.Contains("[dialog] Player not updated", phone.Screen);
            }
        }

        [Fact]
        public void RowsShowCountryFlagAndOwnRowInDarkGreen()
        {
            using (var phone = new Phone())
            {
                var converters = Mvx.Resolve<MvxValueConverterRegistry>();
                // Looks a converter up by its registered name and runs it with object as the
                // target type and the invariant culture, so the results do not depend on the test
                // machine's locale.
                Func<string, object, object> convert = (name, value) => converters.Find(name).Convert(value, typeof(object), null, CultureInfo.InvariantCulture);
                Assert.Equal(FindTheCat.Droid.Resource.Drawable.flag_0, convert("FlagImage", 0));
                Assert.Equal(FindTheCat.Droid.Resource.Drawable.flag_227, convert("FlagImage", 227));
                // Flag resources run from 0 to 227; 228 lies past the end and must throw.
                Assert.Throws<ArgumentOutOfRangeException>(() => convert("FlagImage", 228));

                // A row whose device ID matches the stored one gets opaque dark green (0,100,0),
                // the same colour as the #ff006400 background seen on the leaderboard.
                Assert.Equal(new Color(0, 100, 0, 255), convert("ItemColor", Phone.Settings.DeviceIDSetting));
                Assert.Equal(0, ((Color)convert("ItemColor", "someone else")).A);
                // Any other ID, null included, gives a colour with alpha 0, so the row shows no
                // highlight.
                Assert.Equal(0, ((Color)convert("ItemColor", null)).A);
            }
        }
    }
}
