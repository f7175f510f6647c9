/*
 * Four sealed checkers that extend BaseEnabledStateChecker, each showing a dependent attribute
 * only while one controlling enum attribute holds a chosen value. Each checker looks up its
 * controlling attribute by tag on first use, or by tag and selector string for burst type, and
 * caches it in a field. Both CheckState and GetAttributesCausingVisibilityChange use and share
 * that cached reference. Enabled state always comes straight from the base class. Visibility
 * requires both the base class's visibility result and a match on the controlling attribute's
 * current value.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm
{
    /// <summary>
    /// Provides an interface to check the state of <c>BurstSynchronizationType</c> attribute.
    /// </summary>
    public sealed class BurstSynchronizationTypeStateChecker : BaseEnabledStateChecker
    {
        /// <summary>
        /// This is the single burst synchronization type that makes the dependent attribute
        /// visible.
        /// </summary>
        private readonly BurstSynchronizationType _burstSynchronizationTypeDeterminingVisibility;
        private readonly string _burstSynchronizationTypeAttributeTag = AttributeTag.BurstSynchronizationType.ToString();
        /// <summary>
        /// It starts null and is filled once by whichever of the two overrides runs first. Later
        /// calls reuse it even if they receive a different attributes collection.
        /// </summary>
        private EnumAttribute<long> _burstSynchronizationTypeAttribute;

        /// <summary>
        /// Constructor for <c>BurstSynchronizationTypeStateChecker</c>.
        /// </summary>
        public BurstSynchronizationTypeStateChecker(BurstSynchronizationType burstSynchronizationTypeDeterminingVisibility)
        {
            _burstSynchronizationTypeDeterminingVisibility = burstSynchronizationTypeDeterminingVisibility;
        }

        /// <inheritdoc />
        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            // The base class's visibility output goes into enabledByBaseClass, and enabled is
            // passed through unchanged.
            base.CheckState(attributes, deviceCapabilities, out var enabledByBaseClass, out enabled);

            // The cast throws InvalidCastException if the attribute found under this tag is not an
            // EnumAttribute<long>.
            _burstSynchronizationTypeAttribute ??= (EnumAttribute<long>)attributes.GetAttributeFromTag(_burstSynchronizationTypeAttributeTag);
            // The int value of the enum is widened to long for the comparison. For example, if the
            // chosen member's value is 1, the attribute is visible only while CurrentValue is 1
            // and the base class also reports it visible.
            visible = enabledByBaseClass && _burstSynchronizationTypeAttribute.CurrentValue == (int)_burstSynchronizationTypeDeterminingVisibility;
        }

        /// <inheritdoc />
        public override IEnumerable<IDriverAttribute> GetAttributesCausingVisibilityChange(IEnumerable<IDriverAttribute> attributes)
        {
            // This lookup is shared with CheckState, so calling this method first also fills the
            // cache that CheckState uses.
            _burstSynchronizationTypeAttribute ??= (EnumAttribute<long>)attributes.GetAttributeFromTag(_burstSynchronizationTypeAttributeTag);
            // It reports only the controlling attribute as the one whose changes affect this
            // attribute's visibility.
            return new List<IDriverAttribute>
            {
                _burstSynchronizationTypeAttribute
            };
        }
    }

    /// <summary>
    /// Provides an interface to check the state of <c>BurstType</c> attribute.
    /// </summary>
    public sealed class BurstTypeStateChecker : BaseEnabledStateChecker
    {
        private readonly BurstType _burstTypeDeterminingVisibility;
        /// <summary>
        /// These selector indices are used together with the tag to find the burst type attribute;
        /// the other checkers look up by tag alone.
        /// </summary>
        private readonly Dictionary<string, int> _burstTypeAttributeSelectorString;
        private readonly string _burstTypeAttributeTag = AttributeTag.BurstType.ToString();
        /// <summary>
        /// It is filled once through the tag and selector lookup and then reused by both overrides.
        /// </summary>
        private EnumAttribute<long> _burstTypeAttribute;

        /// <summary>
        /// Constructor for <c>BurstTypeStateChecker</c>.
        /// </summary>
        public BurstTypeStateChecker(BurstType burstTypeDeterminingVisibility, Dictionary<string, int> burstTypeAttributeSelectorString)
        {
            _burstTypeDeterminingVisibility = burstTypeDeterminingVisibility;
            _burstTypeAttributeSelectorString = burstTypeAttributeSelectorString;
        }

        /// <inheritdoc />
        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            base.CheckState(attributes, deviceCapabilities, out var enabledByBaseClass, out enabled);

            // The cast throws InvalidCastException if the matching attribute is not an
            // EnumAttribute<long>.
            _burstTypeAttribute ??= (EnumAttribute<long>)attributes.GetAttributeFromTagAndSelectorString(_burstTypeAttributeTag, _burstTypeAttributeSelectorString);
            // Visibility needs both the base class result and CurrentValue equal to the int value
            // of the chosen burst type.
            visible = enabledByBaseClass && _burstTypeAttribute.CurrentValue == (int)_burstTypeDeterminingVisibility;
        }

        /// <inheritdoc />
        public override IEnumerable<IDriverAttribute> GetAttributesCausingVisibilityChange(IEnumerable<IDriverAttribute> attributes)
        {
            _burstTypeAttribute ??= (EnumAttribute<long>)attributes.GetAttributeFromTagAndSelectorString(_burstTypeAttributeTag, _burstTypeAttributeSelectorString);
            return new List<IDriverAttribute>
            {
                _burstTypeAttribute
            };
        }
    }

    /// <summary>
    /// Provides an interface to check the state of <c>MeasurementType</c> attribute.
    /// </summary>
    public sealed class MeasurementTypeStateChecker : BaseEnabledStateChecker
    {
        /// <summary>
        /// Any member of this list makes the dependent attribute visible. An empty list means it is
        /// never visible.
        /// </summary>
        private readonly List<MeasurementType> _measurementTypesDeterminingVisibility;
        private readonly string _measurementTypeAttributeTag = AttributeTag.ORFS_MeasurementType.ToString();
        /// <summary>
        /// It is cached on first lookup by the ORFS measurement type tag and then shared by both
        /// overrides.
        /// </summary>
        private EnumAttribute<long> _measurementTypeAttribute;

        /// <summary>
        /// Constructor for <c>MeasurementTypeStateChecker</c>.
        /// </summary>
        public MeasurementTypeStateChecker(List<MeasurementType> measurementTypesDeterminingVisibility)
        {
            _measurementTypesDeterminingVisibility = measurementTypesDeterminingVisibility;
        }

        /// <inheritdoc />
        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            base.CheckState(attributes, deviceCapabilities, out var enabledByBaseClass, out enabled);

            _measurementTypeAttribute ??= (EnumAttribute<long>)attributes.GetAttributeFromTag(_measurementTypeAttributeTag);
            // CurrentValue is cast to MeasurementType before the list lookup. For example, with a
            // list holding Modulation and Switching, either current value shows the attribute
            // while the base class also reports it visible.
            visible = enabledByBaseClass && _measurementTypesDeterminingVisibility.Contains((MeasurementType)_measurementTypeAttribute.CurrentValue);
        }

        /// <inheritdoc />
        public override IEnumerable<IDriverAttribute> GetAttributesCausingVisibilityChange(IEnumerable<IDriverAttribute> attributes)
        {
            // This fills the same cache as CheckState, so whichever override runs first performs
            // the only lookup.
            _measurementTypeAttribute ??= (EnumAttribute<long>)attributes.GetAttributeFromTag(_measurementTypeAttributeTag);
            return new List<IDriverAttribute>
            {
                _measurementTypeAttribute
            };
        }
    }

    /// <summary>
    /// Provides an interface to check the state of <c>ModulationType</c> attribute.
    /// </summary>
    public sealed class ModulationTypeStateChecker : BaseEnabledStateChecker
    {
        /// <summary>
        /// It is filled lazily by tag and reused by both overrides for the life of the checker.
        /// </summary>
        private EnumAttribute<long> _modulationTypeAttribute;
        /// <summary>
        /// Any member of this list makes the dependent attribute visible. An empty list keeps it
        /// hidden.
        /// </summary>
        private readonly List<ModulationType> _modulationTypeValuesDeterminingVisibility;
        private readonly string _modulationTypeAttributeTag = AttributeTag.ModulationType.ToString();

        /// <summary>
        /// Constructor for <c>ModulationTypeStateChecker</c>.
        /// </summary>
        public ModulationTypeStateChecker(List<ModulationType> modulationTypeValuesDeterminingVisibility)
        {
            _modulationTypeValuesDeterminingVisibility = modulationTypeValuesDeterminingVisibility;
        }

        /// <inheritdoc />
        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            base.CheckState(attributes, deviceCapabilities, out var enabledByBaseClass, out enabled);

            _modulationTypeAttribute ??= (EnumAttribute<long>)attributes.GetAttributeFromTag(_modulationTypeAttributeTag);
            // CurrentValue is cast to ModulationType and searched in the list. Visibility also
            // requires the base class's visibility result.
            visible = enabledByBaseClass && _modulationTypeValuesDeterminingVisibility.Contains((ModulationType)_modulationTypeAttribute.CurrentValue);
        }

        /// <inheritdoc />
        public override IEnumerable<IDriverAttribute> GetAttributesCausingVisibilityChange(IEnumerable<IDriverAttribute> attributes)
        {
            // This shares the cache with CheckState, so the controlling attribute is looked up at
            // most once per checker instance.
            _modulationTypeAttribute ??= (EnumAttribute<long>)attributes.GetAttributeFromTag(_modulationTypeAttributeTag);
            return new List<IDriverAttribute>
            {
                _modulationTypeAttribute
            };
        }
    }
}
