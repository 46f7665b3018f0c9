// Stand-in for the Syrofen framework's support library (ids, notifications, units, math), which is
// not to be had: only the members that the loader, the example and the tests call.
using System;
using System.Collections.Generic;

namespace Syrofen.Support.Support
{
    public class HmIDCollection
    {
        public HmIDCollection(IEnumerable<int> ids)
        {
            m_ids = new List<int>(ids);
        }

        public int Count
        {
            get { return m_ids.Count; }
        }

        public int this[int index]
        {
            get { return m_ids[index]; }
        }

        private List<int> m_ids;
    }
}

namespace Syrofen.Support.User
{
    public enum MessageKeys
    {
        PatternFirstTimeIsZero,
        PatternPointsOutOfOrder,
        PatternNotEnoughPoints,
        PatternLastMultiplierMustMatchStartMultiplier,
        PatternDuplicateTimes,
        MsxConfigurationMessageNull,
        MsxConfigurationMessageEmpty
    }

    public interface IUserNotification
    {
        int ElementId { get; }
        MessageKeys MessageKey { get; }
        bool IsWarning { get; }
        string Source { get; }
    }

    public class UserNotification : IUserNotification
    {
        public UserNotification(int elementId, MessageKeys messageKey, bool isWarning, string source)
        {
            ElementId = elementId;
            MessageKey = messageKey;
            IsWarning = isWarning;
            Source = source;
        }

        public int ElementId { get; private set; }
        public MessageKeys MessageKey { get; private set; }
        public bool IsWarning { get; private set; }
        public string Source { get; private set; }
    }
}

namespace Syrofen.Support.Units
{
    public enum Unit
    {
        None
    }

    public class UnitConversionManager
    {
        /// <summary>
        /// The stand-in keeps every value in feet.
        /// </summary>
        public enum UnitIndex
        {
            ElementFeet
        }
    }
}

namespace Syrofen.Support.Library
{
    public static class MathLibrary
    {
        /// <summary>
        /// Equal when the values differ by at most 10^-digits.
        /// </summary>
        public static bool EqualsWithinPrecision(double value, double otherValue, int digits)
        {
            return Math.Abs(value - otherValue) <= Math.Pow(10, -digits);
        }
    }
}
