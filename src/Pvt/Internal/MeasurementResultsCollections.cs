/*
 * Builds the read-only per-slot PVT result attributes for the Gsm mode. CreateResultsCollections
 * makes one repeated collection from a timeslot-count attribute bounded to 1 through 8 and a Slot
 * Index enum attribute. It hands over CreateSlotResultsInstance as the factory for each slot's
 * group. Each group holds five double results and a pass/fail status, all addressed by a selector
 * that places the slot index under GSMslotResult. Every attribute sits in the Slot folder and uses
 * a state checker built from the PVT measurement-enabled tag kept in a static field.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Pvt.Internal
{
    internal static class MeasurementResultsCollections
    {
        /// <summary>
        /// Returns a list with exactly one entry: the repeated collection that pairs the count
        /// attribute with the Slot Index attribute and builds each slot through
        /// CreateSlotResultsInstance.
        /// </summary>
        public static IEnumerable<IRepeatedAttributesCollection> CreateResultsCollections()
        {
            var results = new List<IRepeatedAttributesCollection>();

            // Read-only count, refreshed on driver calls and at results initialization and limited
            // by Range(1, 8). Its selector holds only GSMSignal, without the GSMResult and
            // GSMslotResult keys that the per-slot results add.
            var numberOfTimeslots = AttributeFactory.CreateIntegerCoercibleAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.OnDriverCall | UpdateBehavior.OnInitializationResults,
                4194319,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                true,
                "Number of Timeslots",
                AttributeTag.Results_NumberofTimeslots.ToString(),
                SlotMeasurementFolder,
                new MeasurementResultStateChecker(_measurementEnabledTag),
                1,
                new DefaultMetricUnitsChecker(Units.None),
                new Range(1, 8),
                true
            );

            // The Slot Index enum lists only the value 0, labelled "0". It updates at
            // initialization alone, not on driver calls like the count and the slot results.
            results.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(
                    numberOfTimeslots,
                    AttributeFactory.CreateEnumAttribute<long>(
                        AttributeAccess.ReadOnly,
                        UpdateBehavior.OnInitialization,
                        0,
                        new Dictionary<string, int> { { "GSMSignal", 0 } },
                        false,
                        true,
                        "Slot Index",
                        AttributeTag.PVT_Result_SlotIndex.ToString(),
                        SlotMeasurementFolder,
                        new MeasurementResultStateChecker(_measurementEnabledTag),
                        new Dictionary<long, string> { { 0, "0" } },
                        0,
                        true,
                        false
                        ),
                    CreateSlotResultsInstance
                )
            );

            return results;
        }

        /// <summary>
        /// Its signature matches the callback handed to the repeated collection: it receives the
        /// parent collection and a slot index, and returns a group holding that slot's attributes.
        /// </summary>
        public static IRepeatedAttributeGroup CreateSlotResultsInstance(IRepeatedAttributesCollection parent, int index)
        {
            var attributes = CreateSlotResults(index);
            // An empty list rather than null, so each slot group has no nested collections.
            var repeatedAttributesCollections = new List<IRepeatedAttributesCollection>(0);
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(attributes, repeatedAttributesCollections);
        }

        /// <summary>
        /// Builds six attributes in a fixed order: average power, burst width, maximum power,
        /// minimum power, burst threshold, then status. The identifiers 4206604 to 4206609 are the
        /// same for every slot and only the selector differs. For index 2, for example, each one
        /// reads with GSMSignal 0, GSMResult 0 and GSMslotResult 2.
        /// </summary>
        private static List<IDriverAttribute> CreateSlotResults(int index)
        {
            var attributes = new List<IDriverAttribute>();

            // Power results pass NaN, decibel units, a range checker open from negative to
            // positive infinity, and a log-units formatter. Maximum power, minimum power and burst
            // threshold repeat this pattern.
            attributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.OnDriverCall | UpdateBehavior.OnInitializationResults,
                4206604,
                new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 }, { "GSMslotResult", index } },
                true,
                true,
                "Average Power",
                AttributeTag.PVT_Results_Slot_AveragePower.ToString(),
                SlotMeasurementFolder,
                new MeasurementResultStateChecker(_measurementEnabledTag),
                double.NaN,
                new DefaultMetricUnitsChecker(Units.Decibel),
                new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                new LogUnitsFormatter(),
                true
                ));

            // Burst width differs only in units and formatting: seconds with a SecondsFormatter in
            // place of decibels with a log formatter.
            attributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.OnDriverCall | UpdateBehavior.OnInitializationResults,
                4206605,
                new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 }, { "GSMslotResult", index } },
                true,
                true,
                "Burst Width",
                AttributeTag.PVT_Results_Slot_BurstWidth.ToString(),
                SlotMeasurementFolder,
                new MeasurementResultStateChecker(_measurementEnabledTag),
                double.NaN,
                new DefaultMetricUnitsChecker(Units.Seconds),
                new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                new SecondsFormatter(),
                true
                ));

            attributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.OnDriverCall | UpdateBehavior.OnInitializationResults,
                4206606,
                new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 }, { "GSMslotResult", index } },
                true,
                true,
                "Maximum Power",
                AttributeTag.PVT_Results_Slot_MaximumPower.ToString(),
                SlotMeasurementFolder,
                new MeasurementResultStateChecker(_measurementEnabledTag),
                double.NaN,
                new DefaultMetricUnitsChecker(Units.Decibel),
                new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                new LogUnitsFormatter(),
                true
                ));

            attributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.OnDriverCall | UpdateBehavior.OnInitializationResults,
                4206607,
                new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 }, { "GSMslotResult", index } },
                true,
                true,
                "Minimum Power",
                AttributeTag.PVT_Results_Slot_MinimumPower.ToString(),
                SlotMeasurementFolder,
                new MeasurementResultStateChecker(_measurementEnabledTag),
                double.NaN,
                new DefaultMetricUnitsChecker(Units.Decibel),
                new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                new LogUnitsFormatter(),
                true
                ));

            attributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.OnDriverCall | UpdateBehavior.OnInitializationResults,
                4206608,
                new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 }, { "GSMslotResult", index } },
                true,
                true,
                "Burst Threshold",
                AttributeTag.PVT_Results_Slot_BurstThreshold.ToString(),
                SlotMeasurementFolder,
                new MeasurementResultStateChecker(_measurementEnabledTag),
                double.NaN,
                new DefaultMetricUnitsChecker(Units.Decibel),
                new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                new LogUnitsFormatter(),
                true
                ));

            // Status is an enum mapping 0 to "Fail" and 1 to "Pass", so a raw value of 1 shows as
            // Pass.
            attributes.Add(AttributeFactory.CreateEnumAttribute<long>(
                AttributeAccess.ReadOnly,
                UpdateBehavior.OnDriverCall | UpdateBehavior.OnInitializationResults,
                4206609,
                new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 }, { "GSMslotResult", index } },
                true,
                true,
                "Measurement Status",
                AttributeTag.PVT_Results_Slot_MeasurementStatus.ToString(),
                SlotMeasurementFolder,
                new MeasurementResultStateChecker(_measurementEnabledTag),
                new Dictionary<long, string> { { 0, "Fail" }, { 1, "Pass" } },
                0,
                true,
                false
                ));

            return attributes;
        }

        /// <summary>
        /// Folder shared by the count, the slot index and all six slot results.
        /// </summary>
        private const string SlotMeasurementFolder = "Slot";

        /// <summary>
        /// Tag of the PVT enable attribute; every MeasurementResultStateChecker in this class is
        /// built from it.
        /// </summary>
        private static readonly string _measurementEnabledTag = AttributeTag.PVT_MeasurementEnabled.ToString();
    }
}
