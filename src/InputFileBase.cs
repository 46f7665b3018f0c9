/*
 * Holds the section objects of an engine input file and writes them to disk; subclasses decide
 * which sections are written and in what order. OptionsSection is created on first use.
 */
using System.IO;

namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    public abstract class InputFileBase
    {
        public InputFileSection OptionsSection
        {
            get
            {
                if (m_optionsSection == null)
                {
                    m_optionsSection = new InputFileSection("[OPTIONS]");
                }
                return m_optionsSection;
            }
        }

        public InputFileBase()
        {
        }

        /// <summary>
        /// Creates or overwrites the file, lets the subclass write its sections, then flushes and
        /// closes the writer.
        /// </summary>
        public void WriteInputFile(string inputFileName)
        {
            StreamWriter streamWriter = new StreamWriter(inputFileName, false);
            WriteInputFileSections(streamWriter);

            streamWriter.Flush();
            streamWriter.Close();
            streamWriter = null;
        }
        protected abstract void WriteInputFileSections(StreamWriter streamWriter);


        private InputFileSection m_optionsSection;
    }
}
