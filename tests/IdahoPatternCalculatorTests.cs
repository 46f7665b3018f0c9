/*
 * Tests IdahoPatternCalculator on single patterns stored under id 11 with a starting multiplier of
 * 1.0, their points given as time, multiplier pairs.
 */
using Syrofen.Calculations.Pressure.MSX.Loader;
using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Xunit;

namespace Syrofen.Calculations.Pressure.MSX.Loader.Tests
{
    public class IdahoPatternCalculatorTests
    {
        /// <summary>
        /// Each case passes every check before the expected one; the
        /// LastMultiplierMustMatchStartMultiplier case is also out of order, which shows that the
        /// earlier check wins.
        /// </summary>
        [Theory]
        [InlineData(IdahoPatternValidationFailureType.NotEnoughPoints, new double[0])]
        [InlineData(IdahoPatternValidationFailureType.DuplicateTimes, new double[] { 6, 1.0, 12, 1.0, 6, 1.0 })]
        [InlineData(IdahoPatternValidationFailureType.FirstTimeIsZero, new double[] { 0, 2.0, 24, 3.0 })]
        [InlineData(IdahoPatternValidationFailureType.LastMultiplierMustMatchStartMultiplier, new double[] { 12, 1.0, 6, 1.00000000001 })]
        [InlineData(IdahoPatternValidationFailureType.PatternPointsOutOfOrder, new double[] { 12, 2.0, 6, 3.0, 24, 1.0 })]
        [InlineData(IdahoPatternValidationFailureType.NoError, new double[] { 6, 2.0, 24, 1.0000000000001 })]
        public void GetIsPatternValid_ReturnsTheFirstFailureInOrder(IdahoPatternValidationFailureType expected, double[] points)
        {
            DomainDataSet dataSet = TestData.NewDataSet(null);
            TestData.AddPattern(dataSet, 11, 1, PatternFormat.Stepwise, 1.0, points);

            Assert.Equal(expected, new IdahoPatternCalculator(new GenericNumericalEngineInput(dataSet)).GetIsPatternValid(11));
        }

        /// <summary>
        /// Points are (6 h, 4.0) and (24 h, 1.0) after a start of 1.0; 30 h wraps to 6 h and 27 h
        /// wraps to 3 h, so they match the 6 h and 3 h cases.
        /// </summary>
        [Theory]
        [InlineData(PatternFormat.Stepwise, 5.5, 1.0)]
        [InlineData(PatternFormat.Stepwise, 6, 4.0)]
        [InlineData(PatternFormat.Stepwise, 24, 1.0)]
        [InlineData(PatternFormat.Stepwise, 30, 4.0)]
        [InlineData(PatternFormat.Continuous, 3, 2.5)]
        [InlineData(PatternFormat.Continuous, 12, 3.0)]
        [InlineData(PatternFormat.Continuous, 27, 2.5)]
        public void GetPatternMultiplier_FollowsTheFormatAndRepeatsAtTheLastTime(PatternFormat format, double hours, double expected)
        {
            DomainDataSet dataSet = TestData.NewDataSet(null);
            TestData.AddPattern(dataSet, 11, 1, format, 1.0, 6, 4.0, 24, 1.0);

            // Hours are turned into the seconds the method takes, and results are compared to 12
            // decimal places.
            Assert.Equal(expected, new IdahoPatternCalculator(new GenericNumericalEngineInput(dataSet)).GetPatternMultiplier(11, hours * 3600), 12);
        }
    }
}
