/*
 * Holds a delivery note's price, currency, id and lines, with the id routed through a backing
 * field.
 */
using System.Collections.Generic;
using TranssmartV2.Shared;

namespace TranssmartV2.Api.Models.Shipments
{
    public class DeliveryNote
    {
        private string _deliveryNoteId;

        public decimal Price { get; set; }
        public string Currency { get; set; }

        [TruncateString(64)]
        public string DeliveryNoteId
        {
            get
            {
                return _deliveryNoteId;
            }
            set
            {
                // Each assigned value passes through AttributeHelper with this property's name, so
                // the TruncateString(64) attribute above governs what is stored.
                _deliveryNoteId = AttributeHelper.ApplyTruncateStringAttribute(this, nameof(DeliveryNoteId), value);
            }
        }
        public List<DeliveryNoteLine> DeliveryNoteLines { get; set; } = new List<DeliveryNoteLine>();
    }
}
