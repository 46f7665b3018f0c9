/*
 * Tests the helper services of InputAdapterBase through ServiceLoader, which exposes each
 * protected helper as a public method with fixed message keys and ids and BasePattern as the
 * element type. The first test covers element shapes, elevations, collection reads, directed-node
 * ids and the boundary-setting key. The second covers how invalid and missing references are
 * reported, and the third covers the zero comparisons. Problems found by the helpers are held
 * until AfterLoadData, which throws them together in one EngineFatalErrorException.
 */
using System.Linq;
using Syrofen.Calculations.Pressure.MSX.Loader;
using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Support.Units;
using Syrofen.Support.User;
using Xunit;

namespace Syrofen.Calculations.Pressure.MSX.Loader.Tests
{
    /// <summary>
    /// A small loader that hands on the services of its base classes.
    /// </summary>
    internal class ServiceLoader : InputAdapterBase
    {
        /// <summary>
        /// Uses scenario 1 with validation on, so the helpers record problems instead of throwing,
        /// and AfterLoadData throws them together.
        /// </summary>
        public ServiceLoader(IDomainDataSet dataSet) : base(dataSet, 1, true) { }

        /// <summary>
        /// Left empty because no test here samples a pattern.
        /// </summary>
        protected override void InitializePatternCalculator() { }
        protected override InputFileBase NewInputFile() { return new MSXInputFile(); }
        protected override string SourceKey { get { return "TestSource"; } }

        public bool IsValid(object element) { return IsValidElement(element, ModelingElementType.BasePattern); }
        public int ValidateReference(object element, int ownerId, bool warningOnly)
        {
            // The two message keys only label the outcome: the first marks an id that is no
            // BasePattern, the second a null reference; the test's null reference, raised with
            // warningOnly true, comes out as a warning.
            return ValidateReferencedElement(element, ModelingElementType.BasePattern, ownerId, MessageKeys.PatternDuplicateTimes, 1, MessageKeys.PatternNotEnoughPoints, 2, warningOnly);
        }
        public int ReferenceFromCollection(ICollectionFieldListManager collection, int index)
        {
            // Owner id 7 is the element a bad reference read from the collection is reported
            // against.
            return GetReferencedValueFromCollection(collection, "Pattern", index, ModelingElementType.BasePattern, 7, MessageKeys.PatternDuplicateTimes, 1, MessageKeys.PatternNotEnoughPoints, 2);
        }
        public void GreaterThanZero(double value, int ownerId) { ValidateGreaterThanZero(value, ownerId, MessageKeys.PatternFirstTimeIsZero, 3); }
        public void GreaterThanZero(float value, int ownerId) { ValidateGreaterThanZero(value, ownerId, MessageKeys.PatternFirstTimeIsZero, 3); }
        public void GreaterThanOrEqualToZero(double value, int ownerId) { ValidateGreaterThanOrEqualToZero(value, ownerId, MessageKeys.PatternFirstTimeIsZero, 3); }
        public bool IsLink(int id) { return IsElementLink(id); }
        public bool IsNode(int id) { return IsElementNode(id); }
        public bool IsDirectedNode(int id) { return IsElementDirectedNode(id); }
        public float[] Elevations(int nodeId, int directedNodeId, int tankId)
        {
            return new[] { GetNodeElevationInFeet(nodeId), GetDirectedNodeElevationInFeet(directedNodeId), GetBaseTankElevationInFeet(tankId) };
        }
        public object Value(ICollectionFieldListManager collection, string fieldName, int index) { return GetValueFromCollection(collection, fieldName, index); }
        public object ValueInFeet(ICollectionFieldListManager collection, string fieldName, int index)
        {
            return GetValueFromCollection(collection, fieldName, index, UnitConversionManager.UnitIndex.ElementFeet);
        }
        public int[] DirectedNodeIds(int directedNodeId) { return new[] { FromIdForDirectedNodeId(directedNodeId), ToIdForDirectedNodeId(directedNodeId) }; }
        public string Key(int snapShotId, int elementId, int type) { return KeyForUserDefinedBoundarySetting(snapShotId, elementId, type); }
    }

    public class GenericInputAdapterServicesTests
    {
        private static DomainDataSet NewDataSet()
        {
            DomainDataSet dataSet = TestData.NewDataSet(null);
            TestData.AddPattern(dataSet, 11, 1, PatternFormat.Stepwise, 1.0, 24, 1.0);
            dataSet.AddElementType(1, DomainElementShapeType.Node);
            dataSet.AddElementType(2, DomainElementShapeType.Link);
            dataSet.AddElementType(3, DomainElementShapeType.DirectedNode);
            dataSet.AddDomainElement(101, 1);
            dataSet.AddDomainElement(102, 2);
            dataSet.AddDomainElement(103, 3);
            return dataSet;
        }

        private static CollectionFieldListManager NewCollection()
        {
            CollectionFieldListManager collection = new CollectionFieldListManager("Diameter", "Pattern");
            collection.AddRow(6.0, 11);
            collection.AddRow(8.0, 99);
            return collection;
        }

        [Fact]
        public void Services_ReadShapesElevationsCollectionsAndIds()
        {
            DomainDataSet dataSet = NewDataSet();
            dataSet.SetFieldValue(101, "Physical_NodeElevation", 12.5);
            dataSet.SetFieldValue(103, "Physical_NodeElevation", 7.25);
            // Tank 104 is not added as a domain element; only its base elevation field is set.
            dataSet.SetFieldValue(104, "Physical_TankBaseElevation", 3.5);
            ServiceLoader loader = new ServiceLoader(dataSet);

            // Per these asserts, the directed node 103 counts as a link and as a directed node but
            // not as a node.
            Assert.Equal(new[] { false, true, true }, new[] { 101, 102, 103 }.Select(loader.IsLink));
            Assert.Equal(new[] { true, false, false }, new[] { 101, 102, 103 }.Select(loader.IsNode));
            Assert.Equal(new[] { false, false, true }, new[] { 101, 102, 103 }.Select(loader.IsDirectedNode));
            // Elevations are stored as doubles and come back as floats; 12.5, 7.25 and 3.5 are
            // exact in float, so equality holds.
            Assert.Equal(new[] { 12.5f, 7.25f, 3.5f }, loader.Elevations(101, 103, 104));
            Assert.Equal(8.0, loader.Value(NewCollection(), "Diameter", 1));
            // Asking for feet returns the stored 6.0 as it is.
            Assert.Equal(6.0, loader.ValueInFeet(NewCollection(), "Diameter", 0));
            // Row 0 refers to pattern 11, which exists, so its id comes back.
            Assert.Equal(11, loader.ReferenceFromCollection(NewCollection(), 0));
            Assert.Equal(new[] { 100000010, 100000011 }, loader.DirectedNodeIds(5));
            Assert.Equal("3_42_1", loader.Key(3, 42, 1));
            // Nothing invalid was reported above, so AfterLoadData returns without throwing.
            loader.AfterLoadData();
        }

        [Fact]
        public void ReferencedElements_ReportInvalidAndUndefinedAgainstTheRightElement()
        {
            ServiceLoader loader = new ServiceLoader(NewDataSet());

            // Neither null nor 99 is a valid element, because no pattern has id 99.
            Assert.Equal(new[] { true, false, false }, new object[] { 11, 99, null }.Select(loader.IsValid));
            Assert.Equal(11, loader.ValidateReference(11, 5, false));
            // Invalid or missing references return 0; with owner 0 the notification goes against
            // the referenced id 99, while the collection read two lines down reports against its
            // owner 7.
            Assert.Equal(0, loader.ValidateReference(99, 0, false));
            Assert.Equal(0, loader.ValidateReference(null, 5, true));
            Assert.Equal(0, loader.ReferenceFromCollection(NewCollection(), 1));

            // The three problems come out in the order they were raised, each with its own warning
            // flag.
            EngineFatalErrorException exception = Assert.Throws<EngineFatalErrorException>(() => loader.AfterLoadData());
            Assert.Equal(new[] { "False 99 PatternDuplicateTimes", "True 5 PatternNotEnoughPoints", "False 7 PatternDuplicateTimes" },
                exception.UserNotifications.Select(notification => notification.IsWarning + " " + notification.ElementId + " " + notification.MessageKey));
        }

        [Fact]
        public void GreaterThanChecks_AllowConversionToleranceAndReportZero()
        {
            ServiceLoader loader = new ServiceLoader(NewDataSet());

            loader.GreaterThanZero(1.0, 1);
            // Zero and -1.0f fail the strict check; -1e-13 passes the non-strict one as within
            // tolerance and -1.0 does not, giving failures for ids 2, 3 and 5.
            loader.GreaterThanZero(0.0, 2);
            loader.GreaterThanZero(-1.0f, 3);
            loader.GreaterThanOrEqualToZero(-1e-13, 4);
            loader.GreaterThanOrEqualToZero(-1.0, 5);

            EngineFatalErrorException exception = Assert.Throws<EngineFatalErrorException>(() => loader.AfterLoadData());
            Assert.Equal(new[] { 2, 3, 5 }, exception.UserNotifications.Select(notification => notification.ElementId));
        }
    }
}
