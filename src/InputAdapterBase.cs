/*
 * Adds a lazily created input file to the adapter base: subclasses choose the file type through
 * NewInputFile, and WriteInputFile writes whatever loading has added to it. Also builds string
 * keys for boundary settings.
 */
using System.Globalization;
using Syrofen.Calculations.Support;
using Syrofen.Domain;

namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    public abstract class InputAdapterBase : GenericInputAdapterBase
    {
        public InputAdapterBase(IDomainDataSet domainDataSet, int scenarioId, bool isValidating)
            : base(domainDataSet, scenarioId,isValidating)
        {
        }

        public void WriteInputFile(string inputFileName)
        {
            InputFile.WriteInputFile(inputFileName);
        }

        /// <summary>
        /// Joins the three numbers with underscores using invariant formatting, so 3, 42 and 1 give
        /// "3_42_1" whatever the current culture.
        /// </summary>
        protected string KeyForUserDefinedBoundarySetting(int snapShotId, int elementId, int type)
        {
            return snapShotId.ToString(CultureInfo.InvariantCulture) + "_" + elementId.ToString(CultureInfo.InvariantCulture) + "_" + type.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Created once through NewInputFile on first access, so loading and writing share the same
        /// file object.
        /// </summary>
        protected InputFileBase InputFile
        {
            get { 
                if (m_inputFile == null)
                {
                    m_inputFile = NewInputFile();
                }
                return m_inputFile; 
            }
        }

        protected abstract InputFileBase NewInputFile();
        
        private InputFileBase m_inputFile;
		private const int BASE_ID = 100000000;
    }
}
