/*
 * Builds the ModAcc measurement's attribute descriptors through the statically imported attribute
 * factory and returns them as one list. Every descriptor is read-write and resettable, filed under
 * the same folder, tagged from its attribute tag, and bound to the same single-selector map.
 */
using System.Collections.Generic;
using static NationalInstruments.InstrumentFramework.RFmx.RFSigAn.AttributeFactory;

using AttributeAccess = NationalInstruments.InstrumentFramework.RFmx.AttributeAccess;
using UpdateBehavior = NationalInstruments.InstrumentFramework.RFmx.RFSigAn.UpdateBehavior;
using Units = NationalInstruments.InstrumentFramework.RFmx.Units;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.ModAcc.Internal
{
    static class MeasurementAttributes
    {
        private const string MeasurementFolder = "ModAcc";

        /// <summary>
        /// An expression-bodied property, so each read builds a new dictionary and no two
        /// attributes share a map instance. The map's only entry is the selector name "GSMSignal"
        /// at index 0.
        /// </summary>
        private static IDictionary<string, int> definedOnSelectorNamesToSelectorIndices =>
            new Dictionary<string, int> { { "GSMSignal", 0 } };

        public static IEnumerable<InstrumentFramework.RFSigAn.IDriverAttribute> CreateMeasurementAttributes()
        {
            // Attributes are added in a fixed order, and callers see them in that order. A new
            // list is built on every call.
            var attributes = new List<InstrumentFramework.RFSigAn.IDriverAttribute>();

            #region Custom Attributes

            // The measurement-enabled attribute takes its identifier and name from the Measurement
            // type rather than from literal strings.
            attributes.Add(CreateMeasurementEnabledAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Resettable, Measurement.MeasurementEnabledAttributeIdentifier,
                4198406, definedOnSelectorNamesToSelectorIndices, true, false, Measurement.MeasurementName,
                AttributeTag.ModAcc_MeasurementEnabled.ToString(), MeasurementFolder, new RFSigAn.DefaultStateChecker(), true));

            attributes.Add(CreateBooleanEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Resettable, 4198402, definedOnSelectorNamesToSelectorIndices, true, false,
                "Averaging Enabled", AttributeTag.ModAcc_Averaging_Enabled.ToString(), MeasurementFolder, new RFSigAn.DefaultStateChecker(), false, true));

            // 10 sits where the range-checked integer value goes, and the range checker allows 1
            // up to int.MaxValue (2147483647); the value is unitless.
            attributes.Add(CreateIntegerAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Resettable, 4198404, definedOnSelectorNamesToSelectorIndices, true, false,
                "Averaging Count", AttributeTag.ModAcc_Averaging_Count.ToString(), MeasurementFolder, new RFSigAn.DefaultStateChecker(), 10, new RFSigAn.DefaultMetricUnitsChecker(Units.None), new RFSigAn.DefaultIntegerRangeChecker(1, 2147483647), true));

            attributes.Add(CreateBooleanEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Resettable, 4198405, definedOnSelectorNamesToSelectorIndices, true, false,
                "Droop Compensation Enabled", AttributeTag.ModAcc_DroopCompensationEnabled.ToString(), MeasurementFolder, new RFSigAn.DefaultStateChecker(), false, true));

            attributes.Add(CreateBooleanAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Resettable, 4198406, definedOnSelectorNamesToSelectorIndices, true, false,
                "All Traces Enabled", AttributeTag.ModAcc_AllTracesEnabled.ToString(), MeasurementFolder, new RFSigAn.DefaultStateChecker(), true, true));

            // Same shape as the averaging count, but the range checker caps the value at 10, with
            // 1 in the value position.
            attributes.Add(CreateIntegerAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Resettable, 4198407, definedOnSelectorNamesToSelectorIndices, true, false,
                "Number of Analysis Threads", AttributeTag.ModAcc_NumberofAnalysisThreads.ToString(), MeasurementFolder, new RFSigAn.DefaultStateChecker(), 1, new RFSigAn.DefaultMetricUnitsChecker(Units.None), new RFSigAn.DefaultIntegerRangeChecker(1, 10), true));

            #endregion

            // The list is returned typed as IEnumerable, so callers only enumerate it.
            return attributes;
        }
    }
}
