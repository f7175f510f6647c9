/*
 * Defines the settings of the GSM Power vs Time measurement as driver attributes built through
 * AttributeFactory. Each of the seven attributes is read-write, persists on configure, is selected
 * by a GSMSignal index of 0, sits in the Pvt folder and gets its own DefaultStateChecker. The
 * numeric ones also carry a unit checker and a range checker. Measurement.CreateAttributes calls
 * this and then finds the measurement-enabled attribute by its tag, so that tag must stay in the
 * list.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Pvt.Internal
{
    using RFSigAn = NationalInstruments.InstrumentFramework.RFSigAn;

    /// <summary>
    /// Stateless, with a single entry point; nothing is cached between calls.
    /// </summary>
    internal static class MeasurementAttributes
    {
        /// <summary>
        /// Folder name shared by every attribute built here.
        /// </summary>
        private const string MeasurementFolder = @"Pvt";

        /// <summary>
        /// Builds a fresh list on each call. Averaging Type offers RMS 0, Log 1, Max 3 and Min 4,
        /// with a default of 0. Averaging Count defaults to 10 within 1 to int.MaxValue. RBW
        /// defaults to 500000 Hz across the full double range. Number of Analysis Threads defaults
        /// to 1 within 1 to 10.
        /// </summary>
        public static IEnumerable<RFSigAn.IDriverAttribute> CreateMeasurementAttributes()
        {
            // Insertion order is the order of the returned sequence; Measurement finds entries by
            // tag, not by position.
            var pvtAttributes = new List<RFSigAn.IDriverAttribute>();

            // Measurement Enabled
            pvtAttributes.Add((RFSigAn.IDriverAttribute)AttributeFactory.CreateMeasurementEnabledAttribute(AttributeAccess.ReadWrite, UpdateBehavior.ConfigurePersists, Measurement.MeasurementEnabledAttributeIdentifier, 4206601, new Dictionary<string, int>()
            {
                { "GSMSignal", 0 },
            } , true, false, Measurement.MeasurementName, nameof(AttributeTag.PVT_MeasurementEnabled), MeasurementFolder, new DefaultStateChecker(), true));

            // Averaging Enabled
            pvtAttributes.Add((RFSigAn.IDriverAttribute)AttributeFactory.CreateBooleanEnumAttribute(AttributeAccess.ReadWrite, UpdateBehavior.ConfigurePersists, 4206594, new Dictionary<string, int>()
            {
                { "GSMSignal", 0 },
            }, true,  false , "Averaging Enabled", nameof(AttributeTag.PVT_Averaging_Enabled), MeasurementFolder, new DefaultStateChecker(), false, true));

            // Averaging Type
            pvtAttributes.Add((RFSigAn.IDriverAttribute)AttributeFactory.CreateEnumAttribute<long>(AttributeAccess.ReadWrite, UpdateBehavior.ConfigurePersists, 4206596, new Dictionary<string, int>()
            {
                { "GSMSignal", 0 },
            }, true,  false , "Averaging Type", nameof(AttributeTag.PVT_Averaging_Type), MeasurementFolder, new DefaultStateChecker(), new Dictionary<long, string>
            {
                {0, "RMS" },
                {1, "Log" },
                {3, "Max" },
                {4, "Min" },
            }, 0, true, false));

            // Averaging Count
            pvtAttributes.Add((RFSigAn.IDriverAttribute)AttributeFactory.CreateIntegerAttribute(AttributeAccess.ReadWrite, UpdateBehavior.ConfigurePersists, 4206597, new Dictionary<string, int>()
            {
                { "GSMSignal", 0 },
            }, true,  false , "Averaging Count", nameof(AttributeTag.PVT_Averaging_Count), MeasurementFolder, new DefaultStateChecker(), 10, new DefaultMetricUnitsChecker(Units.None), new DefaultIntegerRangeChecker(1, int.MaxValue), true));

            // RBW
            pvtAttributes.Add((RFSigAn.IDriverAttribute)AttributeFactory.CreateDoubleAttribute(AttributeAccess.ReadWrite, UpdateBehavior.ConfigurePersists, 4206599, new Dictionary<string, int>()
            {
                { "GSMSignal", 0 },
            }, true,  false , "RBW", nameof(AttributeTag.PVT_RBW_Filter_Bandwidth), MeasurementFolder, new DefaultStateChecker(), 500000d, new DefaultMetricUnitsChecker(Units.Hertz), new DefaultDoubleRangeChecker(double.MinValue, double.MaxValue),new FrequencyFormatter(), true));

            // All Traces Enabled
            pvtAttributes.Add((RFSigAn.IDriverAttribute)AttributeFactory.CreateBooleanAttribute(AttributeAccess.ReadWrite, UpdateBehavior.ConfigurePersists, 4206601, new Dictionary<string, int>()
            {
                { "GSMSignal", 0 },
            }, true, false, "All Traces Enabled", nameof(AttributeTag.PVT_AllTracesEnabled), MeasurementFolder, new DefaultStateChecker(), true, true));

            // Number of Analysis Threads
            pvtAttributes.Add((RFSigAn.IDriverAttribute)AttributeFactory.CreateIntegerAttribute(AttributeAccess.ReadWrite, UpdateBehavior.ConfigurePersists, 4206602, new Dictionary<string, int>()
            {
                { "GSMSignal", 0 },
            }, true,  false , "Number of Analysis Threads", nameof(AttributeTag.PVT_NumberofAnalysisThreads), MeasurementFolder, new DefaultStateChecker(), 1, new DefaultMetricUnitsChecker(Units.None), new DefaultIntegerRangeChecker(1, 10), true));

            return pvtAttributes;
        }
    }
}
