/*
 * Builds an MSX input file from the domain data of one scenario. LoadData fills sections in a
 * fixed order: setup, then constituent patterns, then the configuration text. It finally calls
 * AfterLoadData so that errors collected in validating mode are thrown together. Patterns are
 * sampled hourly from the pattern calculator, and the configuration is copied verbatim into the
 * quality section. Writing the file is left to WriteInputFile of the base class.
 */
using System.Collections.Generic;
using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Support.Support;
using Syrofen.Support.User;

namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    public partial class MSXInputAdapter : InputAdapterBase
    {
        /// <summary>
        /// Patterns whose PatternCategory value equals this are loaded.
        /// </summary>
        private const int PatternCategoryConstituent = 1;

        public MSXInputAdapter(IDomainDataSet domainDataSet, int scenarioId, bool validating)
            : base(domainDataSet, scenarioId, validating)
        {
        }

        public void LoadData()
        {
            LoadMSXSetup();
            LoadConstituentPattern();
            LoadMSXConfigurationSection();

            AfterLoadData();
        }

        protected override InputFileBase NewInputFile()
        {
            return new MSXInputFile();
        }

        /// <summary>
        /// Initialize the PatternCalculator.
        /// </summary>
        protected override void InitializePatternCalculator()
        {
            // Runs from the base constructor before this class's constructor body; its first use
            // of EngineInput builds the engine input with this class's SourceKey.
            m_patternCalculator = new IdahoPatternCalculator(EngineInput);
        }

        private void LoadConstituentPattern()
        {
            HmIDCollection patternIds = EngineInput.GetElementIDs(ModelingElementType.BasePattern, 50);

            for (int counter = 0; counter < patternIds.Count; counter++)
            {
                int patternId = patternIds[counter];
                //Only get Contituent Patterns
                var value = EngineInput.GetSupportElementValue(
                    "IdahoPattern",
                    "PatternCategory",
                    patternId);

                // The category value must be a boxed int for this cast to unbox.
                if ((int)value == PatternCategoryConstituent)
                {
                    // Invalid patterns are left out of the file; in non-validating mode the
                    // validation call throws instead.
                    if (ValidatePattern(patternId) == true)
                    {
                        // Samples the multiplier at every full hour from 0 to 24 inclusive, giving
                        // 25 values at times 0, 3600, up to 86400 seconds.
                        List<double> hourlyPatternValues = new List<double>(25);
                        for (int index = 0; index <= 24; index++)
                        {
                            hourlyPatternValues.Add(PatternCalculator.GetPatternMultiplier(patternId, index * 3600));
                        }

                        // The pattern id text becomes the label at the start of the line.
                        PatternItem patternSectionItem = new PatternItem(patternId.ToString(), hourlyPatternValues);
                        MSXInputFile.PatternSection.AddInputFileItem(patternSectionItem);
                    }
                }
            }
        }

        private void LoadMSXSetup()
        {
            LoadMSXOptions();
            LoadMSXReportSection();
        }

        private void LoadMSXOptions()
        {
        }

        private void LoadMSXConfigurationSection()
        {
            string configurationText = string.Empty;
            // Any failure reading the option, including a non-string value failing the cast,
            // records the null-configuration error against the active "EpaNetEngine" calculation
            // options.
            try
            {
                configurationText = (string)EngineInput.GetCalculationOptionsValue("EpaNetEngine", "MSXAnalysisType_MSXConfiguration");          
            }
            catch
            {
                ValidationError(EngineInput.GetActiveCalculationOptionsID("EpaNetEngine"),
                            MessageKeys.MsxConfigurationMessageNull,
                            (int)MessageKeys.MsxConfigurationMessageNull);
            }

            // After a failed read the text is still empty, so in validating mode this adds the
            // empty-configuration error as well.
            if (!string.IsNullOrEmpty(configurationText))
            {
                // The whole configuration text becomes one item, written as is under the quality
                // section.
                SectionTextItem configurationItem = new SectionTextItem(configurationText);
                MSXInputFile.ConfigurationSection.AddInputFileItem(configurationItem);
            }
            else
            {
                ValidationError(EngineInput.GetActiveCalculationOptionsID("EpaNetEngine"),
                            MessageKeys.MsxConfigurationMessageEmpty,
                            (int)MessageKeys.MsxConfigurationMessageEmpty);
            }
        }

        private void LoadMSXReportSection()
        {
        }

        /// <summary>
        /// The cast holds because NewInputFile returns an MSXInputFile.
        /// </summary>
        private MSXInputFile MSXInputFile
        {
            get { return (MSXInputFile)InputFile; }
        }


        protected override string SourceKey { get {return "MSXEngineSource";} }
    }
}
