/*
 * Groups the ORFS results for formatting. The two carrier-power scalars go under an empty-string
 * heading. The five offset results of the modulation part and of the switching part each go under
 * their own localized heading. Each call to GetResultGroupings turns the shared static tag arrays
 * into new arrays of tag names.
 */
using NationalInstruments;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Orfs.Internal
{
    internal sealed class MeasurementResultsFormatter : BaseMeasurementResultsFormatter
    {
        /// <summary>
        /// Carrier power from the modulation and switching parts; these are the only scalars and
        /// sit under the empty key.
        /// </summary>
        private static readonly AttributeTag[] _scalarResultAttributeTags = new AttributeTag[]
        {
            AttributeTag.ORFS_Results_Modulation_CarrierPower,
            AttributeTag.ORFS_Results_Switching_CarrierPower
        };

        /// <summary>
        /// Offset frequency, then lower/upper relative and lower/upper absolute power; the
        /// switching array below keeps the same five-item order.
        /// </summary>
        private static readonly AttributeTag[] _modulationArrayResultsAttributeTags = new AttributeTag[]
        {
            AttributeTag.ORFS_Results_Modulation_OffsetFrequency,
            AttributeTag.ORFS_Results_Modulation_LowerRelativePower,
            AttributeTag.ORFS_Results_Modulation_UpperRelativePower,
            AttributeTag.ORFS_Results_Modulation_LowerAbsolutePower,
            AttributeTag.ORFS_Results_Modulation_UpperAbsolutePower
        };

        private static readonly AttributeTag[] _switchingArrayResultsAttributeTags = new AttributeTag[]
        {
            AttributeTag.ORFS_Results_Switching_OffsetFrequency,
            AttributeTag.ORFS_Results_Switching_LowerRelativePower,
            AttributeTag.ORFS_Results_Switching_UpperRelativePower,
            AttributeTag.ORFS_Results_Switching_LowerAbsolutePower,
            AttributeTag.ORFS_Results_Switching_UpperAbsolutePower
        };

        /// <summary>
        /// Returns Result groupings for formatting the results
        /// </summary>
        public override IReadOnlyDictionary<string, IEnumerable<string>> GetResultGroupings()
        {
            // A collection initializer calls Add for each entry, so if the two localized headings
            // resolved to the same text this call would throw ArgumentException for the duplicate
            // key.
            return new Dictionary<string, IEnumerable<string>>
            {
                { string.Empty,
                    _scalarResultAttributeTags.Select(row => row.ToString()).ToArray() },
                { Resources.Strings.Modulation,
                    _modulationArrayResultsAttributeTags.Select(row => row.ToString()).ToArray() },
                { Resources.Strings.Switching,
                    _switchingArrayResultsAttributeTags.Select(row => row.ToString()).ToArray() }
            };
        }
    }
}
