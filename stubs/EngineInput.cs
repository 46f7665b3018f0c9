// Stand-in for the Syrofen framework's numerical engine input, which is not to be had: it reads the
// in-memory domain data set for the active scenario, with only the members that the loader calls.
using System;
using Syrofen.Domain;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Support.User;

namespace Syrofen.Calculations.Support
{
    public class EngineFatalErrorException : Exception
    {
        public EngineFatalErrorException(IUserNotification[] userNotifications)
            : base(userNotifications.Length + " engine notification(s)")
        {
            UserNotifications = userNotifications;
        }

        public IUserNotification[] UserNotifications { get; private set; }
    }

    public interface INumericalEngineInput
    {
        IDomainDataSet DomainDataSet { get; }
        void SetActiveScenario(int scenarioId);
        void SetErrorSource(string errorSource);
        IUserNotification[] CreateErrorUserNotification(int elementId, MessageKeys messageKey, int messageKeyMapId);
        IUserNotification[] CreateErrorUserNotification(int elementId, MessageKeys messageKey, int messageKeyMapId, object[] messageParameters, Unit[] messageArgumentUnits);
        IUserNotification[] CreateWarningUserNotification(int elementId, MessageKeys messageKey, int messageKeyMapId);
        bool IsValidElementID(ModelingElementType modelingElementType, int elementId);
        object GetDomainElementValue(string alternativeName, string domainElementTypeName, string fieldName, int domainElementId, UnitConversionManager.UnitIndex unitIndex);
        int GetDomainElementTypeID(int domainElementId);
        HmIDCollection GetElementIDs(ModelingElementType modelingElementType, int elementFilter);
        object GetSupportElementValue(string supportElementTypeName, string fieldName, int supportElementId);
        object GetCalculationOptionsValue(string engineName, string fieldName);
        int GetActiveCalculationOptionsID(string engineName);
    }

    public class GenericNumericalEngineInput : INumericalEngineInput
    {
        public GenericNumericalEngineInput(IDomainDataSet domainDataSet)
        {
            m_domainDataSet = domainDataSet;
        }

        public IDomainDataSet DomainDataSet
        {
            get { return m_domainDataSet; }
        }

        public void SetActiveScenario(int scenarioId)
        {
            m_scenarioId = scenarioId;
        }

        public void SetErrorSource(string errorSource)
        {
            m_errorSource = errorSource;
        }

        public IUserNotification[] CreateErrorUserNotification(int elementId, MessageKeys messageKey, int messageKeyMapId)
        {
            return new IUserNotification[] { new UserNotification(elementId, messageKey, false, m_errorSource) };
        }

        /// <summary>
        /// The stand-in keeps no message texts, so the parameters and their units are not kept.
        /// </summary>
        public IUserNotification[] CreateErrorUserNotification(int elementId, MessageKeys messageKey, int messageKeyMapId, object[] messageParameters, Unit[] messageArgumentUnits)
        {
            return CreateErrorUserNotification(elementId, messageKey, messageKeyMapId);
        }

        public IUserNotification[] CreateWarningUserNotification(int elementId, MessageKeys messageKey, int messageKeyMapId)
        {
            return new IUserNotification[] { new UserNotification(elementId, messageKey, true, m_errorSource) };
        }

        public bool IsValidElementID(ModelingElementType modelingElementType, int elementId)
        {
            HmIDCollection elementIds = m_domainDataSet.ElementIDs(modelingElementType);
            for (int index = 0; index < elementIds.Count; index++)
            {
                if (elementIds[index] == elementId) return true;
            }
            return false;
        }

        /// <summary>
        /// Values are kept in feet only, so the unit is not converted.
        /// </summary>
        public object GetDomainElementValue(string alternativeName, string domainElementTypeName, string fieldName, int domainElementId, UnitConversionManager.UnitIndex unitIndex)
        {
            return m_domainDataSet.FieldValue(domainElementId, fieldName);
        }

        public int GetDomainElementTypeID(int domainElementId)
        {
            return m_domainDataSet.DomainElementTypeID(domainElementId);
        }

        /// <summary>
        /// The filter is passed through unchanged by the loader and not used here.
        /// </summary>
        public HmIDCollection GetElementIDs(ModelingElementType modelingElementType, int elementFilter)
        {
            return m_domainDataSet.ElementIDs(modelingElementType);
        }

        public object GetSupportElementValue(string supportElementTypeName, string fieldName, int supportElementId)
        {
            return m_domainDataSet.FieldValue(supportElementId, fieldName);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the option is not set.
        /// </summary>
        public object GetCalculationOptionsValue(string engineName, string fieldName)
        {
            return m_domainDataSet.FieldValue(GetActiveCalculationOptionsID(engineName), fieldName);
        }

        public int GetActiveCalculationOptionsID(string engineName)
        {
            return m_domainDataSet.CalculationOptionsID(m_scenarioId, engineName);
        }

        private IDomainDataSet m_domainDataSet;
        private int m_scenarioId;
        private string m_errorSource;
    }
}
