/*
 * Builds a data set with three patterns and scenario 1's options, loads it through MSXInputAdapter
 * with validation on, and then either prints every collected notification and returns 1, or writes
 * the MSX input file to args[0], echoes it to the console and returns 0.
 */
using System;
using System.IO;
using Syrofen.Calculations.Pressure.MSX.Loader;
using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Support.User;

namespace Syrofen.Calculations.Pressure.MSX.Loader.Example
{
    /// <summary>
    /// Builds a small data set on the stand-in framework, validates scenario 1 and writes its MSX
    /// input file to the path given as the argument.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            DomainDataSet dataSet = new DomainDataSet();
            // Each pattern ends on its starting multiplier (1.0, 0.0, 1.0) and has distinct,
            // rising times above zero, so all three pass IdahoPatternCalculator.GetIsPatternValid.
            AddPattern(dataSet, 11, 1, PatternFormat.Stepwise, 1.0, new double[] { 6, 12, 18, 24 }, new double[] { 1.5, 0.5, 2.0, 1.0 });
            AddPattern(dataSet, 12, 1, PatternFormat.Continuous, 0.0, new double[] { 12, 24 }, new double[] { 2.0, 0.0 });
            AddPattern(dataSet, 13, 0, PatternFormat.Stepwise, 1.0, new double[] { 24 }, new double[] { 1.0 });
            // Scenario 1's options for EpaNetEngine get id 20, the id under which the next line
            // stores the configuration.
            dataSet.SetCalculationOptions(1, "EpaNetEngine", 20);
            // The text starts with its own [QUALITY] title, which the writer then does not repeat.
            dataSet.SetFieldValue(20, "MSXAnalysisType_MSXConfiguration", "[QUALITY]\nGLOBAL\tChlorine\t0.5");

            MSXInputAdapter adapter = new MSXInputAdapter(dataSet, 1, true);
            try
            {
                adapter.LoadData();
            }
            catch (EngineFatalErrorException exception)
            {
                foreach (IUserNotification notification in exception.UserNotifications)
                {
                    Console.WriteLine("{0} {1}: element {2}: {3}", notification.IsWarning ? "warning" : "error", notification.Source, notification.ElementId, notification.MessageKey);
                }
                return 1;
            }
            // args[0] must be given; with no argument this index throws.
            adapter.WriteInputFile(args[0]);
            Console.Write(File.ReadAllText(args[0]));
            return 0;
        }

        /// <summary>
        /// Times and multipliers pair up by index, so multipliers must be at least as long as
        /// times; the field names match those IdahoPatternCalculator reads, and the format is
        /// stored as its int value.
        /// </summary>
        private static void AddPattern(DomainDataSet dataSet, int patternId, int category, PatternFormat format, double startingMultiplier, double[] times, double[] multipliers)
        {
            CollectionFieldListManager curve = new CollectionFieldListManager("PatternCurve_TimeFromStart", "PatternCurve_Multiplier");
            for (int index = 0; index < times.Length; index++)
            {
                curve.AddRow(times[index], multipliers[index]);
            }
            dataSet.AddSupportElement(patternId, ModelingElementType.BasePattern);
            dataSet.SetFieldValue(patternId, "PatternCategory", category);
            dataSet.SetFieldValue(patternId, "PatternFormat", (int)format);
            dataSet.SetFieldValue(patternId, "PatternStartingMultiplier", startingMultiplier);
            dataSet.SetFieldValue(patternId, "PatternCurve", curve);
        }
    }
}
