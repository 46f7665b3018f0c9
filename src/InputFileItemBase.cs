/*
 * Writes one line of an input file from a list of values that each subclass fills in
 * PrepareItemDataForWriting. Numbers are formatted with an en-US culture whose decimal separator
 * is fixed to a dot, and strings are written as they are. Values are separated by tabs until a
 * "csv" marker switches the rest of the line to commas. Sections use Contains to check whether an
 * item already carries text such as the section title.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    public abstract class InputFileItemBase
    {
        protected IList ItemData
        {
            get
            {
                if (m_itemData == null)
                {
                    m_itemData = new ArrayList();
                }
                return m_itemData;
            }
        }
        private CultureInfo EnglishCultureInfo
        {
            get
            {
                if (m_englishCultureInfo == null)
                {
                    m_englishCultureInfo = new CultureInfo("en-US");
                    m_englishCultureInfo.NumberFormat.NumberDecimalSeparator = ".";
                }
                return m_englishCultureInfo;
            }
        }

        public InputFileItemBase()
        {
        }

        /// <summary>
        /// Nulls are skipped with no separator. Before the "csv" marker each value is followed by a
        /// tab, so a line without the marker ends with a tab before the newline. The marker itself
        /// is not written; values after it are joined by commas, with none after the last entry.
        /// For example, ["A", "csv", "1", "2", "3"] writes A, a tab, then 1,2,3 and a newline.
        /// </summary>
        public void WriteItem(StreamWriter streamWriter)
        {
            // Subclasses add their values here, and the loop then writes whatever ItemData holds.
            PrepareItemDataForWriting();

            bool startListOutput = false;
            int itemDataIndexForStartList = 0;
            for (int itemDataIndex = 0; itemDataIndex < ItemData.Count; itemDataIndex++)
            {
                object itemDatum = ItemData[itemDataIndex];
                if (itemDatum != null)
                {
                    if (itemDatum is Int32)
                    {
                        WriteNumber(streamWriter, (Int32)itemDatum);
                    }
                    else if (itemDatum is float)
                    {
                        WriteNumber(streamWriter, (float)itemDatum);
                    }
                    else if (itemDatum is double)
                    {
                        WriteNumber(streamWriter, (double)itemDatum);
                    }
                    else if (itemDatum is string)
                    {
                        if ((string)itemDatum != InputFileTokens.StartCSVListToken)
                        {
                            streamWriter.Write((string)itemDatum);
                        }
                        else
                        {
                            startListOutput = true;
                            itemDataIndexForStartList = itemDataIndex;
                        }
                    }

                    // Values of types other than int, float, double or string write nothing but
                    // still get a separator.
                    if (!startListOutput)
                    {
                        WriteSeparator(streamWriter);
                    }
                    else if (itemDataIndex != itemDataIndexForStartList && itemDataIndex != ItemData.Count -1)
                    {
                        WriteListSeparator(streamWriter);
                    }
                 }
            }
            streamWriter.WriteLine();
        }

        public abstract void PrepareItemDataForWriting();

        /// <summary>
        /// Searches substrings over the string entries of ItemData only. ItemData is filled by
        /// PrepareItemDataForWriting, so before the item is prepared this finds nothing unless a
        /// subclass overrides it, as SectionTextItem does.
        /// </summary>
        public virtual bool Contains(String itemString)
        {
            for (int itemDataIndex = 0; itemDataIndex < ItemData.Count; itemDataIndex++)
            {
                object itemDatum = ItemData[itemDataIndex];
                if(itemDatum != null && itemDatum is String)
                {
                    if(((String)itemDatum).Contains(itemString))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Separator and marker strings shared by WriteItem and the values subclasses put in
        /// ItemData.
        /// </summary>
        protected struct InputFileTokens
        {
            public const string SeparatorToken = "\t";
            public const string ListSeparatorToken = ",";
            public const string NotApplicableToken = "-";
            public const string StartCSVListToken = "csv";
        }

        private void WriteSeparator(StreamWriter streamWriter)
        {
            streamWriter.Write(InputFileTokens.SeparatorToken);
        }

        private void WriteListSeparator(StreamWriter streamWriter)
        {
            streamWriter.Write(InputFileTokens.ListSeparatorToken);
        }

        /// <summary>
        /// Numbers are formatted with the cached en-US culture so a dot is the decimal separator.
        /// </summary>
        private void WriteNumber(StreamWriter streamWriter, int number)
        {
            streamWriter.Write(number.ToString(EnglishCultureInfo));
        }

        private void WriteNumber(StreamWriter streamWriter, int number, string format)
        {
            streamWriter.Write(number.ToString(format, EnglishCultureInfo));
        }

        private void WriteNumber(StreamWriter streamWriter, float number)
        {
            streamWriter.Write(number.ToString(EnglishCultureInfo));
        }

        private void WriteNumber(StreamWriter streamWriter, float number, string format)
        {
            streamWriter.Write(number.ToString(format, EnglishCultureInfo));
        }

        private void WriteNumber(StreamWriter streamWriter, double number)
        {
            streamWriter.Write(number.ToString(EnglishCultureInfo));
        }

        private void WriteNumber(StreamWriter streamWriter, double number, string format)
        {
            streamWriter.Write(number.ToString(format, EnglishCultureInfo));
        }

        private IList m_itemData;
        private CultureInfo m_englishCultureInfo;
    }
}
