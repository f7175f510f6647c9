/*
 * Defines the configuration attributes for the offsets of two parallel groups, modulation and
 * switching, in the form of repeated collections. CreateRepeatedAttributesCollections joins one
 * collection from each group. Each collection is built from a whole-signal "Number of Offsets"
 * count attribute, an "Offset Index" enum attribute, and a delegate to CreateModulationInstance or
 * CreateSwitchingInstance. Calling that delegate with an index gives the attribute group for one
 * offset. The two groups differ only in attribute identifiers, tags, folder, selector key and the
 * measurement types their state checkers accept. No state is shared between calls: each method
 * builds new checkers and lists.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Orfs.Internal
{
    /// <summary>
    /// Holds only constants and static factory methods, so every call returns newly built
    /// definitions.
    /// </summary>
    internal static class MeasurementRepeatedAttributesCollections
    {
        /// <summary>
        /// The collection and per-offset methods of a group use the same constant, so a group's
        /// count, index and per-offset attributes all sit in one folder.
        /// </summary>
        private const string ModulationFolder = "Modulation Settings";
        private const string SwitchingFolder = "Switching Settings";

        /// <summary>
        /// Modulation is added before switching, so the returned sequence holds exactly two
        /// collections in that order.
        /// </summary>
        public static IEnumerable<IRepeatedAttributesCollection> CreateRepeatedAttributesCollections()
        {
            List<IRepeatedAttributesCollection> allRepeatedAttributesCollection = new List<IRepeatedAttributesCollection>();
            allRepeatedAttributesCollection.AddRange(CreateModulationRepeatedAttributesGroup());
            allRepeatedAttributesCollection.AddRange(CreateSwitchingRepeatedAttributesGroup());
            return allRepeatedAttributesCollection;
        }

        /// <summary>
        /// Serves as the per-offset delegate for the modulation collection, and index becomes the
        /// offset selector value. The group it returns holds two attributes and an empty list of
        /// nested collections, so offsets have no repeats of their own.
        /// </summary>
        public static IRepeatedAttributeGroup CreateModulationInstance(IRepeatedAttributesCollection parent, int index)
        {
            List<IDriverAttribute> driverAttributes = CreateModulationAttributes(index);
            List<IRepeatedAttributesCollection> repeatedAttributesCollections = new List<IRepeatedAttributesCollection>(0);
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(driverAttributes, repeatedAttributesCollections);
        }

        /// <summary>
        /// Switching counterpart of CreateModulationInstance, building attributes keyed by
        /// "GSMSwitchingoffset" instead.
        /// </summary>
        public static IRepeatedAttributeGroup CreateSwitchingInstance(IRepeatedAttributesCollection parent, int index)
        {
            List<IDriverAttribute> driverAttributes = CreateSwitchingAttributes(index);
            List<IRepeatedAttributesCollection> repeatedAttributesCollections = new List<IRepeatedAttributesCollection>(0);
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(driverAttributes, repeatedAttributesCollections);
        }

        /// <summary>
        /// Returns a list holding the single modulation collection.
        /// </summary>
        private static List<IRepeatedAttributesCollection> CreateModulationRepeatedAttributesGroup()
        {
            // The measurement-type checker accepts Modulation and ModulationAndSwitching. Both the
            // count and the index attribute share this one wrapped checker instance.
            OffsetFrequencyModeStateChecker sc = new OffsetFrequencyModeStateChecker(new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Modulation, MeasurementType.ModulationAndSwitching }));
            List<IRepeatedAttributesCollection> all_repeated_attributes_collection = new List<IRepeatedAttributesCollection>();
            // The count attribute (4202525) is keyed only by "GSMSignal" 0 because it describes
            // the whole signal, and its Range accepts any int. The index attribute offers a single
            // choice, 0 shown as "0". MeasurementResults uses the same identifier 4202525 as the
            // count behind the modulation offset-frequency result array.
            all_repeated_attributes_collection.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(
                RFSigAn.AttributeFactory.CreateIntegerCoercibleAttribute(
                        AttributeAccess.OutputOnly, UpdateBehavior.UpdateAfterCommit, 4202525,
                        new Dictionary<string, int> { { "GSMSignal", 0 } },
                        true, false, "Number of Offsets", AttributeTag.ORFS_Modulation_NumberofOffsets.ToString(), ModulationFolder, sc, 0, new DefaultMetricUnitsChecker(Units.None), new Range(int.MinValue, int.MaxValue), true),
                RFSigAn.AttributeFactory.CreateEnumAttribute<long>(AttributeAccessBehavior.MonitorModeReadOnly, UpdateBehavior.UpdateBetweenConfigurations, 0, new Dictionary<string, int> { { "GSMSignal", 0 } }, false, false, "Offset Index", AttributeTag.ORFS_Modulation_OffsetIndex.ToString(), ModulationFolder, sc, new Dictionary<long, string> { { 0, @"0" } }, 0, true, false),
                new RepeatedAttributesCollectionFactory.CreateInstanceDelegate(CreateModulationInstance)));
            return all_repeated_attributes_collection;
        }

        /// <summary>
        /// For index 2, both attributes get the selector { "GSMSignal": 0, "GSMModoffset": 2 }, so
        /// each offset addresses its own element.
        /// </summary>
        private static List<IDriverAttribute> CreateModulationAttributes(int index)
        {
            OffsetFrequencyModeStateChecker sc = new OffsetFrequencyModeStateChecker(new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Modulation, MeasurementType.ModulationAndSwitching }));
            List<IDriverAttribute> all_attributes = new List<IDriverAttribute>();

            // Offset Frequency is gated by the offset-frequency-mode wrapper and bounded by the
            // finite double.MinValue and double.MaxValue.
            all_attributes.Add(RFSigAn.AttributeFactory.CreateFloatAttribute(
                AttributeAccess.OutputOnly, UpdateBehavior.UpdateAfterCommit, 4202526,
                new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMModoffset", index } },
                true, false, "Offset Frequency", AttributeTag.ORFS_Modulation_OffsetFrequency.ToString(), ModulationFolder, sc, 0, new DefaultMetricUnitsChecker(Units.Hertz), new DefaultDoubleRangeChecker(double.MinValue, double.MaxValue), new FrequencyFormatter(), true));

            // Offset RBW takes a bare measurement-type checker without the offset-frequency-mode
            // wrapper, is OutputAndMonitor rather than OutputOnly, and has infinite bounds.
            all_attributes.Add(RFSigAn.AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.OutputAndMonitor, UpdateBehavior.UpdateAfterCommit, 4202527,
                new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMModoffset", index } },
                true, false, "Offset RBW", AttributeTag.ORFS_Modulation_OffsetRBW.ToString(), ModulationFolder, new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Modulation, MeasurementType.ModulationAndSwitching }), 0, new DefaultMetricUnitsChecker(Units.Hertz), new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity), new FrequencyFormatter(), true));
            return all_attributes;
        }

        /// <summary>
        /// Mirrors the modulation collection, with Switching in place of Modulation in the checker,
        /// count identifier 4202528, the switching tags and folder, and CreateSwitchingInstance as
        /// the delegate.
        /// </summary>
        private static List<IRepeatedAttributesCollection> CreateSwitchingRepeatedAttributesGroup()
        {
            OffsetFrequencyModeStateChecker sc = new OffsetFrequencyModeStateChecker(new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Switching, MeasurementType.ModulationAndSwitching }));
            List<IRepeatedAttributesCollection> all_repeated_attributes_collection = new List<IRepeatedAttributesCollection>();
            all_repeated_attributes_collection.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(
                RFSigAn.AttributeFactory.CreateIntegerCoercibleAttribute(
                        AttributeAccess.OutputOnly, UpdateBehavior.UpdateAfterCommit, 4202528,
                        new Dictionary<string, int> { { "GSMSignal", 0 } },
                        true, false, "Number of Offsets", AttributeTag.ORFS_Switching_NumberofOffsets.ToString(), SwitchingFolder, sc, 0, new DefaultMetricUnitsChecker(Units.None), new Range(int.MinValue, int.MaxValue), true),
                RFSigAn.AttributeFactory.CreateEnumAttribute<long>(AttributeAccessBehavior.MonitorModeReadOnly, UpdateBehavior.UpdateBetweenConfigurations, 0, new Dictionary<string, int> { { "GSMSignal", 0 } }, false, false, "Offset Index", AttributeTag.ORFS_Switching_OffsetIndex.ToString(), SwitchingFolder, sc, new Dictionary<long, string> { { 0, @"0" } }, 0, true, false),
                new RepeatedAttributesCollectionFactory.CreateInstanceDelegate(CreateSwitchingInstance)));
            return all_repeated_attributes_collection;
        }

        /// <summary>
        /// Identical in shape to CreateModulationAttributes, but the selector key is
        /// "GSMSwitchingoffset".
        /// </summary>
        private static List<IDriverAttribute> CreateSwitchingAttributes(int index)
        {
            OffsetFrequencyModeStateChecker sc = new OffsetFrequencyModeStateChecker(new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Switching, MeasurementType.ModulationAndSwitching }));
            List<IDriverAttribute> all_attributes = new List<IDriverAttribute>();

            // Identifier 4202529 is also read by the switching offset-frequency result array in
            // MeasurementResults.
            all_attributes.Add(RFSigAn.AttributeFactory.CreateFloatAttribute(
                    AttributeAccess.OutputOnly, UpdateBehavior.UpdateAfterCommit, 4202529,
                    new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMSwitchingoffset", index } },
                    true, false, "Offset Frequency", AttributeTag.ORFS_Switching_OffsetFrequency.ToString(), SwitchingFolder, sc, 0, new DefaultMetricUnitsChecker(Units.Hertz), new DefaultDoubleRangeChecker(double.MinValue, double.MaxValue), new FrequencyFormatter(), true));

            // As in the modulation group, RBW skips the offset-frequency-mode wrapper that Offset
            // Frequency uses.
            all_attributes.Add(RFSigAn.AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.OutputAndMonitor, UpdateBehavior.UpdateAfterCommit, 4202530,
                new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMSwitchingoffset", index } },
                true, false, "Offset RBW", AttributeTag.ORFS_Switching_OffsetRBW.ToString(), SwitchingFolder, new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Switching, MeasurementType.ModulationAndSwitching }), 0, new DefaultMetricUnitsChecker(Units.Hertz), new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity), new FrequencyFormatter(), true));
            return all_attributes;
        }
    }
}
