/*
 * Decides whether a GSM ORFS setting is shown and editable by combining three answers: the base
 * checker, the measurement type checker, and the current Offset Frequency Mode. The setting is
 * enabled only when that mode is Custom. The mode attribute is looked up by tag on first use and
 * cached, so later calls reuse it. CheckForConfigure reads only that cache, so CheckState or
 * GetAttributesCausingVisibilityChange must run before it.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm
{
    using RFSigAn = NationalInstruments.InstrumentFramework.RFSigAn;

    /// <summary>
    /// OffsetFrequencyModeStateChecker class.
    /// </summary>
    public sealed class OffsetFrequencyModeStateChecker : RFmx.RFSigAn.BaseEnabledStateChecker
    {
        private readonly MeasurementTypeStateChecker _measurementTypeStateChecker;

        private readonly string _offsetFrequencyModeAttributeTag = AttributeTag.ORFS_OffsetFrequencyMode.ToString();

        /// <summary>
        /// Resolved lazily from the attribute list and then kept for the checker's lifetime; it is
        /// null until the first lookup.
        /// </summary>
        private EnumAttribute<long> _offsetFrequencyModeAttribute;

        /// <summary>
        /// These values are compared against the attribute's long CurrentValue, and only Custom (2)
        /// enables the setting.
        /// </summary>
        private enum OffsetFrequencyMode
        {
            /// <summary>
            /// RFmxGSM_VAL_ORFS_STANDARD
            /// </summary>
            Standard = 0,

            /// <summary>
            /// RFmxGSM_VAL_ORFS_SHORT
            /// </summary>
            Short = 1,

            /// <summary>
            /// RFmxGSM_VAL_ORFS_CUSTOM
            /// </summary>
            Custom = 2,
        }

        /// <summary>
        /// constructor of the OffsetFrequencyModeStateChecker. Require an measurementTypeStateChecker.
        /// </summary>
        /// <param name="measurementTypeStateChecker"> state checker for the measurement type.</param>
        public OffsetFrequencyModeStateChecker(MeasurementTypeStateChecker measurementTypeStateChecker)
        {
            _measurementTypeStateChecker = measurementTypeStateChecker;
        }

        /// <inheritdoc/>
        public override void CheckState(IEnumerable<RFSigAn.IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            base.CheckState(attributes, deviceCapabilities, out bool visibleBase, out bool enabledBase);
            // Seeds visible and enabled from the measurement type checker; the lines below can
            // only narrow these results, never widen them.
            _measurementTypeStateChecker.CheckState(attributes, deviceCapabilities, out visible, out enabled);

            _offsetFrequencyModeAttribute ??= (EnumAttribute<long>)AttributeUtility.GetAttributeFromTag(attributes, _offsetFrequencyModeAttributeTag);
            // Example: with the mode set to Short (1), enabled ends false even when both other
            // checkers allowed it.
            enabled &= (enabledBase && _offsetFrequencyModeAttribute.CurrentValue == (long)OffsetFrequencyMode.Custom);
            visible &= visibleBase;
        }

        /// <inheritdoc/>
        public override IEnumerable<RFSigAn.IDriverAttribute> GetAttributesCausingVisibilityChange(IEnumerable<RFSigAn.IDriverAttribute> attributes)
        {
            _offsetFrequencyModeAttribute ??= (EnumAttribute<long>)AttributeUtility.GetAttributeFromTag(attributes, _offsetFrequencyModeAttributeTag);
            return new List<RFSigAn.IDriverAttribute>() { _offsetFrequencyModeAttribute };
        }

        /// <inheritdoc/>
        public override bool CheckForConfigure(RFSigAn.IDriverAttribute currentAttribute, IEnumerable<RFSigAn.IDriverAttribute> attributes, IEnumerable<RFSigAn.IDriverAttribute> changedAttributes, IDeviceCapabilities deviceCapabilities)
        {
            // True only when the mode attribute, matched by tag, is among the changed attributes
            // and its value is now Custom. A change to Standard or Short returns false.
            if (changedAttributes.FirstOrDefault(attribute => attribute.Tag.Equals(_offsetFrequencyModeAttributeTag)) is not null && _offsetFrequencyModeAttribute.CurrentValue == (long)OffsetFrequencyMode.Custom)
            {
                return true;
            }

            return false;
        }
    }
}
