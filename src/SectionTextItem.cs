/*
 * Carries a block of text that is written as a single item.
 */
namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    public class SectionTextItem : InputFileItemBase
    {
        public SectionTextItem(string sectionText)
        {
            m_sectionText = sectionText;
        }

        public override void PrepareItemDataForWriting()
        {
            ItemData.Add(m_sectionText);
        }

        /// <summary>
        /// Checks the stored text directly, so a section can find a title inside the text before
        /// PrepareItemDataForWriting has run; null or empty text contains nothing.
        /// </summary>
        public override bool Contains(string itemString)
        {
            if (string.IsNullOrEmpty(m_sectionText)) return false;
            return m_sectionText.Contains(itemString);
        }

        private string m_sectionText;
    }
}
