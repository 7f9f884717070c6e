namespace ShippingLogic.TranssmartV2
{
    /// <summary>
    /// Shared constant strings for this carrier: address type codes, additional reference types, a
    /// custom field name and cache keys. The reference type values are passed on as they stand, so
    /// changing one changes what is sent and must match what the receiving side accepts; each is
    /// within the 3-30 character range noted on it.
    /// </summary>
    public static class Constants
    {
        #region Fields

        /// <summary>
        ///     A new line character.
        /// </summary>
        public static readonly string NewLine = "\n";

        /// <summary>
        ///     Indicates that the address is for sending.
        /// </summary>
        public static readonly string AddressTypeSend = "SEND";

        /// <summary>
        ///     Indicates that the address is for invoicing.
        /// </summary>
        public static readonly string AddressTypeInvoice = "INVC";

        /// <summary>
        ///     Indicates that the address is for receiving.
        /// </summary>
        public static readonly string AddressTypeRecieve = "RECV";

        /// <summary>
        ///     Indicates that the address is for a third party.
        /// </summary>
        public static readonly string AddressTypeThirdParty = "3PTY";

        /// <summary>
        ///     Indicates that the additional reference type is for other.
        /// </summary>
        /// <remarks>
        ///     3-30 characters.
        /// </remarks>
        public static readonly string AdditionalReferenceTypeOther = "OTHER";

        /// <summary>
        ///     Indicates that the additional reference type is for an order.
        /// </summary>
        /// <remarks>
        ///     3-30 characters.
        /// </remarks>
        public static readonly string AdditionalReferenceTypeOrder = "ORDER";

        /// <summary>
        ///     Indicates that the additional reference type is for a project.
        /// </summary>
        /// <remarks>
        ///     3-30 characters.
        /// </remarks>
        public static readonly string AdditionalReferenceTypeProject = "PROJECT";

        /// <summary>
        ///     Indicates that the additional reference type is for an invoice.
        /// </summary>
        /// <remarks>
        ///     3-30 characters.
        /// </remarks>
        public static readonly string AdditionalReferenceTypeInvoice = "INVOICE";

        /// <summary>
        ///     Indicates that the additional reference type is for your reference.
        /// </summary>
        /// <remarks>
        ///     3-30 characters.
        /// </remarks>
        public static readonly string AdditionalReferenceTypeYour = "YOUR_REFERENCE";

        /// <summary>
        ///     Indicates that the custom field is for shipment reference.
        /// </summary>
        public static readonly string CustomFieldShipmentReference
            = "ShipmentReference";

        /// <summary>
        ///     Indicates that the additional reference type is for a debtor number.
        /// </summary>
        /// <remarks>
        ///     3-30 characters.
        /// </remarks>
        public static readonly string AdditionalReferenceTypeDebtorNumber = "DELIVERYID";

        /// <summary>
        ///     Indicates that the additional reference type is for an engineer number.
        /// </summary>
        /// <remarks>
        ///     3-30 characters.
        /// </remarks>
        public static readonly string AdditionalReferenceTypeEngineerNumber = "ENGINEER";

        /// <summary>
        ///     Indicates that the additional reference type is for a delivery note.
        /// </summary>
        /// <remarks>
        ///     3-30 characters.
        /// </remarks>
        public static readonly string
            AdditionalReferenceTypeDeliveryNote = "DELIVERYNOTE";

        /// <summary>
        ///     Indicates that the additional reference type is for a service point.
        /// </summary>
        /// <remarks>
        ///     3-30 characters.
        /// </remarks>
        public static readonly string AdditionalReferenceTypeServicePoint = "SERVICEPOINT";

        /// <summary>
        ///     Indicates that the additional reference type is for a customer order.
        /// </summary>
        /// <remarks>
        ///     3-30 characters.
        /// </remarks>
        public static readonly string AdditionalReferenceTypeCustomerOrder = "CUSTOMERORDER";

        /// <summary>
        ///     Packages key.
        /// </summary>
        public static readonly string CachePackages = nameof(TranssmartV2) + "-" + "Packages";

        /// <summary>
        ///     IncoTerms key.
        /// </summary>
        public static readonly string CacheIncoTerms = nameof(TranssmartV2) + "-" + "IncoTerms";

        /// <summary>
        /// DefaultSettings key.
        /// </summary>
        public static readonly string CacheDefaultSettings = nameof(TranssmartV2) + "-" + "DefaultSettings";

        /// <summary>
        ///     BookingProfiles key.
        /// </summary>
        public static readonly string CacheBookingProfiles = nameof(TranssmartV2) + "-" + "BookingProfiles";

        /// <summary>
        ///     DispatchLocations key.
        /// </summary>
        public static readonly string CacheDispatchLocations
            = nameof(TranssmartV2) + "-" + "DispatchLocations";

        #endregion
    }
}
