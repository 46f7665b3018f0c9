/*
 * Defines the sections of an MSX input file, each created on first access with its bracketed
 * title. WriteInputFileSections writes the species, patterns and quality sections in that order.
 * The options, sources and report sections are not written by it, so items added to them do not
 * reach the file. Every written section gets its title line even when it has no items, unless an
 * item already contains the title.
 */
using System.IO;

namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    public class MSXInputFile : InputFileBase
    {
        public InputFileSection PatternSection
        {
            get
            {
                if (m_patternSection == null)
                {
                    m_patternSection = new InputFileSection("[PATTERNS]");
                }
                return m_patternSection;
            }
        }
        public InputFileSection SpeciesSection
        {
            get
            {
                if (m_speciesSection == null)
                {
                    m_speciesSection = new InputFileSection("[SPECIES]");
                }
                return m_speciesSection;
            }
        }

        public InputFileSection SourcesSection
        {
            get
            {
                if (m_sourcesSection == null)
                {
                    m_sourcesSection = new InputFileSection("[SOURCES]");
                }
                return m_sourcesSection;
            }
        }

        public InputFileSection ConfigurationSection
        {
            get
            {
                if (m_configurationSection == null)
                {
                    m_configurationSection = new InputFileSection("[QUALITY]");
                }
                return m_configurationSection;
            }
        }
        public InputFileSection ReportSection
        {
            get
            {
                if (m_reportSection == null)
                {
                    m_reportSection = new InputFileSection("[REPORT]");
                }
                return m_reportSection;
            }
        }

        public MSXInputFile()
        {
        }

        /// <summary>
        /// The order of these calls sets the order of the sections in the file.
        /// </summary>
        protected override void WriteInputFileSections(StreamWriter streamWriter)
        {
            SpeciesSection.WriteSection(streamWriter);
            PatternSection.WriteSection(streamWriter);
            ConfigurationSection.WriteSection(streamWriter);
        }

        private InputFileSection m_patternSection;
        private InputFileSection m_speciesSection;
        private InputFileSection m_reportSection;
        private InputFileSection m_configurationSection;
        private InputFileSection m_sourcesSection;
    }
}
