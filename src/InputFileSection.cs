/*
 * Groups item lines under one bracketed title in an input file. Items are added in order through
 * AddInputFileItem, and WriteSection writes the title, each item on its own line, then a blank
 * line. The title is left out when any item already contains the title text, so an item holding a
 * whole section verbatim does not get a second title.
 */
using System.Collections;
using System.IO;

namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    public class InputFileSection
    {
        protected string SectionTitle
        {
            get
            {
                return m_sectionTitle;
            }
        }
        protected IList SectionData
        {
            get
            {
                if (m_sectionData == null)
                {
                    m_sectionData = new ArrayList();
                }
                return m_sectionData;
            }
        }

        public InputFileSection(string sectionTitle)
        {
            m_sectionTitle = sectionTitle;
        }

        /// <summary>
        /// PrepareSectionForWriting runs first so subclasses can add or change items before the
        /// title check and output.
        /// </summary>
        public void WriteSection(StreamWriter streamWriter)
        {
            PrepareSectionForWriting();

            if (!Contains(SectionTitle))
            {
                streamWriter.Write(SectionTitle);
                streamWriter.WriteLine();
            }

            // Every entry must be an InputFileItemBase, which AddInputFileItem enforces by its
            // parameter type.
            foreach (InputFileItemBase inputFileItem in SectionData)
            {
                inputFileItem.WriteItem(streamWriter);
            }
            streamWriter.WriteLine();
        }
        public void AddInputFileItem(InputFileItemBase inputFileItem)
        {
            SectionData.Add(inputFileItem);
        }
        public virtual void PrepareSectionForWriting()
        {
        }

        private bool Contains(string itemString)
        {
            foreach (InputFileItemBase inputFileItem in SectionData)
            {
                if(inputFileItem.Contains(itemString))
                {
                    return true;
                }
            }
            return false;
        }

        private string m_sectionTitle;
        private IList m_sectionData;
    }
}
