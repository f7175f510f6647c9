/*
 * Builds the ORFS result attributes: two scalar carrier powers, then for each of modulation and
 * switching an offset-frequency array and four power arrays (lower/upper, relative/absolute). Each
 * attribute's visibility is a VisibilityStateChecker made from several checkers. Every result
 * depends on the measurement-enabled tag and on the measurement type. The array results also
 * depend on their group's "Number of Offsets" tag. The offset-frequency arrays read the same
 * per-offset identifiers and count identifiers that MeasurementRepeatedAttributesCollections
 * defines for configuration.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Gsm.Resources;
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Orfs.Internal
{
    /// <summary>
    /// Has only static members and is used through CreateMeasurementResults.
    /// </summary>
    internal sealed class MeasurementResults
    {
        /// <summary>
        /// The folder names come from resources. Carrier powers go in the ORFS folder and arrays in
        /// their group's folder.
        /// </summary>
        private static readonly string _measurementFolder = Strings.Orfs;
        private static readonly string _modulationFolder = Strings.Modulation;
        private static readonly string _switchingFolder = Strings.Switching;

        /// <summary>
        /// The tags are converted to strings once, when the type is initialized, and reused by
        /// every checker built later.
        /// </summary>
        private static readonly string _measurementEnabledTag = AttributeTag.ORFS_MeasurementEnabled.ToString();
        private static readonly string _modulationNumberofOffsetsTag = AttributeTag.ORFS_Modulation_NumberofOffsets.ToString();
        private static readonly string _switchingNumberofOffsetsTag = AttributeTag.ORFS_Switching_NumberofOffsets.ToString();

        /// <summary>
        /// Each call builds new checkers and a new list, so results from separate calls share no
        /// checker instances.
        /// </summary>
        public static IEnumerable<IDriverAttribute> CreateMeasurementResults()
        {
            // A single instance is shared by every visibility checker built in this call.
            MeasurementResultStateChecker measurementEnabledStateChecker = new MeasurementResultStateChecker(_measurementEnabledTag);
            // All five modulation arrays share this checker, which also depends on the modulation
            // count tag. Changing it changes the visibility of all five.
            VisibilityStateChecker modulationVisibilitySC = new VisibilityStateChecker(new List<IStateChecker> { measurementEnabledStateChecker, new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Modulation, MeasurementType.ModulationAndSwitching }), new CountAttributeBasedVisibilityStateChecker(_modulationNumberofOffsetsTag) });
            // Same as the modulation checker, but with Switching in place of Modulation and the
            // switching count tag.
            VisibilityStateChecker switchingVisibilitySC = new VisibilityStateChecker(new List<IStateChecker> { measurementEnabledStateChecker, new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Switching, MeasurementType.ModulationAndSwitching }), new CountAttributeBasedVisibilityStateChecker(_switchingNumberofOffsetsTag) });

            // Carrier powers leave out the count checker and depend only on enabled state and
            // measurement type. Each offset-frequency array starts at selector index 0, defaults
            // to an empty array, and names its repeat key and count identifier (4202525 or
            // 4202528) with "GSMSignal" 0. Relative powers use DbRelativeToWholeModRms and
            // absolute powers use Dbm.
            List<IDriverAttribute> attributes = new List<IDriverAttribute>()
            {
                AttributeFactory.CreateOrfsResultAttribute("Modulation Carrier Power", AttributeTag.ORFS_Results_Modulation_CarrierPower.ToString(), _measurementFolder,
                    new VisibilityStateChecker(new List<IStateChecker> { measurementEnabledStateChecker, new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Modulation, MeasurementType.ModulationAndSwitching }) }),
                    new DefaultMetricUnitsChecker(Units.Dbm), new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity), new LogUnitsFormatter(), MeasurementType.Modulation
                ),
                AttributeFactory.CreateOrfsResultAttribute("Switching Carrier Power", AttributeTag.ORFS_Results_Switching_CarrierPower.ToString(), _measurementFolder,
                    new VisibilityStateChecker(new List<IStateChecker> { measurementEnabledStateChecker, new MeasurementTypeStateChecker(new List<MeasurementType> { MeasurementType.Switching, MeasurementType.ModulationAndSwitching }) }),
                    new DefaultMetricUnitsChecker(Units.Dbm), new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity), new LogUnitsFormatter(), MeasurementType.Switching
                ),
                //Modulation
                RFSigAn.AttributeFactory.CreateFloatRepeatedToDoubleArrayAttribute(
                    AttributeAccess.OutputAndMonitor, UpdateBehavior.UpdateAfterCommit, 4202526,
                    new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMModoffset", 0 } },
                    true, true, "Offset Frequency", AttributeTag.ORFS_Results_Modulation_OffsetFrequency.ToString(), _modulationFolder,
                    modulationVisibilitySC, new double[0], 0, new DefaultMetricUnitsChecker(Units.Hertz), new DefaultDoubleRangeChecker(double.MinValue, double.MaxValue), NumericValueFormatterFactory.CreateFrequencyValueFormatter(), "GSMModoffset", 4202525, new Dictionary<string, int> { { "GSMSignal", 0 } }, true),
                AttributeFactory.CreateOrfsResultArrayAttribute("Lower Relative Power", AttributeTag.ORFS_Results_Modulation_LowerRelativePower.ToString(), _modulationFolder, modulationVisibilitySC, new DefaultMetricUnitsChecker(Units.DbRelativeToWholeModRms), MeasurementType.Modulation, OrfsModulationAndSwitchingResultAttributeType.LowerRelativePower),
                AttributeFactory.CreateOrfsResultArrayAttribute("Upper Relative Power", AttributeTag.ORFS_Results_Modulation_UpperRelativePower.ToString(), _modulationFolder, modulationVisibilitySC, new DefaultMetricUnitsChecker(Units.DbRelativeToWholeModRms), MeasurementType.Modulation, OrfsModulationAndSwitchingResultAttributeType.UpperRelativePower),
                AttributeFactory.CreateOrfsResultArrayAttribute("Lower Absolute Power", AttributeTag.ORFS_Results_Modulation_LowerAbsolutePower.ToString(), _modulationFolder, modulationVisibilitySC, new DefaultMetricUnitsChecker(Units.Dbm), MeasurementType.Modulation, OrfsModulationAndSwitchingResultAttributeType.LowerAbsolutePower),
                AttributeFactory.CreateOrfsResultArrayAttribute("Upper Absolute Power", AttributeTag.ORFS_Results_Modulation_UpperAbsolutePower.ToString(), _modulationFolder, modulationVisibilitySC, new DefaultMetricUnitsChecker(Units.Dbm), MeasurementType.Modulation, OrfsModulationAndSwitchingResultAttributeType.UpperAbsolutePower),
                //Switching
                RFSigAn.AttributeFactory.CreateFloatRepeatedToDoubleArrayAttribute(
                    AttributeAccess.OutputAndMonitor, UpdateBehavior.UpdateAfterCommit, 4202529,
                    new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMSwitchingoffset", 0 } },
                    true, true, "Offset Frequency", AttributeTag.ORFS_Results_Switching_OffsetFrequency.ToString(), _switchingFolder,
                    switchingVisibilitySC, new double[0], 0, new DefaultMetricUnitsChecker(Units.Hertz), new DefaultDoubleRangeChecker(double.MinValue, double.MaxValue), NumericValueFormatterFactory.CreateFrequencyValueFormatter(), "GSMSwitchingoffset", 4202528, new Dictionary<string, int> { { "GSMSignal", 0 } }, true),
                AttributeFactory.CreateOrfsResultArrayAttribute("Lower Relative Power", AttributeTag.ORFS_Results_Switching_LowerRelativePower.ToString(), _switchingFolder, switchingVisibilitySC, new DefaultMetricUnitsChecker(Units.DbRelativeToWholeModRms), MeasurementType.Switching, OrfsModulationAndSwitchingResultAttributeType.LowerRelativePower),
                AttributeFactory.CreateOrfsResultArrayAttribute("Upper Relative Power", AttributeTag.ORFS_Results_Switching_UpperRelativePower.ToString(), _switchingFolder, switchingVisibilitySC, new DefaultMetricUnitsChecker(Units.DbRelativeToWholeModRms), MeasurementType.Switching, OrfsModulationAndSwitchingResultAttributeType.UpperRelativePower),
                AttributeFactory.CreateOrfsResultArrayAttribute("Lower Absolute Power", AttributeTag.ORFS_Results_Switching_LowerAbsolutePower.ToString(), _switchingFolder, switchingVisibilitySC, new DefaultMetricUnitsChecker(Units.Dbm), MeasurementType.Switching, OrfsModulationAndSwitchingResultAttributeType.LowerAbsolutePower),
                AttributeFactory.CreateOrfsResultArrayAttribute("Upper Absolute Power", AttributeTag.ORFS_Results_Switching_UpperAbsolutePower.ToString(), _switchingFolder, switchingVisibilitySC, new DefaultMetricUnitsChecker(Units.Dbm), MeasurementType.Switching, OrfsModulationAndSwitchingResultAttributeType.UpperAbsolutePower),
            };

            // The list holds 12 attributes in fixed order: 2 carrier powers, 5 modulation arrays,
            // then 5 switching arrays.
            return attributes;
        }
    }
}
