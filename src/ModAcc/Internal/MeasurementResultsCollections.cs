/*
 * Describes the per-timeslot result attributes of the GSM ModAcc measurement as one repeated
 * collection. CreateResultsCollections builds a collection whose size comes from a read-only
 * timeslot count attribute and whose elements are made on demand through
 * CreateSlotResultsInstance. That callback passes the element index into CreateSlotResults, which
 * puts it into the selector of a Detected TSC attribute, so each group reads the result of its own
 * slot. All attributes here are read-only and are gated by a state checker on the ModAcc
 * measurement-enabled tag.
 */
using System.Collections.Generic;

using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.ModAcc.Internal
{
    internal static class MeasurementResultsCollections
    {
        /// <summary>
        /// Tag of the ModAcc measurement-enabled attribute; every result attribute below builds its
        /// own MeasurementResultStateChecker from it, so all of them share one enabling condition.
        /// </summary>
        private static readonly string _measurementEnabledTag = AttributeTag.ModAcc_MeasurementEnabled.ToString();
        private const string SlotMeasurementFolder = "Slot";

        /// <summary>
        /// Initializes and returns a list of IRepeatedAttributeCollections for results
        /// </summary>
        public static IEnumerable<IRepeatedAttributesCollection> CreateResultsCollections()
        {
            var collections = new List<IRepeatedAttributesCollection>();

            // The first attribute is the count that sizes the collection, limited to the range 1
            // to 8 and refreshed on create, before set and on get. The second is the Slot Index
            // enum, whose only listed value is 0 and which is never refreshed. The delegate builds
            // one group per index.
            collections.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(
                AttributeFactory.CreateIntegerCoercibleAttribute(
                    AttributeAccess.ReadOnly,
                    UpdateBehavior.RefreshOnCreate | UpdateBehavior.RefreshBeforeSet | UpdateBehavior.RefreshOnGet,
                    4194319,
                    new Dictionary<string, int> { { Gsm.Internal.Constants.SignalSpecifier, 0 } },
                    true, true,
                    "Number of Timeslots",
                    AttributeTag.Results_NumberofTimeslots.ToString(),
                    SlotMeasurementFolder,
                    new MeasurementResultStateChecker(_measurementEnabledTag),
                    1,
                    new DefaultMetricUnitsChecker(Units.None),
                    new Range(1, 8),
                    // The number of slots is dynamic, this is not reconfigurable.
                    true),
                AttributeFactory.CreateEnumAttribute(
                    AttributeAccess.ReadOnly,
                    UpdateBehavior.NoUpdate,
                    0,
                    new Dictionary<string, int> { { Gsm.Internal.Constants.SignalSpecifier, 0 } },
                    false, 
                    true, 
                    "Slot Index", 
                    AttributeTag.ModAcc_Result_SlotIndex.ToString(),
                    SlotMeasurementFolder, 
                    new MeasurementResultStateChecker(_measurementEnabledTag), 
                    new Dictionary<long, string> { { 0, "0" } },
                    0, 
                    true, 
                    false), 
                new RepeatedAttributesCollectionFactory.CreateInstanceDelegate(CreateSlotResultsInstance)));

            return collections;
        }

        /// <summary>
        /// Used by instrument framework to create an IRepeatedAttributeGroup; creates an instance of a group, that contains nested results attributes and inner collections
        /// </summary>
        public static IRepeatedAttributeGroup CreateSlotResultsInstance(IRepeatedAttributesCollection parent, int index)
        {
            // The framework passes the element index, so for index 3 the Detected TSC selector
            // becomes GSMSignal 0, GSMResult 0, GSMslotResult 3.
            var slotResults = CreateSlotResults(index);
            // A slot group holds no nested collections, so an empty list with zero capacity is
            // passed as its inner collections.
            var emptyInnerColletions = new List<IRepeatedAttributesCollection>(0);
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(slotResults, emptyInnerColletions);
        }

        private static List<IDriverAttribute> CreateSlotResults(int index)
        {
            var slotResults = new List<IDriverAttribute>();

            // Detected TSC maps -1 to Unknown and 0 through 7 to TSC0 through TSC7, and -1 is also
            // the value passed as its default.
            slotResults.Add(AttributeFactory.CreateEnumAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.RefreshOnCreate | UpdateBehavior.RefreshBeforeSet | UpdateBehavior.RefreshOnGet,
                4198433,
                new Dictionary<string, int>
                    {
                        { Gsm.Internal.Constants.SignalSpecifier, 0 },
                        { "GSMResult", 0 },
                        { "GSMslotResult", index } },
                true, 
                true, 
                "Detected TSC", 
                AttributeTag.ModAcc_Results_DetectedTSC.ToString(),
                SlotMeasurementFolder, 
                new MeasurementResultStateChecker(_measurementEnabledTag), 
                new Dictionary<long, string>
                    {
                        { -1, "Unknown" },
                        { 0, "TSC0" },
                        { 1, "TSC1" },
                        { 2, "TSC2" },
                        { 3, "TSC3" },
                        { 4, "TSC4" },
                        { 5, "TSC5" },
                        { 6, "TSC6" },
                        { 7, "TSC7" }
                    },
                -1,
                true,
                false));

            return slotResults;
        }
    }
}
