/*
 * Turns domain data for one scenario into validated engine input values, and collects or raises
 * the problems it finds. Derived adapters call the Validate* helpers while loading, and each
 * failure becomes a user notification. When not validating, that notification is thrown at once as
 * an EngineFatalErrorException; when validating, it is stored in ValidationUserNotifications and
 * all of them are thrown together by AfterLoadData. Every data read goes through the lazily built
 * EngineInput, bound to the data set, the scenario and the SourceKey the subclass gives. The
 * helpers also classify elements by shape, map directed nodes to synthetic id pairs and read
 * elevations in feet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Support.User;
using Syrofen.Support.Library;


namespace Syrofen.Calculations.Pressure.MSX.Loader
{
    /// <summary>
    /// Base for loaders: subclasses supply the pattern calculator and the error source key, and
    /// must call AfterLoadData once loading ends so that collected validation errors surface.
    /// </summary>
    public abstract class GenericInputAdapterBase
    {
        /// <summary>
        /// Called from the constructor after the data set, scenario and mode fields are set but
        /// before any derived constructor body runs; implementations must assign
        /// m_patternCalculator.
        /// </summary>
        protected abstract void InitializePatternCalculator();
        /// <summary>
        /// Used as the error source of EngineInput when it is first built, which can happen during
        /// construction, so it must not depend on state set in a derived constructor.
        /// </summary>
        protected abstract string SourceKey { get; }

        public GenericInputAdapterBase(IDomainDataSet domainDataSet, int scenarioId, bool isValidating)
        {
            // These fields are assigned before InitializePatternCalculator because an
            // implementation that touches EngineInput makes it read DomainDataSet and ScenarioId.
            m_domainDataSet = domainDataSet;
            m_scenarioId = scenarioId;
            m_isValidating = isValidating;

            InitializePatternCalculator();
        }

        /// <summary>
        /// In validating mode, if any notification was collected, all of them are thrown in one
        /// EngineFatalErrorException; otherwise it returns normally. In non-validating mode the
        /// list stays empty because each failure has already thrown.
        /// </summary>
        public void AfterLoadData()
        {
            if (IsValidating == true && ValidationUserNotifications.Count > 0)
            {
                // Copies the untyped list into the array the exception takes; the Validation*
                // methods add only IUserNotification entries.
                IUserNotification[] userNotifications = new IUserNotification[ValidationUserNotifications.Count];
                for (int notificationIndex = 0; notificationIndex < ValidationUserNotifications.Count; notificationIndex++)
                {
                    userNotifications[notificationIndex] = (IUserNotification)ValidationUserNotifications[notificationIndex];
                }
                throw new EngineFatalErrorException(userNotifications);
            }
        }

        protected IUserNotification[] CreateErrorUserNotification(int elementId, MessageKeys messageKey, int messageKeyMapId)
        {
            return EngineInput.CreateErrorUserNotification(elementId, messageKey, messageKeyMapId);
        }

        /// <summary>
        /// Wraps the single text parameter in the parameter array and pairs it with Unit.None, so
        /// the parameter and unit arrays have the same length.
        /// </summary>
        protected IUserNotification[] CreateErrorUserNotification(int elementId, MessageKeys messageKey, int messageKeyMapId, string messageParameter)
        {
            Unit[] messageArgumentUnits = new Unit[] { Unit.None };
            object[] messageParameters = new object[] { messageParameter };

            return EngineInput.CreateErrorUserNotification(elementId, messageKey, messageKeyMapId, messageParameters, messageArgumentUnits);
        }

        protected IUserNotification[] CreateWarningUserNotification(int elementId, MessageKeys messageKey, int messageKeyMapId)
        {
            return EngineInput.CreateWarningUserNotification(elementId, messageKey, messageKeyMapId);
        }

        /// <summary>
        /// When not validating this throws immediately and the caller never resumes. When
        /// validating it stores only the first notification of the created array and returns, so
        /// loading continues.
        /// </summary>
        protected void ValidationError(int ownerElementID, MessageKeys errorMessageKey, int errorMessageKeyMapId)
        {
            if (IsValidating == false) throw new EngineFatalErrorException(CreateErrorUserNotification(ownerElementID, errorMessageKey, errorMessageKeyMapId));
            ValidationUserNotifications.Add(CreateErrorUserNotification(ownerElementID, errorMessageKey, errorMessageKeyMapId)[0]);
        }

        protected void ValidationError(int ownerElementID, MessageKeys errorMessageKey, int errorMessageKeyMapId, string messageParameter)
        {
            if (IsValidating == false) throw new EngineFatalErrorException(CreateErrorUserNotification(ownerElementID, errorMessageKey, errorMessageKeyMapId, messageParameter));
            ValidationUserNotifications.Add(CreateErrorUserNotification(ownerElementID, errorMessageKey, errorMessageKeyMapId, messageParameter)[0]);
        }

        protected void ValidationWarning(int ownerElementID, MessageKeys errorMessageKey, int errorMessageKeyMapId)
        {
            // A warning is also thrown as fatal when not validating.
            if (IsValidating == false) throw new EngineFatalErrorException(CreateWarningUserNotification(ownerElementID, errorMessageKey, errorMessageKeyMapId));
            ValidationUserNotifications.Add(CreateWarningUserNotification(ownerElementID, errorMessageKey, errorMessageKeyMapId)[0]);
        }

        /// <summary>
        /// Returns false for null, or for an id that EngineInput rejects for the given type, and
        /// records nothing. A non-null referencedElement must be a boxed int, since the cast
        /// unboxes it.
        /// </summary>
        protected bool IsValidElement(object referencedElement, ModelingElementType referencedElementType)
        {
            int referencedElementId = 0;
            if (referencedElement != null)
            {
                referencedElementId = (int)referencedElement;
                // Validate the Element ID.
                if (EngineInput.IsValidElementID(referencedElementType, referencedElementId) == false)
                {
                    return false;
                }
            }
            else { return false; }
            return true;
        }

        protected int ValidateReferencedElement(object referencedElement, ModelingElementType referencedElementType, int ownerElementID, MessageKeys invalidMessageKey, int invalidMessageKeyMapId, MessageKeys undefinedMessageKey, int undefinedMessageKeyMapId)
        {
            return ValidateReferencedElement(referencedElement, referencedElementType, ownerElementID, invalidMessageKey, invalidMessageKeyMapId, undefinedMessageKey, undefinedMessageKeyMapId, false);
        }

        /// <summary>
        /// Returns the referenced id when it is valid, or 0 when it is null or invalid, after
        /// recording a warning or error. For an invalid id with ownerElementId 0, the notification
        /// is filed against the referenced id: referenced 57, invalid, with owner 0, files the
        /// invalid message on 57 and returns 0. The null case keeps ownerElementId as given. When
        /// not validating, the recording call throws and nothing is returned.
        /// </summary>
        protected int ValidateReferencedElement(object referencedElement, ModelingElementType referencedElementType, int ownerElementId, MessageKeys invalidMessageKey, int invalidMessageKeyMapId, 
                MessageKeys undefinedMessageKey, int undefinedMessageKeyMapId, bool warningOnly)
        {
            int referencedElementId = 0;
            if (referencedElement != null)
            {
                referencedElementId = (int)referencedElement;
                // Validate the Element ID.
                if (EngineInput.IsValidElementID(referencedElementType, referencedElementId) == false)
                {
                    if (ownerElementId == 0) { ownerElementId = referencedElementId; }
                    if (warningOnly == true) { ValidationWarning(ownerElementId, invalidMessageKey, invalidMessageKeyMapId); }
                    else { ValidationError(ownerElementId, invalidMessageKey, invalidMessageKeyMapId); }

                    referencedElementId = 0;
                }
            }
            else
            {
                if (warningOnly == true) { ValidationWarning(ownerElementId, undefinedMessageKey, undefinedMessageKeyMapId); }
                else { ValidationError(ownerElementId, undefinedMessageKey, undefinedMessageKeyMapId); }
            }
            return referencedElementId;
        }

        /// <summary>
        /// Fails any value that MathLibrary.EqualsWithinPrecision treats as zero at precision 12,
        /// and any value at or below -1e-12 through the tolerance check. For example, -0.5 gives
        /// -0.5 + 1e-12 &lt;= 0 and fails, while exactly 0.0 fails only the first check.
        /// </summary>
        protected void ValidateGreaterThanZero(double value, int ownerId, MessageKeys failedMessageKey, int failedMessageKeyMapId)
        {
            if (MathLibrary.EqualsWithinPrecision(value, 0.0, 12))
            {
                 ValidationError(ownerId, failedMessageKey, failedMessageKeyMapId);
            }

            // Tolerance is specified in order to bypass convertion errors
            double valueTolerance = .000000000001; // 1.0e-12
            if ((value + valueTolerance) <= 0.0)
            {
                ValidationError(ownerId, failedMessageKey, failedMessageKeyMapId);
            }
        }

        /// <summary>
        /// Widened to double so float inputs follow the same tolerance rules.
        /// </summary>
        protected void ValidateGreaterThanZero(float value, int ownerId, MessageKeys failedMessageKey, int failedMessageKeyMapId)
        {
            ValidateGreaterThanZero(Convert.ToDouble(value), ownerId, failedMessageKey, failedMessageKeyMapId);
        }

        /// <summary>
        /// Accepts zero and small negatives down to -1e-12: -1e-13 gives 9e-13 and passes, while
        /// -2e-12 gives -1e-12 and fails.
        /// </summary>
        protected void ValidateGreaterThanOrEqualToZero(double value, int ownerId, MessageKeys failedMessageKey, int failedMessageKeyMapId)
        {
            double valueTolerance = .000000000001; // 1.0e-12
            if ((value + valueTolerance) < 0.0)
            {
                ValidationError(ownerId, failedMessageKey, failedMessageKeyMapId);
            }
        }

        protected void ValidateGreaterThanOrEqualToZero(float value, int ownerId, MessageKeys failedMessageKey, int failedMessageKeyMapId)
        {
            ValidateGreaterThanOrEqualToZero(Convert.ToDouble(value), ownerId, failedMessageKey, failedMessageKeyMapId);
        }
        
        /// <summary>
        /// Asks the pattern calculator for the pattern's validation state, and only NoError returns
        /// true. Each failure kind records an error against the pattern id with its own message key
        /// and map id; any other result returns false with nothing recorded. When not validating, a
        /// failure throws instead of returning.
        /// </summary>
        protected bool ValidatePattern(int patternId)
        {
            switch (PatternCalculator.GetIsPatternValid(patternId))
            {
                case IdahoPatternValidationFailureType.NoError:
                    return true;
                case IdahoPatternValidationFailureType.FirstTimeIsZero:
                    ValidationError(patternId, MessageKeys.PatternFirstTimeIsZero, 41593);
                    break;
                case IdahoPatternValidationFailureType.PatternPointsOutOfOrder:
                    ValidationError(patternId, MessageKeys.PatternPointsOutOfOrder, 41592);
                    break;
                case IdahoPatternValidationFailureType.NotEnoughPoints:
                    ValidationError(patternId, MessageKeys.PatternNotEnoughPoints, 51566);
                    break;
                case IdahoPatternValidationFailureType.LastMultiplierMustMatchStartMultiplier:
                    ValidationError(patternId, MessageKeys.PatternLastMultiplierMustMatchStartMultiplier, 41594);
                    break;
                case IdahoPatternValidationFailureType.DuplicateTimes:
                    ValidationError(patternId, MessageKeys.PatternDuplicateTimes, 41576);
                    break;
            }

            return false;
        }

        /// <summary>
        /// Each elevation getter reads the physical value through EngineInput in feet and narrows
        /// it to float; the three differ only in element type and field name.
        /// </summary>
        protected float GetNodeElevationInFeet(int nodeId)
        {
            return Convert.ToSingle(EngineInput.GetDomainElementValue("Physical", "BaseIdahoNode", "Physical_NodeElevation", nodeId, UnitConversionManager.UnitIndex.ElementFeet));
        }

        protected float GetDirectedNodeElevationInFeet(int directedNodeId)
        {
            return Convert.ToSingle(EngineInput.GetDomainElementValue("Physical", "BaseDirectedNode", "Physical_NodeElevation", directedNodeId, UnitConversionManager.UnitIndex.ElementFeet));
        }

        protected float GetBaseTankElevationInFeet(int tankId)
        {
            return Convert.ToSingle(EngineInput.GetDomainElementValue("Physical", "IdahoTank", "Physical_TankBaseElevation", tankId, UnitConversionManager.UnitIndex.ElementFeet));
        }

        /// <summary>
        /// Reads the raw value at index from the named field, with no unit conversion or
        /// validation.
        /// </summary>
        protected object GetValueFromCollection(ICollectionFieldListManager collection, string fieldName, int index)
        {
            IField field = collection.Field(fieldName);
            return field.GetValue(index);
        }

        /// <summary>
        /// Reads a referenced id from a collection row and validates it as an error rather than a
        /// warning, returning 0 when it is null or invalid.
        /// </summary>
        protected int GetReferencedValueFromCollection(ICollectionFieldListManager collection, string fieldName, int index, ModelingElementType modelingElementType, int ownerElementId, MessageKeys invalidMessageKey, int invalidMessageKeyMapId, MessageKeys undefinedMessageKey, int undefinedMessageKeyMapId)
        {
            IField field = collection.Field(fieldName);
            return ValidateReferencedElement(field.GetValue(index), modelingElementType, ownerElementId, invalidMessageKey, invalidMessageKeyMapId, undefinedMessageKey, undefinedMessageKeyMapId);
        }

        /// <summary>
        /// Reads a unitized field in the requested unit by swapping the field's working unit and
        /// then restoring it, so other readers of the same field keep their unit. The field must
        /// implement IUnitizedField or the cast throws.
        /// </summary>
        protected object GetValueFromCollection(ICollectionFieldListManager collection, string fieldName, int index, UnitConversionManager.UnitIndex unitIndex)
        {
            IUnitizedField field = (IUnitizedField)collection.Field(fieldName);
            UnitConversionManager.UnitIndex oldUnitIndex = field.WorkingUnitIndex;
            field.WorkingUnitIndex = unitIndex;
            object value = field.GetValue(index);
            field.WorkingUnitIndex = oldUnitIndex;
            return value;
        }

        /// <summary>
        /// Counts directed nodes as links too, so IsElementLink and IsElementDirectedNode both
        /// return true for a directed node, while IsElementNode is true only for plain nodes.
        /// </summary>
        protected bool IsElementLink(int domainElementID)
        {
            int domainElementTypeId = EngineInput.GetDomainElementTypeID(domainElementID);
            DomainElementType domainElementType = EngineInput.DomainDataSet.DomainDataSetType().DomainElementType(domainElementTypeId);
            return domainElementType.DomainElementShapeType() == DomainElementShapeType.Link ||
                   domainElementType.DomainElementShapeType() == DomainElementShapeType.DirectedNode;
        }

        protected bool IsElementNode(int domainElementID)
        {
            int domainElementTypeId = EngineInput.GetDomainElementTypeID(domainElementID);
            DomainElementType domainElementType = EngineInput.DomainDataSet.DomainDataSetType().DomainElementType(domainElementTypeId);
            return domainElementType.DomainElementShapeType() == DomainElementShapeType.Node;
        }

        protected bool IsElementDirectedNode(int domainElementID)
        {
            int domainElementTypeId = EngineInput.GetDomainElementTypeID(domainElementID);
            DomainElementType domainElementType = EngineInput.DomainDataSet.DomainDataSetType().DomainElementType(domainElementTypeId);
            return domainElementType.DomainElementShapeType() == DomainElementShapeType.DirectedNode;
        }


        /// <summary>
        /// Gives each directed node a consecutive pair of ids above BASE_ID: node 7 maps to
        /// 100000014 as its from id and 100000015 as its to id. The sum stays within int range only
        /// for ids up to 1,023,741,823.
        /// </summary>
        protected int FromIdForDirectedNodeId(int directedNodeId)
        {
            return BaseId + (2 * directedNodeId);
        }

        protected int ToIdForDirectedNodeId(int directedNodeId)
        {
            return FromIdForDirectedNodeId(directedNodeId) + 1;
        }

        protected IdahoPatternCalculator PatternCalculator
        {
            get { return m_patternCalculator; }
        }

        /// <summary>
        /// Created on first use; it holds the IUserNotification entries added by the Validation*
        /// methods and read by AfterLoadData.
        /// </summary>
        protected IList ValidationUserNotifications
        {
            get
            {
                if (m_validationUserNotifications == null)
                {
                    m_validationUserNotifications = new ArrayList();
                }
                return m_validationUserNotifications;
            }
        }
        /// <summary>
        /// Built once on first access and bound to the data set, the active scenario and SourceKey
        /// as error source. Later accesses reuse the same instance, including the one handed to the
        /// pattern calculator during construction.
        /// </summary>
        protected INumericalEngineInput EngineInput
        {
            get
            {
                if (m_numericalEngineInput == null)
                {
                    m_numericalEngineInput = new GenericNumericalEngineInput(DomainDataSet);
                    m_numericalEngineInput.SetActiveScenario(ScenarioId);
                    m_numericalEngineInput.SetErrorSource(SourceKey);
                }
                return m_numericalEngineInput;
            }
        }
        protected IDomainDataSet DomainDataSet
        {
            get { return m_domainDataSet; }
        }
        protected int ScenarioId
        {
            get { return m_scenarioId; }
        }
        /// <summary>
        /// en-US with the decimal separator explicitly set to a dot, which keeps the dot even when
        /// user overrides of the current culture apply; created once and cached.
        /// </summary>
        protected CultureInfo EnglishCultureInfo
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

        /// <summary>
        /// Set by the derived InitializePatternCalculator during construction and read through
        /// PatternCalculator.
        /// </summary>
        protected IdahoPatternCalculator m_patternCalculator;

        private int BaseId
        {
            get { return GenericInputAdapterBase.BASE_ID; }
        }
        private bool IsValidating
        {
            get { return m_isValidating; }
        }
        /// <summary>
        /// Offset for the synthetic directed-node id pairs.
        /// </summary>
        private const int BASE_ID = 100000000;
        private IList m_validationUserNotifications;

        private INumericalEngineInput m_numericalEngineInput;
        private IDomainDataSet m_domainDataSet;
        private int m_scenarioId;
        private bool m_isValidating;
        private CultureInfo m_englishCultureInfo;
    }
}
