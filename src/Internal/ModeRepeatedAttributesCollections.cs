/*
 * Defines the GSM per-timeslot settings as one repeated attribute collection. A global
 * timeslot-count attribute (1 to 8, default 1) is paired with a read-only slot-index attribute and
 * with CreateSlotInstance as the callback that builds the group for a given index. Each group
 * holds the six slot attributes from CreateSlotAttributes and no nested collections. Every slot
 * attribute gets a selector dictionary with "GSMSignal" 0 and "GSMslot" set to the slot's index.
 * The same attribute ids are therefore addressed separately for each slot.
 */
using NationalInstruments.InstrumentFramework.RFmx.Plugin;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Internal
{
    internal static class ModeRepeatedAttributesCollections
    {
        /// <summary>
        /// Folder name given to every attribute in this class, both the count and index attributes
        /// and all six per-slot attributes.
        /// </summary>
        private const string SlotModeFolder = "Slot";

        /// <summary>
        /// Returns a list holding exactly one collection, the slot collection. Callers that want
        /// more collections get them from this list.
        /// </summary>
        public static IEnumerable<IRepeatedAttributesCollection> CreateRepeatedAttributesCollections()
        {
            IList<IRepeatedAttributesCollection> repeatedAttributeCollections = new List<IRepeatedAttributesCollection>();
            // Count attribute for the collection: integer id 4194319, global and read-write, with
            // a device range of 1 to 8 and default 1. It sits under GSMSignal 0 only, since it
            // applies to the whole signal rather than one slot.
            var slotModeMaxAttribute = AttributeFactory.CreateIntegerCoercibleAttribute(
                accessBehavior: AttributeAccess.ReadWrite,
                updateBehavior: UpdateBehavior.IsConfigured,
                id: 4194319,
                signalNameDictionary: new Dictionary<string, int>() { { "GSMSignal", 0 } },
                isGlobal: true,
                isPrivate: false,
                displayName: "Number of Timeslots",
                tag: AttributeTag.NumberofTimeslots.ToString(),
                folderName: SlotModeFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: 1L,
                unitsChecker: new DefaultMetricUnitsChecker((Units)NationalInstruments.RFmx.InstrMX.Fx45.Field.Units.None),
                deviceRangeChecker: new Range(1L, 8L),
                isInUse: true);

            // The index attribute has id 0 and is not global. It is read-only in monitor mode,
            // updates during acquisition, and lists only the value 0 as "0". CreateSlotInstance is
            // passed as a method group so the collection can build a slot's attributes on demand.
            repeatedAttributeCollections.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(
                slotModeMaxAttribute,
                AttributeFactory.CreateEnumAttribute<long>(
                    accessBehavior: AttributeAccessBehavior.MonitorModeReadOnly,
                    updateBehavior: UpdateBehavior.UpdateDuringAcquisition,
                    id: 0,
                    signalNameDictionary: new Dictionary<string, int>() { { "GSMSignal", 0 } },
                    isGlobal: false,
                    isPrivate: false,
                    displayName: "Slot Index",
                    tag: AttributeTag.SlotIndex.ToString(),
                    folderName: SlotModeFolder,
                    stateChecker: new DefaultStateChecker(),
                    displayValues: new Dictionary<long, string>() { { 0L, "0" } },
                    defaultValue: 0L,
                    isInUse: true,
                    isPrivateData: false),
                CreateSlotInstance));

            return repeatedAttributeCollections;
        }

        /// <summary>
        /// Builds the group for one slot index from CreateSlotAttributes. The nested-collection
        /// list is empty because a slot holds no further repeated collections.
        /// </summary>
        public static IRepeatedAttributeGroup CreateSlotInstance(IRepeatedAttributesCollection parent, int index)
        {
            var attrs = CreateSlotAttributes(index);
            var lst = new List<IRepeatedAttributesCollection>(0);
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(attrs, lst);
        }

        /// <summary>
        /// Creates the six per-slot attributes in a fixed order: modulation type, burst type, HB
        /// filter width, TSC, power control level and timing advance.
        /// </summary>
        private static List<IDriverAttribute> CreateSlotAttributes(int index)
        {
            // One dictionary instance is shared by all six attributes and by the HB filter width
            // state checker. For index 3 each of them is addressed by {GSMSignal: 0, GSMslot: 3}.
            var attributeSignalNameDictionary = new Dictionary<string, int>() { { "GSMSignal", 0 }, { "GSMslot", index } };
            var attributesInSlot = new List<IDriverAttribute>();

            //  Modulation Type instance repeated attribute

            attributesInSlot.Add(AttributeFactory.CreateEnumAttribute<long>(
                accessBehavior: AttributeAccess.ReadWrite,
                updateBehavior: UpdateBehavior.IsConfigured,
                id: 4194320,
                signalNameDictionary: attributeSignalNameDictionary,
                isGlobal: true,
                isPrivate: false,
                displayName: "Modulation Type",
                tag: AttributeTag.ModulationType.ToString(),
                folderName: SlotModeFolder,
                stateChecker: new DefaultStateChecker(),
                displayValues: new Dictionary<long, string>()
                {
                    { 0L, "GMSK" },
                    { 1L, "8PSK" },
                    { 2L, "QPSK" },
                    { 3L, "16QAM" },
                    { 4L, "32QAM" }
                },
                defaultValue: 1L,
                isInUse: true,
                isPrivateData: false));

            // Burst type defaults to 0, shown as "NB". The HB filter width attribute below keys
            // its state on this choice.
            attributesInSlot.Add(AttributeFactory.CreateEnumAttribute<long>(
                accessBehavior: AttributeAccess.ReadWrite,
                updateBehavior: UpdateBehavior.IsConfigured,
                id: 4194321,
                signalNameDictionary: attributeSignalNameDictionary,
                isGlobal: true,
                isPrivate: false,
                displayName: "Burst Type",
                tag: AttributeTag.BurstType.ToString(),
                folderName: SlotModeFolder,
                stateChecker: new DefaultStateChecker(),
                displayValues: new Dictionary<long, string>()
                {
                    { 0L, "NB" },
                    { 1L, "HB" },
                    { 2L, "AB" }
                },
                defaultValue: 0L,
                isInUse: true,
                isPrivateData: false));

            // The BurstTypeStateChecker is given BurstType.HB and this slot's selector dictionary,
            // so this attribute's state is tied to the burst type of the same slot, not of another
            // slot.
            attributesInSlot.Add(AttributeFactory.CreateEnumAttribute<long>(
                accessBehavior: AttributeAccess.ReadWrite,
                updateBehavior: UpdateBehavior.IsConfigured,
                id: 4194322,
                signalNameDictionary: attributeSignalNameDictionary,
                isGlobal: true,
                isPrivate: false,
                displayName: "HB Filter Width",
                tag: AttributeTag.HBFilterWidth.ToString(),
                folderName: SlotModeFolder,
                stateChecker: new BurstTypeStateChecker(BurstType.HB, attributeSignalNameDictionary),
                displayValues: new Dictionary<long, string>()
                {
                    { 0L, "Narrow" },
                    { 1L, "Wide" }
                },
                defaultValue: 0L,
                isInUse: true,
                isPrivateData: false));

            // The state combines two checkers in one VisibilityStateChecker: one based on the
            // AutoTSCDetectionEnabled tag and one on BurstSynchronizationType.TSC. The eight
            // values 0 to 7 display as TSC0 to TSC7, with TSC0 as the default.
            attributesInSlot.Add(AttributeFactory.CreateEnumAttribute<long>(
                accessBehavior: AttributeAccess.ReadWrite,
                updateBehavior: UpdateBehavior.IsConfigured,
                id: 4194324,
                signalNameDictionary: attributeSignalNameDictionary,
                isGlobal: true,
                isPrivate: false,
                displayName: "TSC",
                tag: AttributeTag.TSC.ToString(),
                folderName: SlotModeFolder,
                stateChecker: new VisibilityStateChecker(new List<IStateChecker>
                {
                    new AutoAttributeBasedVisibilityStateChecker(AttributeTag.AutoTSCDetectionEnabled.ToString()),
                    new BurstSynchronizationTypeStateChecker(BurstSynchronizationType.TSC)
                }),
                displayValues: new Dictionary<long, string>()
                {
                    { 0L, "TSC0" },
                    { 1L, "TSC1" },
                    { 2L, "TSC2" },
                    { 3L, "TSC3" },
                    { 4L, "TSC4" },
                    { 5L, "TSC5" },
                    { 6L, "TSC6" },
                    { 7L, "TSC7" }
                },
                defaultValue: 0L,
                isInUse: true,
                isPrivateData: false));

            // Plain integer attribute with a range checker of 0 to 31 and default 0. Unlike the
            // count attribute, it uses rangeChecker rather than deviceRangeChecker.
            attributesInSlot.Add(AttributeFactory.CreateIntegerAttribute(
                accessBehavior: AttributeAccess.ReadWrite,
                updateBehavior: UpdateBehavior.IsConfigured,
                id: 4194325,
                signalNameDictionary: attributeSignalNameDictionary,
                isGlobal: true,
                isPrivate: false,
                displayName: "Power Control Level",
                tag: AttributeTag.PowerControlLevel.ToString(),
                folderName: SlotModeFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: 0L,
                unitsChecker: new DefaultMetricUnitsChecker((Units)NationalInstruments.RFmx.InstrMX.Fx45.Field.Units.None),
                rangeChecker: new DefaultIntegerRangeChecker(0L, 31L),
                isInUse: true));

            // Integer attribute with a range of 0 to 63 and default 0, using the same unitless
            // units checker as power control level.
            attributesInSlot.Add(AttributeFactory.CreateIntegerAttribute(
                accessBehavior: AttributeAccess.ReadWrite,
                updateBehavior: UpdateBehavior.IsConfigured,
                id: 4194328,
                signalNameDictionary: attributeSignalNameDictionary,
                isGlobal: true,
                isPrivate: false,
                displayName: "Timing Advance",
                tag: AttributeTag.TimingAdvance.ToString(),
                folderName: SlotModeFolder,
                stateChecker: new DefaultStateChecker(),
                defaultValue: 0L,
                unitsChecker: new DefaultMetricUnitsChecker((Units)NationalInstruments.RFmx.InstrMX.Fx45.Field.Units.None),
                rangeChecker: new DefaultIntegerRangeChecker(0L, 63L),
                isInUse: true));

            // A new list is returned on each call, so each slot group owns its own attribute
            // objects.
            return attributesInSlot;
        }
    }
}
