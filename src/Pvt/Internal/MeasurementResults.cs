/*
 * Defines the single result attribute of the GSM Power vs Time measurement. It is a read-only
 * pass/fail Measurement Status (0 Fail, 1 Pass, default 0), selected by GSMSignal and GSMResult
 * indexes of 0.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Pvt.Internal
{
    using RFSigAn = NationalInstruments.InstrumentFramework.RFSigAn;

    internal sealed class MeasurementResults
    {
        private static readonly string _measurementFolder = @"Pvt";

        /// <summary>
        /// Passed to the status result's state checker so it can refer to the measurement-enabled
        /// attribute by tag.
        /// </summary>
        private static readonly string _measurementEnabledTag = AttributeTag.PVT_MeasurementEnabled.ToString();

        /// <summary>
        /// Builds a new list on each call.
        /// </summary>
        public static IEnumerable<RFSigAn.IDriverAttribute> CreateMeasurementResults()
        {
            var results = new List<RFSigAn.IDriverAttribute>();

            // Measurement Status
            results.Add((RFSigAn.IDriverAttribute)AttributeFactory.CreateEnumAttribute<long>(AttributeAccess.Read, UpdateBehavior.ConfigurePersists, 4206603, new Dictionary<string, int>()
            {
                { "GSMSignal", 0 },
                { "GSMResult", 0 },
            }, true, true, "Measurement Status", nameof(AttributeTag.PVT_Results_MeasurementStatus), _measurementFolder, new MeasurementResultStateChecker(_measurementEnabledTag), new Dictionary<long, string>
            {
                { 0, "Fail" },
                { 1, "Pass" },
            }, 0, true, false));

            return results;
        }
    }
}
