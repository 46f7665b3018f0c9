/*
 * One pattern line: the label followed by each hourly multiplier.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    public class PatternItem : InputFileItemBase
    {
        public PatternItem(string patternLabel, List<double> hourlyPatternValues)
        {
            m_patternLabel = patternLabel;
            m_hourlyPatternValues = hourlyPatternValues;
        }

        /// <summary>
        /// Multipliers are added as invariant-culture strings, so WriteItem writes them verbatim
        /// separated by tabs; a label "12" with values 1 and 0.8 starts the line as 12, a tab, 1, a
        /// tab, 0.8.
        /// </summary>
        public override void PrepareItemDataForWriting()
        {
            ItemData.Add(m_patternLabel);
            for (int index = 0; index < m_hourlyPatternValues.Count; index++)
            {
                ItemData.Add(m_hourlyPatternValues[index].ToString(NumberFormatInfo.InvariantInfo));
            }
        }

        private string m_patternLabel;
        private List<double> m_hourlyPatternValues;
    }
}
