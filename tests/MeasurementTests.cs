/*
 * Exercises the three GSM measurements through a TestHost. A call to Measure under a result name
 * fills each measurement's results, result collections and traces, and these tests read them back
 * by tag. Settings are changed with TestHost.Set before Measure, and visibility is read through
 * host.State, so each test shows how one setting reaches a result, a trace or a panel. The last
 * test builds tier-one and tier-two settings panels from the attribute maps the host holds.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments;
using NationalInstruments.InstrumentFramework.RFmx.Gsm;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Xunit;

namespace Gsm.Tests
{
    public class MeasurementTests
    {
        [Fact]
        public void ModAccResultsAndTracesComeFromTheMeasuredResult()
        {
            using var host = new TestHost();
            // Two timeslots give the ModAcc per-slot collection two groups, which is why two TSC
            // values are expected below.
            TestHost.Set(host[AttributeTag.NumberofTimeslots], "2");
            host.Measure("r");
            var modAcc = host.Measurement("ModAcc");

            Assert.Equal(1.25, modAcc.Results.GetAttributeFromTag(AttributeTag.ModAcc_Results_EVM_MeanRMS.ToString()).Value);
            // There is a single result collection, and each of its groups has one attribute whose
            // text is compared slot by slot.
            Assert.Equal(new[] { "TSC2", "TSC6" }, modAcc.ResultCollections.Single().Groups.Select(group => group.Attributes.Single().ValueText));
            Assert.Equal(new[] { "ModAccConstellationTrace", "ModAccEVMTrace", "ModAccMagnitudeErrorTrace", "ModAccPhaseErrorTrace" }, modAcc.Traces.Select(trace => trace.SignalName));
            // Available is reached through the IResult interface, so each trace is cast before it
            // is checked.
            Assert.All(modAcc.Traces, trace => Assert.True(((IResult)trace).Available));
            // Trace index 1 is the EVM trace in the order checked above, and its single attribute
            // holds an AnalogWaveform of floats.
            var evm = (AnalogWaveform<float>)modAcc.Traces[1].Attributes.Single().Value;
            Assert.Equal(new[] { 1.5f, 2.5f, 3.5f }, evm.Samples);
            Assert.Equal("Constellation Traces", ((IEnumerable<GenericWaveform<ComplexSingle>>)modAcc.Traces[0].Attributes.Single().Value).Single().Label);
            // Only the first two traces, constellation and EVM, are expected to be visible by
            // default.
            Assert.Equal(modAcc.Traces.Take(2), modAcc.DefaultVisibleTraces);
            Assert.Equal(new[] { "ModAcc_Averaging_Enabled", "ModAcc_Averaging_Count" }, modAcc.GetDataCaptureConfigurationAttributesTag());
        }

        [Fact]
        public void EvmGroupShowsForEightPskAndPferGroupForGmsk()
        {
            using var host = new TestHost();
            host.Measure("r");
            var results = host.Measurement("ModAcc").Results;
            var evm = results.GetAttributeFromTag(AttributeTag.ModAcc_Results_EVM_MeanRMS.ToString());
            var pfer = results.GetAttributeFromTag(AttributeTag.ModAcc_Results_PFER_PhaseError_MeanRMS.ToString());
            var gain = results.GetAttributeFromTag(AttributeTag.ModAcc_Results_IQGainImbalance_Mean.ToString());
            // Visibility is captured into a tuple before the modulation type changes, so the
            // values can be compared with the ones read after the change.
            var eightPsk = (host.State(evm).Visible, host.State(pfer).Visible, host.State(gain).Visible);

            // Slot 0's modulation type is switched to GMSK. After the switch, EVM is hidden, PFER
            // is shown and IQ gain imbalance stays visible.
            TestHost.Set(host.CollectionsByIndexTag[AttributeTag.SlotIndex.ToString()].Groups[0].Attributes.GetAttributeFromTag(AttributeTag.ModulationType.ToString()), "GMSK");

            Assert.Equal((true, false, true), eightPsk);
            Assert.Equal((false, true, true), (host.State(evm).Visible, host.State(pfer).Visible, host.State(gain).Visible));
        }

        [Fact]
        public void OrfsResultsComeThroughTheConvertersAndTracesPairFrequencyWithPower()
        {
            using var host = new TestHost();
            // One modulation offset is set at 200000 Hz. The offset-frequency result then reads
            // [200000], and the trace below has points at -200 kHz and +200 kHz.
            TestHost.Set(host[AttributeTag.ORFS_Modulation_NumberofOffsets], "1");
            TestHost.Set(host.CollectionsByIndexTag[AttributeTag.ORFS_Modulation_OffsetIndex.ToString()].Groups[0].Attributes[0], "200000");
            host.Measure("r");
            var orfs = host.Measurement("ORFS");
            // Local helper that reads a result's display text by tag, so the converted formatting
            // is compared: two decimals for carrier power and bracketed arrays for per-offset
            // values.
            string Value(AttributeTag tag) => orfs.Results.GetAttributeFromTag(tag.ToString()).ValueText;

            Assert.Equal(new[] { "-4.00", "-5.00" }, new[] { Value(AttributeTag.ORFS_Results_Modulation_CarrierPower), Value(AttributeTag.ORFS_Results_Switching_CarrierPower) });
            Assert.Equal(
                new[] { "[200000]", "[-36]", "[-37]", "[-40]", "[-41]", "[-26]", "[-27]", "[-30]", "[-31]" },
                new[]
                {
                    AttributeTag.ORFS_Results_Modulation_OffsetFrequency,
                    AttributeTag.ORFS_Results_Modulation_LowerRelativePower, AttributeTag.ORFS_Results_Modulation_UpperRelativePower,
                    AttributeTag.ORFS_Results_Modulation_LowerAbsolutePower, AttributeTag.ORFS_Results_Modulation_UpperAbsolutePower,
                    AttributeTag.ORFS_Results_Switching_LowerRelativePower, AttributeTag.ORFS_Results_Switching_UpperRelativePower,
                    AttributeTag.ORFS_Results_Switching_LowerAbsolutePower, AttributeTag.ORFS_Results_Switching_UpperAbsolutePower,
                }.Select(Value));
            // The results table has an untitled grouping of two results, followed by Modulation
            // and Switching groupings of five results each.
            Assert.Equal(new[] { (string.Empty, 2), ("Modulation", 5), ("Switching", 5) }, orfs.ResultsTablesGroupings.Select(grouping => (grouping.Heading, grouping.Results.Count)));
            // Trace 0 pairs the lower side, at -200 kHz, with the lower absolute power -40, and
            // the upper side, at +200 kHz, with the upper absolute power -41. These match the
            // absolute-power results above.
            Assert.Equal(new[] { (-200e3, -40.0), (200e3, -41.0) }, ((PointWaveform)orfs.Traces[0].Attributes.Single().Value).Points.Select(point => (point.X, point.Y)));
            Assert.Equal(orfs.Traces[0], orfs.DefaultVisibleTraces.Single());
            // ORFS adds its measurement type to the averaging settings in its data-capture
            // configuration list.
            Assert.Equal(new[] { "ORFS_Averaging_Enabled", "ORFS_Averaging_Count", "ORFS_MeasurementType" }, orfs.GetDataCaptureConfigurationAttributesTag());
        }

        [Fact]
        public void SwitchingOnlyMeasurementHidesModulationResultsAndTraces()
        {
            using var host = new TestHost();
            // A switching-only measurement type hides the modulation results while the switching
            // results stay visible.
            TestHost.Set(host[AttributeTag.ORFS_MeasurementType], "Switching");
            host.Measure("r");
            var orfs = host.Measurement("ORFS");

            Assert.False(host.State(orfs.Results.GetAttributeFromTag(AttributeTag.ORFS_Results_Modulation_CarrierPower.ToString())).Visible);
            Assert.True(host.State(orfs.Results.GetAttributeFromTag(AttributeTag.ORFS_Results_Switching_CarrierPower.ToString())).Visible);
            // Only the second and fourth traces stay available, so the default visible trace
            // becomes the switching absolute-power trace.
            Assert.Equal(new[] { false, true, false, true }, orfs.Traces.Select(trace => ((IResult)trace).Available));
            Assert.Equal("OrfsSwitchingAbsolutePowerTrace", orfs.DefaultVisibleTraces.Single().SignalName);
        }

        [Fact]
        public void OffsetSettingsAreEnabledOnlyInCustomModeForTheirMeasurementType()
        {
            using var host = new TestHost();
            TestHost.Set(host[AttributeTag.ORFS_Modulation_NumberofOffsets], "1");
            // The offset frequency is the first attribute of offset group 0, and the group exists
            // because the count was set to one.
            var offset = host.CollectionsByIndexTag[AttributeTag.ORFS_Modulation_OffsetIndex.ToString()].Groups[0].Attributes[0];
            var checker = offset.StateChecker;
            var mode = host[AttributeTag.ORFS_OffsetFrequencyMode];
            // host.State returns a pair whose first item is Visible. The second item turns true
            // only once the offset frequency mode is Custom.
            var standard = host.State(offset);

            TestHost.Set(mode, "Custom");
            var custom = host.State(offset);
            // CheckForConfigure is asked whether a change to the mode attribute requires
            // configuring the offset, and with Custom mode set it answers true.
            var configure = checker.CheckForConfigure(offset, host.Context(), new[] { mode }, null);
            // Switching-only measurement hides this modulation offset, and a change of measurement
            // type no longer calls for configuring it.
            TestHost.Set(host[AttributeTag.ORFS_MeasurementType], "Switching");

            Assert.Equal((true, false), standard);
            Assert.Equal((true, true), custom);
            Assert.True(configure);
            Assert.False(host.State(offset).Visible);
            Assert.False(checker.CheckForConfigure(offset, host.Context(), new[] { host[AttributeTag.ORFS_MeasurementType] }, null));
        }

        [Fact]
        public void PvtResultsAndTraceComeFromTheMeasuredResult()
        {
            using var host = new TestHost();
            TestHost.Set(host[AttributeTag.NumberofTimeslots], "2");
            // A reference level of -10 is set so the trace's reference-level attribute can be
            // checked to carry that value under the dBm-unit tag.
            TestHost.Set(host[AttributeTag.ReferenceLevel], "-10");
            host.Measure("r");
            var pvt = host.Measurement("PvT");
            var trace = pvt.Traces.Single();

            Assert.Equal("Pass", pvt.Results.Single().ValueText);
            // Group 0 is slot 0, and its first and last attributes are compared. The last
            // attribute of group 1 is compared on the next line.
            Assert.Equal(new[] { "-3.75", "Fail" }, new[] { pvt.ResultCollections.Single().Groups[0].Attributes[0].ValueText, pvt.ResultCollections.Single().Groups[0].Attributes.Last().ValueText });
            Assert.Equal("Pass", pvt.ResultCollections.Single().Groups[1].Attributes.Last().ValueText);
            // Sample index 2 of each of the three waveforms is compared, in the order signal
            // power, upper mask, lower mask.
            Assert.Equal(new[] { ("Signal Power", -3.5f), ("Upper Mask", -1f), ("Lower Mask", -6f) }, trace.Attributes.Select(attribute => (attribute.DisplayName, ((AnalogWaveform<float>)attribute.Value).Samples[2])));
            Assert.Equal((AttributeTag.ReferenceLevelInDbmUnit.ToString(), (object)-10.0), (trace.ReferenceLevelAttribute.Tag, trace.ReferenceLevelAttribute.Value));
            Assert.Equal(("PVTTrace", true), (trace.SignalName, ((IResult)trace).Available));
            Assert.Equal(new[] { "PVT_Averaging_Enabled", "PVT_Averaging_Count" }, pvt.GetDataCaptureConfigurationAttributesTag());
        }

        [Fact]
        public void MeasurementPanelsLayOutTheirRowsGroupsAndRepeatedOffsetBlocks()
        {
            using var host = new TestHost();
            // Two switching offsets make the panel repeat the frequency and RBW rows once per
            // offset, suffixed [0] and [1].
            TestHost.Set(host[AttributeTag.ORFS_Switching_NumberofOffsets], "2");
            var builder = new SettingsPanelBuilder(host.Context());
            // Local helper that builds the single tier-two list item of a measurement's panel and
            // expands it into its grouped view-model attributes.
            IEnumerable<IViewModelAttribute> Tier2(string shortName) => ((IMeasurementSettingsPanelMultipleMeasurements)host.Measurement(shortName).SettingsPanel)
                .CreateTierTwoListItems(builder, host.ByTag, host.CollectionsByIndexTag).Single().CreateViewModelAttributes();

            var orfsTier1 = ((IMeasurementSettingsPanelMultipleMeasurements)host.Measurement("ORFS").SettingsPanel).CreateTier1ViewModelAttributes(builder, host.ByTag, host.CollectionsByIndexTag);
            var switching = Tier2("ORFS").Single(group => group.Label == "Switching").Children.Select(item => item.Label);

            // Measurement Type sits alone on row 0, and the averaging pair shares row 1.
            Assert.Equal(new[] { ("Measurement Type", 0), ("Averaging Enabled", 1), ("Averaging Count", 1) }, orfsTier1.Select(item => (item.Label, item.Row)));
            Assert.Equal(new[] { string.Empty, "Evaluation Symbols", "Modulation", "Switching", "Averaging", "Advanced" }, Tier2("ORFS").Select(group => group.Label));
            Assert.Equal(new[] { "Carrier RBW", "Number of Offsets", "Offset Index", "Offset Frequency [0]", "Offset RBW [0]", "Offset Frequency [1]", "Offset RBW [1]" }, switching);
            // ModAcc has no untitled leading group, whereas ORFS and PvT start with one.
            Assert.Equal(new[] { "Averaging", "Advanced" }, Tier2("ModAcc").Select(group => group.Label));
            Assert.Equal(new[] { string.Empty, "Averaging", "Advanced" }, Tier2("PvT").Select(group => group.Label));
        }
    }
}
