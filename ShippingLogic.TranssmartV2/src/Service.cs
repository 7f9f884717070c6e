using Wms.RemotingObjects.ShippingLayers.Abstract;

namespace ShippingLogic.TranssmartV2
{
    /// <summary>
    /// Service level for this carrier. The values are fixed at construction, and MailType is sent
    /// with shipment documents as the template id.
    /// </summary>
    public class Service : ServiceBase
    {
        #region Public Properties

        /// <summary>
        ///     The mail type.
        /// </summary>
        public int MailType { get; }
        #endregion

        #region Public Properties

        /// <summary>
        ///     The inco terms.
        /// </summary>
        public string IncoTerms { get; }

        /// <summary>
        ///     The cost center.
        /// </summary>
        public string CostCenter { get; }

        /// <summary>
        ///     The carrier code.
        /// </summary>
        public string CarrierCode { get; }

        /// <summary>
        ///     Name.
        /// </summary>
        public override string Name { get; }

        /// <summary>
        ///     The service level code.
        /// </summary>
        public string ServiceLevelCode { get; }

        /// <summary>
        ///     Other service level code.
        /// </summary>
        public string ServiceLevelOther { get; }

        /// <summary>
        ///     Description.
        /// </summary>
        public override string Description { get; }

        /// <summary>
        ///     Id.
        /// </summary>
        public override string Id
        {
            // Built from five parts joined with "|", for example "C1|EXP|CC9|DAP|X"; a null part
            // gives an empty field, so the separators always remain. A "|" inside any part would
            // break splitting the id back apart, and the order of parts must stay the same for
            // stored ids to match.
            get
            {
                return CarrierCode
                       + "|"
                       + ServiceLevelCode
                       + "|"
                       + CostCenter
                       + "|"
                       + IncoTerms
                       + "|"
                       + ServiceLevelOther;
            }
        }

        #endregion

        /// <summary>
        ///     Initializes an object of type <see cref="Service" />.
        /// </summary>
        /// <param name="carrierCode"> The carrier code. </param>
        /// <param name="serviceLevelCode"> The service level code. </param>
        /// <param name="costCenter"> The cost center. </param>
        /// <param name="incoTerms"> The inco terms. </param>
        /// <param name="serviceLevelOther"> The other service level code. </param>
        /// <param name="name"> The name </param>
        /// <param name="mailType"> The mail type </param>
        public Service
        (
            string carrierCode,
            string serviceLevelCode,
            string costCenter,
            string incoTerms,
            string serviceLevelOther,
            string name,
            string description,
            int mailType
        )
        {
            Name = name;
            MailType = mailType;
            IncoTerms = incoTerms;
            CostCenter = costCenter;
            CarrierCode = carrierCode;
            Description = description;
            ServiceLevelCode = serviceLevelCode;
            ServiceLevelOther = serviceLevelOther;
        }
    }
}
