/*
 * Checks and samples a pattern kept as a support element behind INumericalEngineInput. ReadCurve
 * turns the PatternCurve collection into parallel time and multiplier arrays, GetIsPatternValid
 * tests them, and GetPatternMultiplier maps a time in seconds to a multiplier. Each public call
 * reads the curve, format and starting multiplier afresh, so nothing is cached between calls.
 * GetPatternMultiplier makes no checks of its own and expects a curve that passes
 * GetIsPatternValid.
 */
using System;
using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Support.Library;

namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    /// <summary>
    /// Reads a pattern through the engine input: the starting multiplier at time 0 and the curve of
    /// points after it, times in hours. The pattern repeats with the last point's time as its length.
    /// </summary>
    public class IdahoPatternCalculator
    {
        public IdahoPatternCalculator(INumericalEngineInput engineInput)
        {
            m_engineInput = engineInput;
        }

        /// <summary>
        /// Returns the first failure, checked in the order of IdahoPatternValidationFailureType.
        /// </summary>
        public IdahoPatternValidationFailureType GetIsPatternValid(int patternId)
        {
            double[] times;
            double[] multipliers;
            ReadCurve(patternId, out times, out multipliers);

            // An empty curve fails here; a single point is enough to pass this check.
            if (times.Length == 0)
            {
                return IdahoPatternValidationFailureType.NotEnoughPoints;
            }
            for (int index = 0; index < times.Length; index++)
            {
                for (int otherIndex = index + 1; otherIndex < times.Length; otherIndex++)
                {
                    // Times are compared exactly and before the order check, so times {12, 6, 12}
                    // report DuplicateTimes rather than PatternPointsOutOfOrder.
                    if (times[index] == times[otherIndex])
                    {
                        return IdahoPatternValidationFailureType.DuplicateTimes;
                    }
                }
            }
            if (times[0] == 0.0)
            {
                return IdahoPatternValidationFailureType.FirstTimeIsZero;
            }
            // The tolerance is 1e-12: a last multiplier of 1.00000000001 against a start of 1.0
            // fails, while 1.0000000000001 passes.
            if (!MathLibrary.EqualsWithinPrecision(multipliers[multipliers.Length - 1], GetStartingMultiplier(patternId), 12))
            {
                return IdahoPatternValidationFailureType.LastMultiplierMustMatchStartMultiplier;
            }
            for (int index = 1; index < times.Length; index++)
            {
                if (times[index] < times[index - 1])
                {
                    return IdahoPatternValidationFailureType.PatternPointsOutOfOrder;
                }
            }
            return IdahoPatternValidationFailureType.NoError;
        }

        /// <summary>
        /// Stepwise gives the multiplier of the last point at or before the time; continuous
        /// interpolates between the neighbouring points. The start (time 0) is the point before
        /// the first one.
        /// </summary>
        public double GetPatternMultiplier(int patternId, double timeInSeconds)
        {
            double[] times;
            double[] multipliers;
            ReadCurve(patternId, out times, out multipliers);
            // The modulo wraps the time into one pattern length: with a last time of 24, 30 h
            // becomes 6 h, and 24 h becomes 0, which falls before the first point and so gives the
            // starting multiplier.
            double timeInHours = (timeInSeconds / 3600.0) % times[times.Length - 1];

            int nextIndex = 0;
            // The wrapped time is below the last time and valid times rise, so the loop stops at
            // or before the last index.
            while (times[nextIndex] <= timeInHours)
            {
                nextIndex++;
            }
            double previousTime = nextIndex == 0 ? 0.0 : times[nextIndex - 1];
            double previousMultiplier = nextIndex == 0 ? GetStartingMultiplier(patternId) : multipliers[nextIndex - 1];

            PatternFormat patternFormat = (PatternFormat)Convert.ToInt32(m_engineInput.GetSupportElementValue(PatternTypeName, "PatternFormat", patternId));
            if (patternFormat == PatternFormat.Stepwise)
            {
                return previousMultiplier;
            }
            // For points (6, 4.0), (24, 1.0) and start 1.0, 3 h gives 1.0 + (4.0 - 1.0) * 3 / 6 =
            // 2.5 and 12 h gives 4.0 + (1.0 - 4.0) * 6 / 18 = 3.0; distinct times above zero keep
            // the divisor non-zero.
            return previousMultiplier + (multipliers[nextIndex] - previousMultiplier) * (timeInHours - previousTime) / (times[nextIndex] - previousTime);
        }

        private double GetStartingMultiplier(int patternId)
        {
            return Convert.ToDouble(m_engineInput.GetSupportElementValue(PatternTypeName, "PatternStartingMultiplier", patternId));
        }

        private void ReadCurve(int patternId, out double[] times, out double[] multipliers)
        {
            // The value is cast, so anything other than an ICollectionFieldListManager throws
            // InvalidCastException.
            ICollectionFieldListManager curve = (ICollectionFieldListManager)m_engineInput.GetSupportElementValue(PatternTypeName, "PatternCurve", patternId);
            IField timeField = curve.Field("PatternCurve_TimeFromStart");
            IField multiplierField = curve.Field("PatternCurve_Multiplier");

            times = new double[curve.Count];
            multipliers = new double[curve.Count];
            for (int index = 0; index < curve.Count; index++)
            {
                times[index] = Convert.ToDouble(timeField.GetValue(index));
                multipliers[index] = Convert.ToDouble(multiplierField.GetValue(index));
            }
        }

        private const string PatternTypeName = "IdahoPattern";
        private INumericalEngineInput m_engineInput;
    }
}
