/*
 * Checks that the shared test factory exposes the GSM mode's three measurements, with their
 * enabled-attribute ids and the tags and ids of its special attributes. It then builds those
 * measurements and confirms that each one's enabled attribute carries the id the factory reports
 * for its name. Mode attributes and a marker collection are created first because
 * CreateMeasurements takes them as input.
 */
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Xunit;

namespace Gsm.Tests
{
    public class DiscoveryTests
    {
        [Fact]
        public void MefFindsTheGsmModeWithItsThreeMeasurementsAndAttributeInfos()
        {
            var factory = TestHost.Factory;

            // Dictionary order is not relied on: the pairs are sorted by name so the expected
            // array can be written alphabetically.
            Assert.Equal(
                new[] { ("Modulation Accuracy", 4198400), ("Output RF Spectrum", 4202496), ("Power vs Time", 4206592) },
                factory.MeasurementEnabledAttributeIdentifiersByName.Select(pair => (pair.Key, pair.Value)).OrderBy(pair => pair.Key));
            Assert.Equal(("SelectedPort", 4198397), (factory.SelectedPortAttributeInfo.Tag, factory.SelectedPortAttributeInfo.Id));
            Assert.Equal("DeembeddingFilePath", factory.DeembeddingFilePathAttributeInfo.Tag);
            Assert.Equal((LimitedConfigurationChangeAttribute.LimitedConfigurationChangeAttributeTag, 4247555), (factory.LimitedConfigurationChangeAttributeInfo.Tag, factory.LimitedConfigurationChangeAttributeInfo.Id));

            // Each measurement's enabled attribute carries the id that the factory reports for it.
            var measurements = factory.CreateMeasurements(factory.CreateModeAttributes(new AttributeCreationInfo()), factory.CreateModeMarkerCollection(), new AttributeCreationInfo()).ToList();
            // Each measurement is initialized before its enabled attribute is read in the
            // assertion below.
            measurements.ForEach(measurement => measurement.Initialize());
            Assert.All(measurements, measurement => Assert.Equal(factory.MeasurementEnabledAttributeIdentifiersByName[measurement.Name], measurement.MeasurementEnabledAttribute.Id));
        }
    }
}
