/*
 * Implements the V2 shipper for the host shipping layer. It identifies itself, lists fixed package
 * type codes, creates shipments, cancels them and builds the list of service levels. Initialize
 * must run first, because it creates the V2Settings instance that the settings-based members read.
 * NewShipment keeps a saved counter in those settings and gives each new Shipment this shipper, a
 * generated id, and the printer and license objects from the constructor. Cancellation goes
 * through the API client built from the settings, while service levels come from cached booking
 * profiles, and ClearCache hands off to CacheHelper.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Wms.RemotingObjects.DocumentQueue;
using Wms.RemotingObjects.ExtensionMethods;
using Wms.RemotingObjects.Printing;
using Wms.RemotingObjects.Settings;
using Wms.RemotingObjects.ShippingLayers;
using Wms.RemotingObjects.ShippingLayers.Abstract;
using ShippingLogic.TranssmartV2.Helpers;
using ShippingLogic.TranssmartV2.Properties;
using ShippingLogic.TranssmartV2.Settings;
using TranssmartV2.Api.Models.Account;
using TranssmartV2.Extensions;
using TranssmartV2.Shared.Helpers;

namespace ShippingLogic.TranssmartV2
{
    public class Shipper : ShipperBase
    {
        #region Properties

        /// <summary>
        /// This stays null until Initialize runs. DimensionMandatory, NewShipment and the settings
        /// lookups all dereference it without a check.
        /// </summary>
        public V2Settings Settings { get; private set; }
        /// <summary>
        /// A new CachedObjectHelper is built on the current Settings at every read, so this
        /// property also needs Initialize to have run.
        /// </summary>
        public DefaultSettings DefaultSettings => new CachedObjectHelper(Settings).GetDefaultSettings(false);

        #endregion

        private readonly IAddPrintJob _printer;
        private readonly LicenseOptions _licenseOptions;

        /// <summary>
        /// This constructor leaves the printer and license fields null, and NewShipment then passes
        /// null for both to every Shipment it creates.
        /// </summary>
        public Shipper()
        {
        }

        /// <summary>
        /// Stores the two objects that NewShipment forwards unchanged to each Shipment.
        /// </summary>
        public Shipper(IAddPrintJob printer, LicenseOptions licenseOptions)
        {
            _printer = printer;
            _licenseOptions = licenseOptions;
        }

        /// <summary>
        /// This returns true regardless of the TranssmartV2UserRatesServiceToGetServiceLevels
        /// setting.
        /// </summary>
        public override bool SupportsRates => true;

        #region Identification

        public override string Name => "Transsmart V2";

        public override Bitmap Logo48 => Images.Transsmart_logo_48px;

        public override Bitmap Logo64 => Images.Transsmart_logo_64px;

        public override string Description => "Transsmart V2 shipping services";

        public override string UniqueId => "{98a79524-d65f-49c4-9d02-0044bd503c8c}";

        #endregion

        #region Initialize/Close

        /// <summary>
        /// Base initialization runs first. An existing Settings object is then kept rather than
        /// replaced, so repeated calls hand the same instance to OnGetSettings.
        /// </summary>
        public override void Initialize(ShipperInitInfo initInfo)
        {
            base.Initialize(initInfo);
            if (Settings == null) Settings = new V2Settings();
            OnGetSettings(Settings);
        }

        public override SystemSettings GetSettingsDirect()
        {
            // Returns the live instance, not a copy, so changes the caller makes to its fields are
            // seen by this shipper and by a later OnSaveSettings.
            return Settings;
        }

        public override void OnSaveSettings()
        {
            // Passes the same Settings instance to the base save routine, so only values held in
            // that object at this moment are handed over.
            OnSaveSettings(Settings);
        }

        #endregion

        #region Query settings

        //Whether the shipper knows it's requirement for weight and dimensons (default=false).
        public override bool DimensionMandatory => Settings.TranssmartV2DimensionsMandatory;

        #endregion

        #region ColliSpecification
        /// <summary>
        /// A new array is built on every read, so a caller that changes its copy does not affect
        /// later reads. The codes are passed on exactly as written, including mixed case, spaces
        /// and punctuation.
        /// </summary>
        public override string[] ColliSpecificationCodes => new[]
        {
            "TL-PALLET",
            "TL-CRATE",
            "DIVERS",
            "DIVERSEN",
            "DOCUMENTS",
            "DOCUMENT",
            "OVERSIZEDPALLET",
            "DISPLAYS80X120",
            "DIMKAR70X100",
            "BAG",
            "BLOKCHEP",
            "BARREL",
            "BOX",
            "BLOKPALLET",
            "BUNDEL",
            "CAGE",
            "COLLI",
            "CONTNR20FT",
            "CONTNR40FT",
            "CRATE",
            "ENVELOPE",
            "EUROCHEP",
            "CHEP",
            "EUROPALLET",
            "FTL",
            "KG",
            "LOADMETER",
            "M2",
            "M3",
            "PALLET",
            "ROLCONTAINER",
            "WEIGHT",
            "PALLET80X60",
            "PALLET-TL",
            "CRATE-TL",
            "PALLETPLAATS",
            "FEDEX_BOX",
            "FEDEX_PAK",
            "FEDEX_TUBE",
            "FEDEX_ENVELOPE",
            "MOLEN",
            "EENWEGPALLET",
            "PALLET70X100",
            "PALLET65X90",
            "PALLET46X64",
            "PALLET100X60",
            "PALLET600X80",
            "PALLET300X30",
            "LENGTEGOED",
            "PALLET60X50",
            "PALLET200X100",
            "PALLET145X105",
            "PALLET50X70",
            "BOXSMALL",
            "SP",
            "TM_COLLI",
            "TM_STUKGOED",
            "COLLI WAARDE",
            "PALLET WAARDE",
            "PEND",
            "PENDEL",
            "WIELEN",
            "ROL",
            "CONTNR40FT HC",
            "STUKGOED",
            "TAFELMODEL",
            "T?",
            "T0",
            "T1",
            "T2",
            "T3",
            "T6",
            "PALLET150X100",
            "PALLET175X100",
            "PALLET200X120",
            "DECK",
            "WEGWERPPALLET",
            "KAMELEON50x40",
            "VOUWCONTAINER",
            "DISPLAYS60X40",
            "EMMERS80X60",
            "REK66X45",
            "EMMER",
            "ZAK",
            "DOOS",
            "KOKER 60",
            "KOKER 80",
            "KOKER 100",
            "PLT175X115",
            "SPBLOK",
            "EURO",
            "PALLET160X80",
            "PALLET80X80",
            "OVERSIZED",
            "PLT120X100X80",
            "PLT120X100X120",
            "PLT120X100X240",
            "MATRAS",
            "LUIFEL",
            "DISPLAY",
            "DISPLAYS80X60",
            "KOKER",
            "NDOOS",
            "NEURO",
            "NHE",
            "NK01",
            "NK06",
            "NK08",
            "NKIST",
            "NL20",
            "NL30",
            "NL50",
            "NL60",
            "NPAK",
            "NPAL",
            "NPAR",
            "NRGB",
            "NTAN",
            "PAPIERPALLET",
            "NCOL",
            "WITGOED",
            "HEK",
            "RIJPLAAT",
            "MINIPALLET",
            "BDOOS",
            "BOX-L",
            "BOX-M",
            "BOX-S",
            "CARTON-L",
            "CARTON-M",
            "CARTON-S",
            "CARTON-XL",
            "LENGTECOLLI",
            "BAG-S",
            "BAG-M",
            "BAG-L",
            "BOX-XXS",
            "BOX-XS",
            "BOX-XL",
            "BOX-XXL",
            "MASTER-BOX",
            "HP",
            "BLOKPALLET_HT",
            "BOX_FRAGILE",
            "EUROPALLET_HT",
            "WWPALLET_HT",
            "WWPALLET",
            "GITTERBOX",
            "GBO",
            "DMP-PALLET",
            "FIETS",
            "DRUM",
            "HANG.VERV.",
            "HASPEL",
            "ROLCO VOL",
            "ROLCO LEEG",
            "KOOI",
            "IBC LEEG",
            "IBC VOL",
            "COL",
            "LEN",
            "PAK",
            "KWA",
            "HAL",
            "PAL",
            "EWP",
            "EUR",
            "dz",
            "LOOPBAND",
            "CROSSTRAINER",
            "ROEIER",
            "ZONNEPANPALLET",
            "PALLET60x40",
            "LADDER",
            "VOLGBUNDEL",
            "PST",
            "PALLET80X150",
            "PALLET90X170",
            "PALLET100X200",
            "3KWARTEURO",
            "3KWARTBLOK",
            "CO",
            "BPSTAPELBAAR",
            "EPSTAPELBAAR",
            "BPNIETSTAPELBAAR",
            "EPNIETSTAPELBAAR",
            "PK",
            "KRUIWAGEN",
            "POSTSTUK",
            "HAVENPALLET",
            "BOX300X145X110",
            "BOX300X150X280",
            "BOX300X150X200",
            "BOX460X300X130",
            "BOX356X356X356",
            "BOX356X305X203",
            "BOX457X305X76",
            "BOX500X360X300",
            "BOX160X160X160",
            "RUS254X102X102",
            "RUS254X178X102",
            "RUS254X178X178",
            "RUS356X356X254",
            "RUS280X280X280",
            "RUS559X559X280",
            "TBO600X400X400",
            "TBO350X350X350",
            "P1512",
            "P1612",
            "P1515",
            "Pallet A",
            "3W Fiets",
            "Viki",
            "Twinny-Plus",
            "Junio",
            "Double Rider",
            "Twinny",
            "Maxi",
            "VeloPlus",
            "Easy Spor",
            "Fun 2 gofiets",
            "O-pair-2fiets",
            "HJD Duotandem",
            "HJD 3w",
            "Easy Rider3",
            "Husky 3w fiets",
            "Tavara",
            "3-wiel fiets",
            "Vario3-wiel fiets",
            "Vario",
            "MidiFiets",
            "MaxiFiets",
            "ViktoriaFiets",
            "Loophulp City",
            "Tavara Balance",
            "Viktor",
            "QP",
            "LP",
            "FP",
            "CB-Pallet",
            "PLAAT",
            "PALLET230X80",
            "STBEUROP",
            "STBZONNEPANP",
            "SGUPACK",
            "BDLS",
            "PALLETHOOG",
            "PALLETLAAG",
            "PALLET90X60",
            "CANPALLET",
            "SMALLPALLET",
            "VLZO",
            "BTML",
            "PLWG",
            "PALLET60X80",
            "S70",
            "S30",
            "SD7",
            "SD3",
            "EUP",
            "EUM",
            "BLK",
            "BLO",
            "BUN",
            "620",
            "PALLET1",
            "REK",
            "CONTAINER",
            "ROLL",
            "SW1",
            "SW2",
            "SW3",
            "SW4",
            "SW5",
            "SW6",
            "WWEUROPALLET",
            "WWBLOKPALLET",
            "WWP140X80",
            "WWP200X60",
            "WWP240X240",
            "HLFPALLET",
            "BTNMOLEN",
            "COLG",
            "COLK",
            "COLN",
            "KRWAGEN",
            "LADERG2MTR",
            "BUNDELK",
            "BUNDELL",
            "PLTWAGEN",
            "TRPKAST",
            "BUNDELN",
            "TUBE",
            "CARTON",
            "2PALLETPLAATSEN",
            "3PALLETPLAATSEN",
            "4PALLETPLAATSEN",
            "5PALLETPLAATSEN",
            "BAND",
            "BATCH",
            "PUT",
            "LENGHTTILL3M",
            "LENGHT3MUP",
            "PALLET160X100",
            "BALE",
            "VAT",
            "BUCKET",
            "IPPPALLET",
            "BOX2",
            "PALLET2",
            "BUNDEL2",
            "KRAT",
            "ROL1",
            "BLOK",
            "BLOK1",
            "PALLETGRT",
            "PALLETGRT1",
            "00",
            "01",
            "02",
            "03",
            "04",
            "05",
            "06",
            "07",
            "08",
            "09",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15",
            "16",
            "PALLET3",
            "PALLET4",
            "PALLET5",
            "PALLET6",
            "BUNDEL1",
            "BUNDEL3",
            "ROL200-300",
            "ROL300-400",
            "ROL400-500",
            "PLAAT100X150",
            "PLAAT150X300",
            "COA",
            "QUC",
            "HANDCARRY",
            "CHEPSW1",
            "CHEPSW2",
            "CHEPSW3",
            "CHEPSW4",
            "CHEPSW5",
            "CHEPSW6",
            "HPL",
            "COLLO",
            "S90",
            "F2T",
            "F3T",
            "FBA",
            "FEG",
            "FEJ",
            "FER",
            "FES",
            "FFG",
            "FGB",
            "FHU",
            "FLO",
            "FMA",
            "FMC",
            "FMI",
            "FMN",
            "FOP",
            "FVC",
            "FVI",
            "FVK",
            "FVP",
            "FVT",
            "BRIEVENBUSPAKKET",
            "PALLET150X80",
            "SCOOTER",
            "ROLSTOEL",
            "LENGTE",
            "KWARTEURO",
            "HALVEEURO",
            "SLANGPALLET",
            "LENGTEPALLET",
            "DEMIPALLET",
            "DUSSELDORFER",
            "DUSS",
            "HUSKY",
            "MINI",
            "MIDI",
            "MAXI-COMFORT",
            "EASY-RIDER JR",
            "EASY-RIDER",
            "EASY-SPORT",
            "EASY-GO",
            "VIK",
            "VIKTORIA",
            "O-PAIR",
            "VELO-PLUS",
            "TWINNY KIVO 2W",
            "TWINNY KIVO 3W",
            "FUN2GO",
            "BALANCE",
            "LOOPHULP",
            "GO-CAB",
            "KIST",
            "0.50 EURO Pallet",
            "Whiteboard",
            "HANGCARTON",
            "HANGCA",
            "MINIPALLETV",
            "BLOKPALLETV",
            "EW",
            "EU",
            "BP",
            "DPSW1",
            "DPSW2",
            "DPSW3",
            "DPSW4",
            "DPSW5",
            "DPSW6",
            "COLD CHAIN",
            "COLD CHAIN CRATE",
            "B",
            "CB",
            "BOK",
            "EURO2",
            "FHKAR",
            "BLOKPALLETGROOT",
            "o2",
            "d1",
            "d2",
            "d3",
            "d4",
            "d5",
            "d7",
            "d9",
            "gb",
            "ib",
            "kr",
            "ks",
            "o3",
            "o4",
            "o7",
            "p2",
            "pp",
            "rc",
            "tr",
            "zk",
            "rl",
            "e1",
            "BWGN",
            "EWBK",
            "HBDL",
            "KBSR",
            "KLKT",
            "LMAT",
            "MAT",
            "MITR",
            "MT",
            "NE",
            "OBKT",
            "PALLETDUBBEL",
            "SK",
            "SPKS",
            "SPPL",
            "SW",
            "TBRU",
            "TMAT",
            "TRWG",
            "TTTF",
            "VSTER",
            "ZWBK",
            "PARCEL",
            "PACKET",
            "EUROPALLETNST",
            "PALLETNST",
            "BLOKPALLETNST",
            "PALLET80X60NST",
            "s1",
            "s2",
            "s3",
            "kd",
            "PALLET2M",
            "PALLET3M",
            "PAL3",
            "PAL1",
            "CHECP BLOK",
            "IBC",
            "IBC EURO",
            "PAL2",
            "CHEP EURO",
            "GIBO",
            "WEGWERPPAL",
            "PAL DIV",
            "PANEELDOOS",
            "MAILPACKAGE",
            "BIGBAG",
            "PAKKET",
            "F",
            "L",
            "N",
            "P",
            "E",
            "G",
            "HALFPALLET",
            "TTS pallet",
            "PALGRT1",
            "DISPLAYPALLET",
            "DISPLAYMINI",
            "BUIS",
            "STBEUROPALLET",
            "STBPALLET",
            "STBBLOKPALLET",
            "STBPALLET80X60",
            "TYRE",
            "HALVEPAL",
            "UPS Doos",
            "UPSBOX",
            "UPSBOX",
            "XLSCREEN",
            "UPSSCREEN",
            "UPSHALFLEN",
            "DOUCHEWAND",
            "BDL",
            "BLP",
            "KPL",
            "LDM",
            "COMPANY",
            "PALLET100X100",
            "EUROPLICHT",
            "BLOKPLCHT",
            "EP",
            "LEP_1",
            "SEP_1",
            "REP_1",
            "LBP_1",
            "SBP_1",
            "RBP_1",
            "HBP_1",
            "HEP_1",
            "BOX_1",
            "BOX_2",
            "LEP_2",
            "SEP_2",
            "REP_2",
            "LBP_2",
            "SBP_2",
            "RBP_2",
            "HBP_2",
            "HEP_2",
            "5033019",
            "LENGTECO",
            "Super Pallets",
            "SPECIAL PALLETS",
            "DISPPALLET",
            "OS1",
            "OS2",
            "OS3",
            "OS4",
            "OS5",
            "OS6",
            "OS7",
            "OS8",
            "OS9",
            "ICOL",
            "DPDPAK",
            "NEDPAK",
            "CASE",
            "STUKS",
            "ODDSIZE",
            "KUNSTSTOFPALLET",
            "ISPN80",
            "PALLET150X120",
            "PALLET160X120",
            "PALLET150X150",
            "SGUPALLET",
            "PALLET66X66",
            "PALLET77X77",
            "BOX3",
            "BOX4",
            "BOX5",
            "BOX6",
            "BOX7",
            "BOX8",
            "BOX9",
            "PLASTIEKPAK",
            "HOTTUB",
            "NOPACKAGESMALL",
            "NOPACKAGEMEDIUM",
            "NOPACKAGELARGE",
            "EN",
            "OT",
            "PL",
            "SK",
            "WB",
            "PALLETGROOT",
            "c1",
            "c2",
            "c3",
            "c4",
            "c5",
            "c6",
            "c7",
            "c8",
            "c9",
            "ca",
            "cc",
            "cd",
            "2,5PALLETPLAATSEN",
            "Commissie pallet 10 pak 150 KG",
            "Commissie pallet 20 pak 300 KG",
            "Commissie pallet 25 pak 375 KG",
            "CV",
            "ZENDING",
            "DV",
            "CAN",
            "FOIL",
            "EP1",
            "EP2",
            "EP3",
            "EP4",
            "BL",
            "HEU",
            "MQP",
            "COMPALLET10",
            "COMPALLET20",
            "COMPALLET25",
            "EP5",
            "ROLKAR",
            "PALLET210X120",
            "LVK",
            "LVG",
            "Pallet_klein",
            "Wegwerppallet_80x120",
            "Pallet_70x75",
            "Pallet_70x120",
            "Pallet_70x140",
            "Pallet_70x160",
            "Pallet_70x180",
            "Pallet_70x200",
            "Pallet_70x205",
            "Pallet_100x120",
            "Pallet_100x140",
            "PALLET100X120",
            "PALLET80X120",
            "EUROPALLETOVER",
            "PL 105/160",
            "PL 130/320",
            "PL 160/320",
            "PL 160/420",
            "PL 160/210",
            "PL 210/320",
            "PL 210/420",
            "ST 120/120",
            "NIETS",
            "EURO-WEGWERPPALLET",
            "BLOKPALLET-OVERSTEEK",
            "EURO-WWPPALLET",
            "BLOKPALLET-OVER",
            "EUROPALLET2",
            "d8",
            "CP10",
            "CP15",
            "CP20",
            "CP25",
            "CP30",
            "P20",
            "LCP10",
            "LAP",
            "BPAL620",
            "BPAL515",
            "BPAL415",
            "BPAL315",
            "BPAL200",
            "SOLARPALLET",
            "PALLETAFWIJK",
            "DUBSOLARPALLET",
            "SOLARPAL120X200",
            "BOX-B",
            "BOX-C",
            "BOX-A",
            "HALVEPALLET",
            "MULTIPALLET",
            "CHEPE",
            "ASEN",
            "ASEL",
            "BUNDEL 3",
            "BUNDEL 5",
            "INDUSTRIEP",
            "LT3M"
        };
        #endregion

        #region Shipment Handling

        /// <summary>
        /// Each call changes the saved counter, so merely creating a shipment uses up one number,
        /// whether or not a label is ever printed.
        /// </summary>
        public override ShipmentBase NewShipment()
        {
            // OnGetSettingMember is called for the counter field before the increment and
            // OnSaveSettingMember after it, so the id is built from the value handed to the save.
            // The field is found by name through reflection, so renaming TranssmartV2CurrentNumber
            // makes GetField return null for both calls.
            OnGetSettingMember(Settings.GetType().GetField("TranssmartV2CurrentNumber"), Settings);
            Settings.TranssmartV2CurrentNumber += 1;
            OnSaveSettingMember(Settings.GetType().GetField("TranssmartV2CurrentNumber"), Settings);

            // The id joins the counter digits and the tick count text after ReverseString, then
            // keeps the first 14 characters. For example, counter 100001 supplies six characters
            // and the tick text supplies the other eight, since current tick counts have 18
            // digits. Substring throws if the joined text is shorter than 14 characters.
            return new Shipment(this, //Current shipper
                $"{Settings.TranssmartV2CurrentNumber}{DateTime.Now.Ticks.ToString().ReverseString()}".Substring(0, 14), //Calculated unique
                _printer, //Printer object from main application
                _licenseOptions); //Licence key
        }

        #endregion

        public override bool VoidShipmentPackages(string[] trackingNumbers, byte[] customData, out string errors)
        {
            try
            {
                // Only customData identifies the shipment here. Its bytes are read as ASCII text
                // and used as the reference to cancel, and empty data or whitespace-only text
                // falls through to the no-custom-data message below.
                if (customData.HasAny())
                {
                    var reference = System.Text.Encoding.ASCII.GetString(customData);

                    if (!string.IsNullOrWhiteSpace(reference))
                    {
                        LogSink.Write(
                            $"Cancelling shipment associated with reference {reference}.",
                            LogSinkMessageTypes.Debug);

                        // Task.Run starts the async cancel on the thread pool, and Result blocks
                        // until it completes. A failure inside it is raised as an
                        // AggregateException, which the catch below reports by that exception's
                        // message.
                        var result = Task.Run(() => Helper.GetApiClient(Settings).CancelShipmentAsync(reference)).Result;
                        // A false result gives the resource message formatted with the reference,
                        // while success leaves errors empty, so callers can test errors as well as
                        // the return value.
                        errors = result ? string.Empty : string.Format(Resources.MsgCouldNotCacelShipmentRef, reference);

                        return result;
                    }
                }

                // Reached when there is no usable reference, before any API call is made.
                errors = Resources.MsgUnableCancelShipmentNoCustomData;
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, from the client or from the decoding, is logged and also returned
                // in errors. Each exit path sets errors before returning.
                LogSink.Write(ex.Message, LogSinkMessageTypes.Error);
                errors = ex.Message;

                return false;
            }
        }

        public override int GetServiceLevels(out Services services)
        {
            // services is assigned before the try, so the out parameter holds a list even when the
            // lookup throws.
            services = new Services();
            try
            {
                // The lookup passes false, whereas the settings value lists pass true to their
                // lookups.
                var bookingProfiles = new CachedObjectHelper(Settings).GetBookingProfiles(false);
                LogSink.Write(
                    $"GetServiceLevels: Retrieved {(bookingProfiles.HasAny() ? bookingProfiles.Count : 0)} services.",
                    LogSinkMessageTypes.Debug);
                if (bookingProfiles.HasAny())
                {
                    // Profiles are added in order of their Code, so the resulting list is sorted
                    // regardless of how the cache returns them.
                    foreach (var bookingProfile in bookingProfiles.OrderBy(e => e.Value.Code))
                    {
                        // A profile is kept only if its MailType parses as an int. For example,
                        // "3" gives 3, while "" or "A1" skips that profile with a log line instead
                        // of failing the whole list.
                        if (int.TryParse(bookingProfile.Value.MailType, out var mailType))
                        {
                            // Arguments are taken from the profile in this order: carrier, service
                            // level time, cost centre, incoterms, other service level, code,
                            // description and the parsed mail type.
                            services.Add(new Service(bookingProfile.Value.Carrier,
                                bookingProfile.Value.ServiceLevelTime,
                                bookingProfile.Value.CostCenter,
                                bookingProfile.Value.Incoterms,
                                bookingProfile.Value.ServiceLevelOther,
                                bookingProfile.Value.Code,
                                bookingProfile.Value.Description,
                                mailType));
                        }
                        else
                        {
                            // Written without a message type, unlike the debug and error entries
                            // elsewhere in this class.
                            LogSink.Write($"The mail type of the selected service could not be converted to an int. The value of the mail type is {bookingProfile.Value.MailType}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure part-way through is only logged, so the services added before it are
                // kept.
                LogSink.Write(ex.Message, LogSinkMessageTypes.Error);
            }

            // The count reflects only the profiles that were added, so profiles skipped for their
            // mail type, or cut off by an exception, are not included.
            return services.Count;
        }

        public override void ClearCache()
        {
            // This shipper keeps no cache of its own, since DefaultSettings and GetServiceLevels
            // create a new CachedObjectHelper on each use.
            CacheHelper.ClearCache();
        }
    }
}
