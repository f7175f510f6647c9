/*
 * Builds the ORFS settings for the GSM signal, creating each one through AttributeFactory with
 * read-write access, unknown update behavior and the shared ORFS folder. Every entry carries a
 * scope map of GSMSignal to 0, a driver identifier, a display name, a tag name, a state checker
 * and a starting value. The enabled attribute reuses the identifier and name that Measurement
 * exposes, and its tag matches the one Measurement.CreateAttributes searches for afterwards.
 * Numeric settings also get unit and range checkers. The two carrier RBW settings use
 * MeasurementTypeStateChecker lists that name which measurement types they belong to.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;
namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Orfs.Internal
{
    internal static class MeasurementAttributes
    {
        /// <summary>
        /// Folder name given to every attribute below, so they are grouped together.
        /// </summary>
        private const string MeasurementFolder = "ORFS";

        public static IEnumerable<IDriverAttribute> CreateMeasurementAttributes()
        {
            // Attributes keep the order in which they are added here, and the caller receives that
            // order unchanged.
            var attributes = new List<IDriverAttribute>();

            // Takes its identifier and name from Measurement instead of literals, so the attribute
            // stays consistent with Measurement.MeasurementEnabledAttributeIdentifier and
            // Measurement.MeasurementName.
            attributes.Add(AttributeFactory.CreateMeasurementEnabledAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                Measurement.MeasurementEnabledAttributeIdentifier,
                4202516,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                Measurement.MeasurementName,
                AttributeTag.ORFS_MeasurementEnabled.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                true));

            attributes.Add(AttributeFactory.CreateBooleanEnumAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202498,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Averaging Enabled",
                AttributeTag.ORFS_Averaging_Enabled.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                false,
                true));

            // Offers RMS (0) and Log (1); the 1L after the choice map makes Log the starting
            // value.
            attributes.Add(AttributeFactory.CreateEnumAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202499,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Averaging Type",
                AttributeTag.ORFS_Averaging_Type.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                new Dictionary<long, string> { { 0, "RMS" }, { 1, "Log" } },
                1L,
                true,
                false));

            // Starts at 10 and is unitless. The range checker admits 1 through int.MaxValue, so 0
            // or a negative count is rejected.
            attributes.Add(AttributeFactory.CreateIntegerAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202500,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Averaging Count",
                AttributeTag.ORFS_Averaging_Count.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                10,
                new DefaultMetricUnitsChecker(Units.Unitless),
                new DefaultIntegerRangeChecker(1, int.MaxValue),
                true));

            // This is one of the data-capture tags Measurement lists. The starting value 0 selects
            // Modulation and Switching, which both carrier RBW state checkers below include.
            attributes.Add(AttributeFactory.CreateEnumAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202501,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Measurement Type",
                AttributeTag.ORFS_MeasurementType.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                new Dictionary<long, string>
                {
                    { 0, "Modulation and Switching" },
                    { 1, "Modulation" },
                    { 2, "Switching" }
                },
                0L,
                true,
                false));

            // Offers Standard, Short and Custom, starting at 0, which is Standard.
            attributes.Add(AttributeFactory.CreateEnumAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202503,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Offset Frequency Mode",
                AttributeTag.ORFS_OffsetFrequencyMode.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                new Dictionary<long, string>
                {
                    { 0, "Standard" },
                    { 1, "Short" },
                    { 2, "Custom" }
                },
                0L,
                true,
                false));

            // Percentage from 0 to 100 that starts at 50. Together with Stop, which starts at 90,
            // the default evaluation window runs from 50% to 90%.
            attributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202513,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Start",
                AttributeTag.ORFS_EvaluationSymbols_Start.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                50,
                new DefaultMetricUnitsChecker(Units.Percent),
                new DefaultDoubleRangeChecker(0, 100),
                new PercentageFormatter(),
                true));

            // Boolean enum setting, governed by the default state checker like most entries.
            attributes.Add(AttributeFactory.CreateBooleanEnumAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202514,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Include TSC",
                AttributeTag.ORFS_EvaluationSymbols_IncludeTSC.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                false,
                true));

            // Same units, range and formatter as Start, but it starts at 90.
            attributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202515,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Stop",
                AttributeTag.ORFS_EvaluationSymbols_Stop.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                90,
                new DefaultMetricUnitsChecker(Units.Percent),
                new DefaultDoubleRangeChecker(0, 100),
                new PercentageFormatter(),
                true));

            // Offers Offset (0) and Offset and Carrier (1), starting at Offset.
            attributes.Add(AttributeFactory.CreateEnumAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202532,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Scope",
                AttributeTag.ORFS_EvaluationSymbols_Scope.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                new Dictionary<long, string>
                {
                    { 0, "Offset" },
                    { 1, "Offset and Carrier" }
                },
                0L,
                true,
                false));

            // Its availability follows SpectralNoiseCompensationStateChecker instead of the
            // default checker used by most other settings.
            attributes.Add(AttributeFactory.CreateBooleanAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202502,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Noise Compensation Enabled",
                AttributeTag.ORFS_NoiseCompensationEnabled.ToString(),
                MeasurementFolder,
                new SpectralNoiseCompensationStateChecker(),
                false,
                true));

            // Plain boolean attribute, unlike the boolean enum settings above.
            attributes.Add(AttributeFactory.CreateBooleanAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202516,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "All Traces Enabled",
                AttributeTag.ORFS_AllTracesEnabled.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                true,
                true));

            // Starts at 1 thread; the range checker allows 1 to 10, so for example 11 is rejected.
            attributes.Add(AttributeFactory.CreateIntegerAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202517,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Number of Analysis Threads",
                AttributeTag.ORFS_NumberofAnalysisThreads.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                1,
                new DefaultMetricUnitsChecker(Units.Unitless),
                new DefaultIntegerRangeChecker(1, 10),
                true));

            // Starts at 30000 Hz (30 kHz) and is checked from 1000 Hz to 5E6 Hz (5 MHz). Its state
            // checker lists Modulation and ModulationAndSwitching.
            attributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202507,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Carrier RBW",
                AttributeTag.ORFS_Modulation_CarrierRBW.ToString(),
                MeasurementFolder,
                new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Modulation, MeasurementType.ModulationAndSwitching }),
                30000,
                new DefaultMetricUnitsChecker(Units.Hertz),
                new DefaultDoubleRangeChecker(1000, 5E6),
                new FrequencyFormatter(),
                true));

            // Shares the display name Carrier RBW with the modulation setting but has its own tag
            // and identifier. It starts ten times higher, at 300000 Hz (300 kHz), within the same
            // 1 kHz to 5 MHz range, and its checker lists Switching and ModulationAndSwitching.
            attributes.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Unknown,
                4202510,
                new Dictionary<string, int> { { "GSMSignal", 0 } },
                true,
                false,
                "Carrier RBW",
                AttributeTag.ORFS_Switching_CarrierRBW.ToString(),
                MeasurementFolder,
                new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Switching, MeasurementType.ModulationAndSwitching }),
                300000,
                new DefaultMetricUnitsChecker(Units.Hertz),
                new DefaultDoubleRangeChecker(1000, 5E6),
                new FrequencyFormatter(),
                true));

            // Returns the list as-is; Measurement.CreateAttributes searches it by tag for the
            // enabled attribute.
            return attributes;
        }
    }
}
