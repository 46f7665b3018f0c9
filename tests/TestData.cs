/*
 * Builds fixtures for loader tests: a data set whose scenario 1 points to calculation options 20,
 * optionally carrying a configuration value, plus pattern support elements whose curves hold time
 * and multiplier rows. WriteLines runs an adapter's input-file writer into a temporary file and
 * returns that file's lines.
 */
using System.IO;
using Syrofen.Calculations.Pressure.MSX.Loader;
using Syrofen.Domain;

namespace Syrofen.Calculations.Pressure.MSX.Loader.Tests
{
    internal static class TestData
    {
        /// <summary>
        /// The same id both names the options in NewDataSet and keys the configuration field set on
        /// them.
        /// </summary>
        public const int OptionsId = 20;

        /// <summary>
        /// Scenario 1 uses options 20; a null configuration leaves the option unset.
        /// </summary>
        public static DomainDataSet NewDataSet(string configuration)
        {
            DomainDataSet dataSet = new DomainDataSet();
            dataSet.SetCalculationOptions(1, "EpaNetEngine", OptionsId);
            if (configuration != null) dataSet.SetFieldValue(OptionsId, "MSXAnalysisType_MSXConfiguration", configuration);
            return dataSet;
        }

        /// <summary>
        /// The points are given as time (hours), multiplier, time, multiplier, ...
        /// </summary>
        public static void AddPattern(DomainDataSet dataSet, int patternId, int category, PatternFormat format, double startingMultiplier, params double[] points)
        {
            CollectionFieldListManager curve = new CollectionFieldListManager("PatternCurve_TimeFromStart", "PatternCurve_Multiplier");
            // Points are read in pairs, so the array needs an even length; for example (0, 1, 6,
            // 1.5) gives rows (0, 1) and (6, 1.5).
            for (int index = 0; index < points.Length; index += 2) curve.AddRow(points[index], points[index + 1]);
            dataSet.AddSupportElement(patternId, ModelingElementType.BasePattern);
            dataSet.SetFieldValue(patternId, "PatternCategory", category);
            // The format is stored as its integer value.
            dataSet.SetFieldValue(patternId, "PatternFormat", (int)format);
            dataSet.SetFieldValue(patternId, "PatternStartingMultiplier", startingMultiplier);
            dataSet.SetFieldValue(patternId, "PatternCurve", curve);
        }

        public static string[] WriteLines(InputAdapterBase adapter)
        {
            // GetTempFileName creates an empty file, so the adapter writes to a path that already
            // exists.
            string path = Path.GetTempFileName();
            adapter.WriteInputFile(path);
            string[] lines = File.ReadAllLines(path);
            // The file is removed only after all its lines are read into memory.
            File.Delete(path);
            return lines;
        }
    }
}
