/*
 * Enumerations for pattern validation results, pattern formats and adjustment operations.
 */
namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    /// <summary>
    /// Returned by the pattern calculator and mapped to messages in ValidatePattern. NoError is 5,
    /// so the default value of this enum is NotEnoughPoints, not success.
    /// </summary>
    public enum IdahoPatternValidationFailureType
    {
        NotEnoughPoints = 0,
        DuplicateTimes = 1,
        FirstTimeIsZero = 2,
        LastMultiplierMustMatchStartMultiplier = 3,
        PatternPointsOutOfOrder = 4,
        NoError = 5
    }

    public enum PatternFormat
    {
        Stepwise = 0,
        Continuous = 1
    }
    public enum AdjustmentOperation
    {
        Add = 0,
        Subtract = 1,
        Multiply = 2,
        Divide = 3,
        Set = 4
    }
}
