/*
 * Runs MSXInputAdapter end to end on in-memory data sets and reads the written input file back as
 * lines. Category 1 patterns are written as one tab-separated line of hourly multipliers. With
 * validation on, every pattern and configuration problem is gathered into one exception while
 * valid patterns are still written; without validation, the first problem throws. The tests also
 * fix the layout of the [SPECIES], [PATTERNS] and [QUALITY] sections, each followed by a blank
 * line.
 */
using System.Linq;
using Syrofen.Calculations.Pressure.MSX.Loader;
using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Support.User;
using Xunit;

namespace Syrofen.Calculations.Pressure.MSX.Loader.Tests
{
    public class MSXInputAdapterTests
    {
        private static string[] PatternLines(string[] lines)
        {
            // Keeps the lines after the [PATTERNS] title up to the first blank line, one line per
            // written pattern.
            return lines.SkipWhile(line => line != "[PATTERNS]").Skip(1).TakeWhile(line => line != "").ToArray();
        }

        [Fact]
        public void LoadForRun_SamplesConstituentPatternsHourlyAndReadsConfiguration()
        {
            DomainDataSet dataSet = TestData.NewDataSet("GLOBAL\tCl\t0.5");
            TestData.AddPattern(dataSet, 11, 1, PatternFormat.Stepwise, 1.0, 12, 3.0, 24, 1.0);
            // Pattern 13 has category 2 and does not appear among the written patterns.
            TestData.AddPattern(dataSet, 13, 2, PatternFormat.Stepwise, 1.0, 24, 1.0);
            MSXInputAdapter adapter = new MSXInputAdapter(dataSet, 1, false);

            adapter.LoadData();

            string[] lines = TestData.WriteLines(adapter);
            // Stepwise with start 1.0 and points (12, 3.0), (24, 1.0): hours 0 to 11 give 1, hours
            // 12 to 23 give 3, and hour 24 wraps to 0 and gives 1, making 25 values, each followed
            // by a tab.
            string hourly = "11\t" + string.Concat(Enumerable.Repeat("1\t", 12)) + string.Concat(Enumerable.Repeat("3\t", 12)) + "1\t";
            Assert.Equal(new[] { hourly }, PatternLines(lines));
            Assert.Contains("GLOBAL\tCl\t0.5\t", lines);
        }

        [Fact]
        public void Validating_CollectsEveryProblemAndLeavesInvalidPatternsOut()
        {
            DomainDataSet dataSet = TestData.NewDataSet(null);
            TestData.AddPattern(dataSet, 11, 1, PatternFormat.Stepwise, 1.0, 24, 1.0);
            // Patterns 31 to 35 each break one check in turn: no points, duplicate times, a first
            // time of zero, a last multiplier of 2.0 against a start of 1.0, and 12 before 6.
            TestData.AddPattern(dataSet, 31, 1, PatternFormat.Stepwise, 1.0);
            TestData.AddPattern(dataSet, 32, 1, PatternFormat.Stepwise, 1.0, 12, 1.0, 12, 1.0);
            TestData.AddPattern(dataSet, 33, 1, PatternFormat.Stepwise, 1.0, 0, 2.0, 24, 1.0);
            TestData.AddPattern(dataSet, 34, 1, PatternFormat.Stepwise, 1.0, 24, 2.0);
            TestData.AddPattern(dataSet, 35, 1, PatternFormat.Stepwise, 1.0, 12, 2.0, 6, 3.0, 24, 1.0);
            MSXInputAdapter adapter = new MSXInputAdapter(dataSet, 1, true);

            EngineFatalErrorException exception = Assert.Throws<EngineFatalErrorException>(() => adapter.LoadData());

            // With no configuration, both the null and the empty notification are raised against
            // options id 20, after all the pattern notifications.
            Assert.Equal(new[] { "31 PatternNotEnoughPoints", "32 PatternDuplicateTimes", "33 PatternFirstTimeIsZero",
                "34 PatternLastMultiplierMustMatchStartMultiplier", "35 PatternPointsOutOfOrder",
                "20 MsxConfigurationMessageNull", "20 MsxConfigurationMessageEmpty" },
                exception.UserNotifications.Select(notification => notification.ElementId + " " + notification.MessageKey));
            Assert.All(exception.UserNotifications, notification => Assert.Equal("MSXEngineSource", notification.Source));
            // The valid pattern 11 is still written, while the five invalid ones are left out.
            Assert.Equal(new[] { "11\t" + string.Concat(Enumerable.Repeat("1\t", 25)) }, PatternLines(TestData.WriteLines(adapter)));
        }

        [Fact]
        public void WriteInputFile_WritesSpeciesPatternsAndQualityWithTabsAndBlankLines()
        {
            DomainDataSet dataSet = TestData.NewDataSet("GLOBAL\tCl\t0.5");
            TestData.AddPattern(dataSet, 11, 1, PatternFormat.Stepwise, 2.0, 24, 2.0);
            MSXInputAdapter adapter = new MSXInputAdapter(dataSet, 1, false);
            adapter.LoadData();

            Assert.Equal(new[] { "[SPECIES]", "", "[PATTERNS]", "11\t" + string.Concat(Enumerable.Repeat("2\t", 25)), "",
                "[QUALITY]", "GLOBAL\tCl\t0.5\t", "" }, TestData.WriteLines(adapter));
        }

        [Fact]
        public void WriteInputFile_LeavesTheQualityTitleOutWhenTheConfigurationHoldsIt()
        {
            MSXInputAdapter adapter = new MSXInputAdapter(TestData.NewDataSet("[QUALITY]\nGLOBAL\tCl\t0.5"), 1, false);
            adapter.LoadData();

            Assert.Equal(new[] { "[SPECIES]", "", "[PATTERNS]", "", "[QUALITY]", "GLOBAL\tCl\t0.5\t", "" }, TestData.WriteLines(adapter));
        }

        [Fact]
        public void NotValidating_ThrowsAtTheFirstProblem()
        {
            // The empty configuration would also fail, but only pattern 34's notification is
            // raised, since without validation the first problem throws.
            DomainDataSet dataSet = TestData.NewDataSet("");
            TestData.AddPattern(dataSet, 34, 1, PatternFormat.Stepwise, 1.0, 24, 2.0);

            EngineFatalErrorException exception = Assert.Throws<EngineFatalErrorException>(() => new MSXInputAdapter(dataSet, 1, false).LoadData());

            Assert.Equal(34, Assert.Single(exception.UserNotifications).ElementId);
        }

        [Fact]
        public void EmptyConfiguration_IsReportedOnlyAsEmpty()
        {
            // An empty configuration, as opposed to a null one, yields only the empty
            // notification.
            EngineFatalErrorException exception = Assert.Throws<EngineFatalErrorException>(() => new MSXInputAdapter(TestData.NewDataSet(""), 1, true).LoadData());

            IUserNotification notification = Assert.Single(exception.UserNotifications);
            Assert.Equal(MessageKeys.MsxConfigurationMessageEmpty, notification.MessageKey);
            Assert.Equal(TestData.OptionsId, notification.ElementId);
        }
    }
}
