// Stand-in for the Syrofen framework's domain data set, which is not to be had: an in-memory data
// set with only the members that the loader, the engine input stand-in, the example and the tests call.
using System.Collections.Generic;
using Syrofen.Support.Support;
using Syrofen.Support.Units;

namespace Syrofen.Domain
{
    public enum DomainElementShapeType
    {
        Node,
        Link,
        DirectedNode
    }

    public enum ModelingElementType
    {
        BasePattern
    }

    public interface IDomainDataSet
    {
        DomainDataSetType DomainDataSetType();
        HmIDCollection ElementIDs(ModelingElementType modelingElementType);
        int DomainElementTypeID(int domainElementId);
        /// <summary>
        /// Throws KeyNotFoundException when the field is not set for that id.
        /// </summary>
        object FieldValue(int id, string fieldName);
        int CalculationOptionsID(int scenarioId, string engineName);
    }

    public class DomainElementType
    {
        public DomainElementType(DomainElementShapeType shapeType)
        {
            m_shapeType = shapeType;
        }

        public DomainElementShapeType DomainElementShapeType()
        {
            return m_shapeType;
        }

        private DomainElementShapeType m_shapeType;
    }

    public class DomainDataSetType
    {
        public DomainElementType DomainElementType(int domainElementTypeId)
        {
            return m_elementTypes[domainElementTypeId];
        }

        internal void Add(int domainElementTypeId, DomainElementType elementType)
        {
            m_elementTypes.Add(domainElementTypeId, elementType);
        }

        private Dictionary<int, DomainElementType> m_elementTypes = new Dictionary<int, DomainElementType>();
    }

    /// <summary>
    /// Ids are shared by domain elements, support elements and calculation options; all their
    /// values are kept in one table by id and field name.
    /// </summary>
    public class DomainDataSet : IDomainDataSet
    {
        public void AddElementType(int domainElementTypeId, DomainElementShapeType shapeType)
        {
            m_dataSetType.Add(domainElementTypeId, new DomainElementType(shapeType));
        }

        public void AddDomainElement(int id, int domainElementTypeId)
        {
            m_elementTypeIds.Add(id, domainElementTypeId);
        }

        public void AddSupportElement(int id, ModelingElementType modelingElementType)
        {
            m_supportElements.Add(id, modelingElementType);
        }

        public void SetFieldValue(int id, string fieldName, object value)
        {
            m_values[(id, fieldName)] = value;
        }

        public void SetCalculationOptions(int scenarioId, string engineName, int calculationOptionsId)
        {
            m_calculationOptionsIds[(scenarioId, engineName)] = calculationOptionsId;
        }

        public DomainDataSetType DomainDataSetType()
        {
            return m_dataSetType;
        }

        public HmIDCollection ElementIDs(ModelingElementType modelingElementType)
        {
            List<int> ids = new List<int>();
            foreach (KeyValuePair<int, ModelingElementType> supportElement in m_supportElements)
            {
                if (supportElement.Value == modelingElementType) ids.Add(supportElement.Key);
            }
            return new HmIDCollection(ids);
        }

        public int DomainElementTypeID(int domainElementId)
        {
            return m_elementTypeIds[domainElementId];
        }

        public object FieldValue(int id, string fieldName)
        {
            return m_values[(id, fieldName)];
        }

        public int CalculationOptionsID(int scenarioId, string engineName)
        {
            return m_calculationOptionsIds[(scenarioId, engineName)];
        }

        private DomainDataSetType m_dataSetType = new DomainDataSetType();
        private Dictionary<int, int> m_elementTypeIds = new Dictionary<int, int>();
        private Dictionary<int, ModelingElementType> m_supportElements = new Dictionary<int, ModelingElementType>();
        private Dictionary<(int, string), object> m_values = new Dictionary<(int, string), object>();
        private Dictionary<(int, string), int> m_calculationOptionsIds = new Dictionary<(int, string), int>();
    }

    public interface IField
    {
        object GetValue(int index);
    }

    public interface IUnitizedField : IField
    {
        UnitConversionManager.UnitIndex WorkingUnitIndex { get; set; }
    }

    public interface ICollectionFieldListManager
    {
        int Count { get; }
        IField Field(string fieldName);
    }

    /// <summary>
    /// A table of rows; each field is one shared object holding its column. Values are kept in one
    /// unit, so the working unit is only recorded.
    /// </summary>
    public class CollectionFieldListManager : ICollectionFieldListManager
    {
        public CollectionFieldListManager(params string[] fieldNames)
        {
            m_fieldNames = fieldNames;
            foreach (string fieldName in fieldNames)
            {
                m_fields.Add(fieldName, new CollectionField());
            }
        }

        public int Count
        {
            get { return m_rowCount; }
        }

        public IField Field(string fieldName)
        {
            return m_fields[fieldName];
        }

        public void AddRow(params object[] values)
        {
            for (int index = 0; index < m_fieldNames.Length; index++)
            {
                m_fields[m_fieldNames[index]].Values.Add(values[index]);
            }
            m_rowCount++;
        }

        private class CollectionField : IUnitizedField
        {
            public List<object> Values = new List<object>();
            public UnitConversionManager.UnitIndex WorkingUnitIndex { get; set; }

            public object GetValue(int index)
            {
                return Values[index];
            }
        }

        private string[] m_fieldNames;
        private Dictionary<string, CollectionField> m_fields = new Dictionary<string, CollectionField>();
        private int m_rowCount;
    }
}
