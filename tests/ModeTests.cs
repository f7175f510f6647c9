/*
 * Checks the GSM mode's own attributes and settings panel through a TestHost. It covers defaults,
 * which attributes override driver defaults or are queried in an errored state, and range limits.
 * It also covers per-timeslot groups and their selectors, visibility rules between slot settings,
 * and the layout of tier-one, trigger and tier-two panel items. Timeslot groups follow the
 * NumberofTimeslots setting, and each group's attributes carry their slot index under GSMslot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.Plugin;
using NationalInstruments.InstrumentFramework.RFmx;
using NationalInstruments.InstrumentFramework.RFmx.Gsm;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn.Builders;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Xunit;

namespace Gsm.Tests
{
    public class ModeTests
    {
        [Fact]
        public void ModeAttributesCarryTheirDefaultsAndTheTagLists()
        {
            using var host = new TestHost();
            var byTag = host.ByTag;
            // The port and de-embedding attributes are built as read-write immediate string
            // attributes from the factory's info. They are added to the host's tag map so the
            // factory queries below can find them.
            foreach (var info in new[] { TestHost.Factory.SelectedPortAttributeInfo, TestHost.Factory.DeembeddingFilePathAttributeInfo })
            {
                byTag.Add(info.Tag, NationalInstruments.InstrumentFramework.RFmx.RFSigAn.AttributeFactory.CreateStringAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Immediate, info.Id, new Dictionary<string, int> { { info.SelectorName, 0 } }, false, false, info.Tag, info.Tag, string.Empty, new DefaultStateChecker(), string.Empty, true));
            }

            Assert.Equal(890.2e6, host[AttributeTag.CenterFrequency].Value);
            Assert.Equal(new[] { "Uplink", "PGSM", "IQ Power Edge", "PXI Trigger Line 0", "8PSK", "NB" }, new[] { AttributeTag.LinkDirection, AttributeTag.Band, AttributeTag.Trigger_Type, AttributeTag.Trigger_DigitalEdge_Source, AttributeTag.ModulationType_ForFirstSlot, AttributeTag.BurstType_ForFirstSlot }.Select(tag => host[tag].ValueText));
            // Each measurement's enabled flag is listed, then each measurement's all-traces flag,
            // then the selected port.
            Assert.Equal(
                new[] { "ModAcc_MeasurementEnabled", "PVT_MeasurementEnabled", "ORFS_MeasurementEnabled", "ModAcc_AllTracesEnabled", "PVT_AllTracesEnabled", "ORFS_AllTracesEnabled", "SelectedPort" },
                TestHost.Factory.GetAttributesThatOverrideDriverDefault(byTag, host.CollectionsByIndexTag).Select(attribute => attribute.Tag));
            Assert.Equal(new[] { "SelectedPort", "CenterFrequency", "ReferenceLevel", "ExternalAttenuation", "Trigger_Type", "Trigger_DigitalEdge_Source", "Trigger_IQPowerEdge_Level", "Trigger_Delay" }, TestHost.Factory.GetDataCaptureConfigurationAttributesTag());
            // Only the de-embedding file path is expected to need querying in an errored state.
            Assert.Equal("DeembeddingFilePath", TestHost.Factory.GetAttributesThatNeedToBeQueriedInErroredState(byTag, host.ModeAttributes).Single().Tag);

            ((ActionAttribute)host[AttributeTag.AutoLevel_ActionButton]).Invoke();
            Assert.Equal(true, host[AttributeTag.AutoLevel].Value);
        }

        [Fact]
        public void OutOfRangeSettingIsRefusedAndTheTimeslotCountIsKeptWithinItsRange()
        {
            using var host = new TestHost();
            var slots = host.CollectionsByIndexTag[AttributeTag.SlotIndex.ToString()];
            var powerControlLevel = slots.Groups[0].Attributes.GetAttributeFromTag(AttributeTag.PowerControlLevel.ToString());

            // Power control level 40 is out of range and throws, so the attribute keeps 0.
            Assert.Throws<ArgumentException>(() => TestHost.Set(powerControlLevel, "40"));
            // Nine is above the allowed range, so the count is held at 8 and exactly eight groups
            // exist.
            TestHost.Set(host[AttributeTag.NumberofTimeslots], "9");

            Assert.Equal(0L, powerControlLevel.Value);
            Assert.Equal(8L, host[AttributeTag.NumberofTimeslots].Value);
            Assert.Equal(8, slots.Groups.Count);
        }

        [Fact]
        public void EachTimeslotGroupIsAddressedByItsSlot()
        {
            using var host = new TestHost();
            TestHost.Set(host[AttributeTag.NumberofTimeslots], "3");
            var slots = host.CollectionsByIndexTag[AttributeTag.SlotIndex.ToString()];

            // Each group's selector is signal::sig followed by slotN, taken from the GSMslot entry
            // of its dictionary.
            var selectors = slots.Groups.Select(group =>
            {
                host.ModeOperations.GetSelectorString(group.Attributes[0].SelectorDictionary, out var selector);
                return selector;
            });

            Assert.Equal(new[] { "signal::sig/slot0", "signal::sig/slot1", "signal::sig/slot2" }, selectors);
            Assert.All(Enumerable.Range(0, 3), index => Assert.All(slots.Groups[index].Attributes, attribute => Assert.Equal(index, attribute.SelectorDictionary["GSMslot"])));
        }

        [Fact]
        public void HbFilterWidthShowsOnlyInTheSlotWhoseBurstTypeIsHb()
        {
            using var host = new TestHost();
            TestHost.Set(host[AttributeTag.NumberofTimeslots], "2");
            var slots = host.CollectionsByIndexTag[AttributeTag.SlotIndex.ToString()];
            // Only slot 1 is set to HB, so only its filter width should show.
            TestHost.Set(slots.Groups[1].Attributes.GetAttributeFromTag(AttributeTag.BurstType.ToString()), "HB");

            var visible = slots.Groups.Select(group => host.State(group.Attributes.GetAttributeFromTag(AttributeTag.HBFilterWidth.ToString())).Visible);

            Assert.Equal(new[] { false, true }, visible);
        }

        [Fact]
        public void TscShowsOnlyWithAutoDetectionOffAndTscSynchronization()
        {
            using var host = new TestHost();
            var tsc = host.CollectionsByIndexTag[AttributeTag.SlotIndex.ToString()].Groups[0].Attributes.GetAttributeFromTag(AttributeTag.TSC.ToString());
            // Visibility is sampled three times: at the defaults, after auto-detection is turned
            // off, and after switching to amplitude synchronization.
            var states = new List<bool> { host.State(tsc).Visible };

            TestHost.Set(host[AttributeTag.AutoTSCDetectionEnabled], "false");
            states.Add(host.State(tsc).Visible);
            TestHost.Set(host[AttributeTag.BurstSynchronizationType], "Amplitude");
            states.Add(host.State(tsc).Visible);

            Assert.Equal(new[] { false, true, false }, states);
        }

        [Fact]
        public void ModeSettingsPanelLaysOutPersonalityTriggerAndPerSlotItems()
        {
            using var host = new TestHost();
            TestHost.Set(host[AttributeTag.NumberofTimeslots], "2");
            var builder = new SettingsPanelBuilder(host.Context());
            var panel = TestHost.Factory.CreateSettingsPanel();
            var multiple = (IModeSettingsPanelMultipleMeasurements)panel;

            var tier1 = multiple.CreatePersonalityTier1ViewModelAttributes(builder, host.ByTag).ToList();
            var section = new SettingsPanelViewModelAttributeBuilder();
            string header = null;
            // The header callback records the trigger type value and the force-trigger tag. It
            // throws if the section already holds items, which proves the header is created before
            // the rows.
            panel.CreateTriggerSection(section, builder, host.ByTag, (type, force) =>
            {
                header = ((IDriverAttribute)type).ValueText + "/" + ((IDriverAttribute)force).Tag;
                return section.Items.Count == 0 ? new Disposable() : throw new InvalidOperationException("items before the header");
            });
            var amplitude = multiple.CreateAmplitudeTier2ViewModelAttributeListCreatorDelegate(builder, host.ByTag, host.CollectionsByIndexTag)();
            var trigger = panel.CreateTriggerTier2ViewModelAttributeListCreatorDelegate(builder, host.ByTag)();
            var gsm = panel.CreateAdditionalModeTierTwoListItems(builder, host.ByTag, host.CollectionsByIndexTag).Single();

            // Items are laid out two per row: frequency and link direction on row 0, level and
            // auto level on row 1, modulation and burst type on row 2.
            Assert.Equal(new[] { ("Center Frequency", 0), ("Link Direction", 0), ("Reference Level", 1), ("Auto Level", 1), ("Modulation Type", 2), ("Burst Type", 2) }, tier1.Select(item => (item.Label, item.Row)));
            // The modulation type item on row 2 starts hidden.
            Assert.False(tier1[4].Visible);
            Assert.Equal("IQ Power Edge/ForceTrigger", header);
            Assert.Equal(new[] { "Level", "Delay", "Min Quiet Time", "Source" }, section.Items.Select(item => item.Label));
            Assert.Equal(new[] { string.Empty, "Auto Level" }, amplitude.Select(group => group.Label));
            Assert.Equal(AttributeTag.Trigger_Type.ToString(), trigger.First().Tag);
            Assert.Equal(("GSM", "GSM"), (gsm.Identifier, gsm.Label));
            // Per-slot items carry their slot index in brackets, so Burst Type [1] belongs to the
            // second slot.
            var slotItems = gsm.CreateViewModelAttributes().Select(item => item.Label).ToList();
            Assert.Equal("Number of Timeslots", slotItems[0]);
            Assert.Contains("Burst Type [1]", slotItems);
            Assert.Equal("Auto TSC Detection Enabled", slotItems.Last());
        }

        /// <summary>
        /// Empty IDisposable returned from the trigger header callback.
        /// </summary>
        private sealed class Disposable : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
