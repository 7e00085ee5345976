/*
 * Defines the value types that describe a GeoNetworking station and its packets: link-layer and
 * GeoNetworking addresses, position data, short and long position vectors, the common header, the
 * full packet and a packet paired with a link-layer address. It also holds a table of static
 * settings and static pools of prebuilt addresses, position data and location-service packets.
 * Each struct has Equals, GetHashCode and Assign. Assign copies field by field and hands nested
 * structs to their own Assign, so copying a packet walks header → long position vector → address →
 * MID. Each hash is a wrapping sum of fields that its Equals also compares, so equal values always
 * hash equal. The pools are filled in static constructors, and GNPacketPool copies values out of
 * GNAddressPool, PositionDataPool and the MIB when it is first used.
 */
using System;
using System.Text;

namespace GNCommonTypes
{
	/// <summary>
	/// link layer address structure
	/// </summary>
    public struct LLAddress
    {
        /// <summary>
        /// hAddr holds the upper 16 bits and lAddr the lower 32, which gives 48 bits in all;
        /// ToString prints them as 4 plus 8 hex digits, always 12 characters.
        /// </summary>
        public ushort hAddr;
        public uint lAddr;

        /// <summary>
        /// This is a sentinel with both parts set to all ones by the static constructor. Because
        /// LLAddress is a struct, reading this field gives a copy, so changing that copy leaves the
        /// sentinel as it was.
        /// </summary>
        public static LLAddress nullAddress;

        /// <summary>
        /// Sums the two parts in the default unchecked context, so overflow wraps. For example,
        /// nullAddress gives (int)0xFFFFFFFF = -1, plus 0xFFFF = 65535, for a result of 65534.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)this.lAddr + this.hAddr;
        }
        /// <summary>
        /// The runtime runs this before nullAddress is first read, so the sentinel is never
        /// observed in its zero state.
        /// </summary>
        static LLAddress()
        {
            nullAddress = new LLAddress();
            nullAddress.hAddr = 0xFFFF;
            nullAddress.lAddr = 0xFFFFFFFF;
        }
        /// <summary>
        /// Only hAddr is tested, so any address whose upper part is 0xFFFF counts as null whatever
        /// lAddr holds. For example, hAddr 0xFFFF with lAddr 0 is null, while hAddr 0 with lAddr
        /// 0xFFFFFFFF is not.
        /// </summary>
        public bool isNull()
        {
            return this.hAddr == 0xFFFF;
        }

        /// <summary>
        /// Both parts must match. A boxed value of another type, or null, fails the type test and
        /// returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is LLAddress))
                return false;

            LLAddress addr = (LLAddress)obj;

            return addr.hAddr == this.hAddr && addr.lAddr == this.lAddr;
        }
        /// <summary>
        /// Writes into the storage this call is made on. When it is called through a field or array
        /// element, that field or element changes; when it is called on a local copy, the original
        /// stays unchanged.
        /// </summary>
        public void Assign(LLAddress r)
        {
            this.hAddr = r.hAddr;
            this.lAddr = r.lAddr;
        }
        /// <summary>
        /// X4 and X8 pad with zeros. For example, hAddr 0 and lAddr 3 give "000000000003", and
        /// nullAddress gives "FFFFFFFFFFFF".
        /// </summary>
        public override string ToString()
        {
            return this.hAddr.ToString("X4") + this.lAddr.ToString("X8");
        }
    }

	/// <summary>
	/// GeoNetworking address structure
	/// </summary>
    public struct GNAddress
    {
        public bool manuallyConfigured; //B0:选择全局唯一还是本地唯一
        public bool isRoadside;         //  7B: 本地地址中，T车 F路边单元（RSU）
        public byte stationType;        // 6B: 0-Unknown, 1-Pedestrian, 2-Cyclist,3-Moped,4-Motorcycle,5-Passenger,6-Bus,7-Light Truck,8-Heavy Truck,	9-Trailer,10-Special Vehicles,	11-Tram,12-15-Reserved
        public bool isPrivate;          // 47B:"0-Public Station", "1-Private Station"
        public short coutryCode;        // 45B: ISO 3166-1 Country Code 10bits
        /// <summary>
        /// Equals compares all six fields, but ToString prints only this one.
        /// </summary>
        public LLAddress MID;         // 48bits MID

        /// <summary>
        /// Each flag adds 0 or 1 to the MID hash, country code and station type. For example,
        /// GNAddressPool.a3 gives MID hash 3 + 0 + 0 + isPrivate 1 = 4, and a1 gives 1 + 0 = 1.
        /// </summary>
        public override int GetHashCode()
        {
            return this.MID.GetHashCode() + this.coutryCode + this.stationType
                + (this.manuallyConfigured ? 1:0) + (this.isRoadside? 1:0)
                + (this.isPrivate ? 1 : 0);
        }

        /// <summary>
        /// For anything that is not a GNAddress, this falls back to ValueType.Equals, which yields
        /// false for null or for a different runtime type.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is GNAddress))
                return base.Equals(obj);

            GNAddress addr = (GNAddress)obj;
            return this.MID.Equals(addr.MID)
                && this.manuallyConfigured == addr.manuallyConfigured
                && this.isRoadside == addr.isRoadside
                && this.stationType == addr.stationType
                && this.isPrivate == addr.isPrivate
                && this.coutryCode == addr.coutryCode;
        }
        /// <summary>
        /// MID is copied through LLAddress.Assign so that the nested struct is updated in place;
        /// the scalar fields are then copied one by one.
        /// </summary>
        public void Assign(GNAddress r)
        {
            this.MID.Assign(r.MID);
            this.manuallyConfigured = r.manuallyConfigured;
            this.isRoadside = r.isRoadside;
            this.stationType = r.stationType;
            this.isPrivate = r.isPrivate;
            this.coutryCode = r.coutryCode;
        }

        /// <summary>
        /// Only the 48-bit MID is printed, so two addresses that differ only in flags, station type
        /// or country code produce the same text even though Equals tells them apart.
        /// </summary>
        public override string ToString()
        {
            return this.MID.ToString();
        }
    }

    /// <summary>
    /// Holds five fixed addresses that differ mainly by MID.lAddr 1 to 5, all with hAddr 0, so none
    /// of them isNull. a1 and a2 are public and a3 to a5 are private. coutryCode is never set here,
    /// so it stays 0 in all five.
    /// </summary>
    public class GNAddressPool
    {
        public static GNAddress a1;
        public static GNAddress a2;
        public static GNAddress a3;
        public static GNAddress a4;
        public static GNAddress a5;

        /// <summary>
        /// Because these are fields and not properties, assignments such as a1.MID.hAddr change the
        /// stored struct directly. The new GNAddress() calls only reset each one to zero first.
        /// </summary>
        static GNAddressPool()
        {
            a1 = new GNAddress();
            a2 = new GNAddress();
            a3 = new GNAddress();
            a4 = new GNAddress();
            a5 = new GNAddress();

            a1.MID.hAddr = 0;
            a1.MID.lAddr = 1;
            a1.stationType = 0;
            a1.manuallyConfigured = false;
            a1.isPrivate = false;
            a1.isRoadside = false;

            a2.MID.hAddr = 0;
            a2.MID.lAddr = 2;
            a2.stationType = 0;
            a2.manuallyConfigured = false;
            a2.isPrivate = false;
            a2.isRoadside = false;

            a3.MID.hAddr = 0;
            a3.MID.lAddr = 3;
            a3.stationType = 0;
            a3.manuallyConfigured = false;
            a3.isPrivate = true;
            a3.isRoadside = false;

            a4.MID.hAddr = 0;
            a4.MID.lAddr = 4;
            a4.stationType = 0;
            a4.manuallyConfigured = false;
            a4.isPrivate = true;
            a4.isRoadside = false;

            a5.MID.hAddr = 0;
            a5.MID.lAddr = 5;
            a5.stationType = 0;
            a5.manuallyConfigured = false;
            a5.isPrivate = true;
            a5.isRoadside = false;
        }
    }

	/// <summary>
	/// latitude, longitude, timestamp
	/// </summary>
    public struct MinPositionData
    {
        public uint timestamp;
        public int lattitude;
        public int longitude;

        /// <summary>
        /// Sums in unchecked arithmetic, so the cast and the additions wrap. For example,
        /// PositionDataPool.mpd3 has timestamp 0x80000001, which casts to -2147483647; adding 3 and
        /// 1 gives -2147483643.
        /// </summary>
        public override int GetHashCode()
        {
            return this.lattitude + this.longitude + (int)this.timestamp;
        }

        /// <summary>
        /// A match needs all three fields equal, so the same location with a different timestamp
        /// counts as a different value.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is MinPositionData))
                return false;

            MinPositionData data = (MinPositionData)obj;

            return this.timestamp == data.timestamp
                && this.lattitude == data.lattitude
                && this.longitude == data.longitude;
        }
        public void Assign(MinPositionData r)
        {
            this.timestamp = r.timestamp;
            this.longitude = r.longitude;
            this.lattitude = r.lattitude;
        }
    }

	/// <summary>
	/// area info
	/// </summary>
	public struct AreaInfo
    {
        /// <summary>
        /// These fields are private, and within this struct only Assign writes them, by copying
        /// from another instance. A new AreaInfo keeps all five at zero until one is assigned into
        /// it.
        /// </summary>
        private int lattitude;
        private int longitude;
        private ushort distA;
        private ushort distB;
        private ushort angle;

		/// <summary>
		/// Adds the two signed coordinates and the three unsigned values. The sum wraps on
		/// overflow, and equal areas still give equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			return this.lattitude + this.longitude + this.distA + this.distB + this.angle;
		}

		/// <summary>
		/// Every one of the five private fields must match for two areas to be equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is AreaInfo))
				return false;

			AreaInfo data = (AreaInfo)obj;

			return this.lattitude == data.lattitude
				&& this.longitude == data.longitude
				&& this.distA == data.distA
				&& this.distB == data.distB
				&& this.angle == data.angle;
		}
		/// <summary>
		/// Because the fields are private, Assign is how another AreaInfo's values get copied into
		/// a packet's areaInfo.
		/// </summary>
		public void Assign(AreaInfo r)
		{
			this.lattitude = r.lattitude;
			this.longitude = r.longitude;
			this.distA = r.distA;
			this.distB = r.distB;
			this.angle = r.angle;
		}
	}

	/// <summary>
	/// additional position data
	/// </summary>
	public struct AddPositionData
    {
        public short speed;
        public ushort heading;
        public byte posAccuracy;
        public byte speedAccuracy;
        public byte headingAccuracy;
        public byte tstAccuracy;
        public short altitude;
        public byte altAccuracy;
		
        /// <summary>
        /// Adds all eight fields, each widened to int. For example, PositionDataPool.apd1 gives
        /// speed 1 + heading 0 + five accuracies of 1 each + altitude 0 = 6, and apd2 gives 7
        /// because its heading is 1.
        /// </summary>
        public override int GetHashCode()
        {
            return this.speed + this.heading + this.posAccuracy + this.speedAccuracy 
                + this.headingAccuracy + this.tstAccuracy + this.altAccuracy + this.altitude;
        }

        /// <summary>
        /// Compares field by field and returns false at the first difference. The order of the
        /// checks changes only how soon it stops, not the result.
        /// </summary>
        public override bool Equals(object obj)
        {
			if (!(obj is AddPositionData))
				return false;

			AddPositionData data = (AddPositionData)obj;

			if (data.speed != this.speed)
				return false;

			if (data.heading != this.heading)
				return false;

			if (data.posAccuracy != this.posAccuracy)
				return false;

			if (data.speedAccuracy != this.speedAccuracy)
				return false;

			if (data.headingAccuracy != this.headingAccuracy)
				return false;

			if (data.tstAccuracy != this.tstAccuracy)
				return false;

			if (data.altitude != this.altitude)
				return false;

			if (data.altAccuracy != this.altAccuracy)
				return false;

			return true;
        }
        /// <summary>
        /// Copies every field, so after the call Equals(r) holds.
        /// </summary>
        public void Assign(AddPositionData r)
        {
            this.speed = r.speed;
            this.heading = r.heading;
            this.posAccuracy = r.posAccuracy;
            this.speedAccuracy = r.speedAccuracy;
            this.headingAccuracy = r.headingAccuracy;
            this.tstAccuracy = r.tstAccuracy;
            this.altitude = r.altitude;
            this.altAccuracy = r.altAccuracy;
        }
    }
	
	/// <summary>
	/// short position vector
	/// </summary>
	public struct ShortPositionVector
    {
        /// <summary>
        /// Carries only an address and minimum position data, with no additional data. GNPacket
        /// uses it for destLPV.
        /// </summary>
        public GNAddress gnAddr;
        public MinPositionData posData;
        public override int GetHashCode()
        {
            // Combines the two nested hashes, each of which is a field sum as well, so wraparound
            // can happen at any level.
            return this.gnAddr.GetHashCode() + this.posData.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ShortPositionVector))
                return false;

            ShortPositionVector data = (ShortPositionVector)obj;
            // Both the address and the position must match. The address comparison includes flags
            // and country code, not just the MID.
            return this.gnAddr.Equals(data.gnAddr) && this.posData.Equals(data.posData);
        }

        public void Assign(ShortPositionVector r)
        {
            // Calls Assign on each field in turn so that both nested structs are overwritten in
            // place.
            this.gnAddr.Assign(r.gnAddr);
            this.posData.Assign(r.posData);
        }
    }

	/// <summary>
	/// long position vector
	/// </summary>
	public struct LongPositionVector
    {
        /// <summary>
        /// Adds AddPositionData to what ShortPositionVector holds. It is used for both the header's
        /// sender and the packet's source.
        /// </summary>
        public GNAddress gnAddr;
        public MinPositionData posData;
        public AddPositionData addData;
        public override int GetHashCode()
        {
            // Three nested sums are added, and each of them may already have wrapped.
            return this.gnAddr.GetHashCode() + this.posData.GetHashCode() + this.addData.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is LongPositionVector))
                return false;

            LongPositionVector data = (LongPositionVector)obj;
            // All three parts must match, including every accuracy field in addData.
            return this.gnAddr.Equals(data.gnAddr) 
                && this.posData.Equals(data.posData) 
                && this.addData.Equals(data.addData);
        }

        public void Assign(LongPositionVector r)
        {
            // Updates each nested struct in place, which copies the whole vector down to the MID.
            this.gnAddr.Assign(r.gnAddr);
            this.posData.Assign(r.posData);
            this.addData.Assign(r.addData);
        }
    }

	/// <summary>
	/// common header
	/// </summary>
	public struct CommonGNPHeader
    {
        public byte version;
        public EmbeddedPacketType embPType;
        public HeaderType hdType;
        public GNStationType stationType;
        public ushort payloadlength;
        public byte trafficClass;
        public byte hopLimit;
        public LongPositionVector senderLPV;

        /// <summary>
        /// Only senderLPV, embPType, hdType, payloadlength and hopLimit feed the hash. Headers that
        /// differ only in version, stationType or trafficClass collide, but Equals still separates
        /// them.
        /// </summary>
        public override int GetHashCode()
        {
            return this.senderLPV.GetHashCode()
                + (int)this.embPType + (int)hdType
                + this.payloadlength + this.hopLimit;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is CommonGNPHeader))
                return false;

            CommonGNPHeader header = (CommonGNPHeader)obj;

            // Unlike the hash, this compares all eight fields.
            return this.senderLPV.Equals(header.senderLPV)
                && this.version == header.version
                && this.embPType == header.embPType
                && this.hdType == header.hdType
                && this.stationType == header.stationType
                && this.payloadlength == header.payloadlength
                && this.trafficClass == header.trafficClass
                && this.hopLimit == header.hopLimit;
        }
        
        public void Assign(CommonGNPHeader r)
        {
            // Copies the nested sender vector through its Assign and then the seven scalar fields.
            this.senderLPV.Assign(r.senderLPV);
            this.version = r.version;
            this.embPType = r.embPType;
            this.hdType = r.hdType;
            this.stationType = r.stationType;
            this.payloadlength = r.payloadlength;
            this.trafficClass = r.trafficClass;
            this.hopLimit = r.hopLimit;
        }
    }

	/// <summary>
	/// GeoNetworking Protocol
	/// </summary>
    public struct GNPacket
    {
        /// <summary>
        /// Which fields matter depends on comHeader.hdType. ToString reads soughtAddr for
        /// LS_REQUEST, destLPV for LS_REPLY and payload for GEOUNICAST.
        /// </summary>
        public CommonGNPHeader comHeader;
        public ushort seqNumber;
        public uint lifeTime;
        public LongPositionVector sourceLPV;
        public ShortPositionVector destLPV;
        public GNAddress soughtAddr;
        public AreaInfo areaInfo;
        /// <summary>
        /// This is the only reference-type field. Assign and Clone copy the reference, and since
        /// strings are immutable, changing one packet's text means assigning a new string to that
        /// packet alone.
        /// </summary>
        public string payload;

        /// <summary>
        /// A sentinel marked by version 255 and HeaderType.NULL, with every other field at its
        /// default. Like any struct static, reading it yields a copy.
        /// </summary>
        public static GNPacket nullPacket;

        static GNPacket()
        {
            nullPacket = new GNPacket();
            nullPacket.comHeader.version = 255;
            nullPacket.comHeader.hdType = HeaderType.NULL;
        }

        /// <summary>
        /// Only the version byte is checked. A packet with hdType NULL but version 0 is not null,
        /// and any packet whose version is 255 is.
        /// </summary>
        public bool isNull()
        {
            return this.comHeader.version == 255;
        }

        /// <summary>
        /// Recomputed from the MIB on every read. Relevance is shifted to bit 4 and up, while
        /// reliability and latency are masked to 2 bits each. With the default MIB: 3&lt;&lt;4 =
        /// 48, (10&amp;3)&lt;&lt;2 = 8, 10&amp;3 = 2, giving 58 (0x3A). The byte cast keeps only
        /// the low 8 bits.
        /// </summary>
        public static byte InitialTrafficClass
        {
            get
            {
                return (byte)((MIB.itsGnTrafficClassRelevance << 4)
                    | ((MIB.itsGnTrafficClassReliability & 0x03) << 2)
                    | (MIB.itsGnTrafficClassLatency & 0x03));
            }
        }

        public override int GetHashCode()
        {
            // Uses the header, seqNumber and the three address-bearing parts, but leaves out
            // areaInfo, payload and lifeTime. Equals also checks those three, so packets that
            // differ only in them share a hash.
            return this.comHeader.GetHashCode() + this.seqNumber
                + this.sourceLPV.GetHashCode() + this.destLPV.GetHashCode()
                + this.soughtAddr.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is GNPacket))
                return false;

            GNPacket pack = (GNPacket)obj;
            // Compares every field. The static string.Equals treats two null payloads as equal and
            // does not throw when one side is null.
            return this.comHeader.Equals(pack.comHeader)
                && this.sourceLPV.Equals(pack.sourceLPV)
                && this.destLPV.Equals(pack.destLPV)
                && this.soughtAddr.Equals(pack.soughtAddr)
                && this.areaInfo.Equals(pack.areaInfo)
                && string.Equals(this.payload, pack.payload)
                && this.seqNumber == pack.seqNumber
                && this.lifeTime == pack.lifeTime;
        }

        public void Assign(GNPacket r)
        {
            // Nested structs are copied in place through their Assign, while the scalars and the
            // payload reference are copied directly.
            this.comHeader.Assign(r.comHeader);
            this.sourceLPV.Assign(r.sourceLPV);
            this.destLPV.Assign(r.destLPV);
            this.soughtAddr.Assign(r.soughtAddr);
            this.areaInfo.Assign(r.areaInfo);
            this.seqNumber = r.seqNumber;
            this.lifeTime = r.lifeTime;
            this.payload = r.payload;
        }

        /// <summary>
        /// A struct constructor must assign every field before it can call an instance method such
        /// as Assign. The eight lines before that call do this, and Assign then overwrites them
        /// with r's values. Removing any one of those lines stops this from compiling.
        /// </summary>
        public GNPacket(GNPacket r)
        {
            this.comHeader = new CommonGNPHeader();
            this.sourceLPV = new LongPositionVector();
            this.destLPV = new ShortPositionVector();
            this.soughtAddr = new GNAddress();
            this.areaInfo = new AreaInfo();
            this.seqNumber = r.seqNumber;
            this.lifeTime = r.lifeTime;
            this.payload = r.payload;
            this.Assign(r);
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            // Every HeaderType listed prints its own name. HeaderType.NULL and any value not
            // listed fall to the default case and print "NULL".
            switch (this.comHeader.hdType)
            {
                case HeaderType.ANY:
                    str.Append("ANY");
                    break;
                case HeaderType.BEACON:
                    str.Append("BEACON");
                    break;
                case HeaderType.GEOANYCAST_CIRCLE:
                    str.Append("GEOANYCAST_CIRCLE");
                    break;
                case HeaderType.GEOANYCAST_RECT:
                    str.Append("GEOANYCAST_RECT");
                    break;
                case HeaderType.GEOBROADCAST_CIRCLE:
                    str.Append("GEOBROADCAST_CIRCLE");
                    break;
                case HeaderType.GEOBROADCAST_ELIP:
                    str.Append("GEOBROADCAST_ELIP");
                    break;
                case HeaderType.GEOBROADCAST_RECT:
                    str.Append("GEOBROADCAST_RECT");
                    break;
                case HeaderType.GEOANYCAST_ELIP:
                    str.Append("GEOANYCAST_ELIP");
                    break;
                case HeaderType.GEOUNICAST:
                    str.Append("GEOUNICAST");
                    break;
                case HeaderType.LS_REPLY:
                    str.Append("LS_REPLY");
                    break;
                case HeaderType.LS_REQUEST:
                    str.Append("LS_REQUEST");
                    break;
                case HeaderType.TSB_MULTI_HOP:
                    str.Append("TSB_MULTI_HOP");
                    break;
                case HeaderType.TSB_SINGLE_HOP:
                    str.Append("TSB_SINGLE_HOP");
                    break;
                default:
                    str.Append("NULL");
                    break;
            }
            // The source address comes before the sender address. For example, GNPacketPool.lsReq2
            // prints "LS_REQUEST-000000000002-000000000003-000000000001": source a2, sender a3,
            // sought a1.
            str.Append("-").Append(this.sourceLPV.gnAddr.ToString())
                .Append("-").Append(comHeader.senderLPV.gnAddr.ToString());
            // Only a location-service request adds the sought address, and only a reply adds the
            // destination address. StringBuilder.Append(object) formats them through
            // GNAddress.ToString, which prints just the MID.
            if (this.comHeader.hdType == HeaderType.LS_REQUEST)
                str.Append("-").Append(this.soughtAddr);
            else if (this.comHeader.hdType == HeaderType.LS_REPLY)
                str.Append("-").Append(this.destLPV.gnAddr);
            // The payload goes inside angle brackets only for GEOUNICAST. A null payload appends
            // nothing, which leaves "<>".
            if (this.comHeader.hdType == HeaderType.GEOUNICAST)
                str.Append('<').Append(this.payload).Append('>');
            return str.ToString();
        }

        /// <summary>
        /// Starts from a zeroed packet and copies every field through Assign, so the result equals
        /// this packet and shares its payload string.
        /// </summary>
        public GNPacket Clone()
        {
            GNPacket pack = new GNPacket();
            pack.Assign(this);
            return pack;
        }

    }	

	/// <summary>
	/// GeoNetworking Management Information Base
	/// </summary>
    public class MIB
    {
        /// <summary>
        /// Every setting is a mutable static that is read when it is used. InitialTrafficClass
        /// reads the three traffic-class values on each call, while GNPacketPool reads them once,
        /// when its static constructor runs.
        /// </summary>
        public static LocalAddrConfMethod itsGnLocalAddrCongMethod
            = LocalAddrConfMethod.AUTO;

        public static int itsGnLocalGnAddr = 1;
        public static byte itsGnProtocolVersion = 0;
        public static GNStationType itsGnStationtype = GNStationType.VEHICLE;

        public static int itsGnMinimumUpdateFrequencyLPV = 1000;
        public static int itsGnMaxPacketLifetime = 600;
        public static int itsGnMinPacketRepetitionInterval = 100;
        public static int itsGnBeaconServiceRetransmitTimer = 3000;
        /// <summary>
        /// Evaluated once, during static initialization. It relies on itsGnMaxPacketLifetime being
        /// declared above it, so it sees 600 and gets 150; changing the lifetime later does not
        /// update this value.
        /// </summary>
        public static int itsGnBeaconServiceMaxJitter = MIB.itsGnMaxPacketLifetime / 4;
        public static byte itsGnDefaultHopLimit = 10;
        public static int itsGnLocationServiceRetransmitTimer = 1000;
        public static int itsGnLocationServiceMaxRetrans = 10;
        public static int itsGnLifetimeLocTE = 20;
        public static int itsGnLocationServicePacketBufferSize = 10;

        public static int itsGnUcForwardingPacketBufferSize = 256;
        public static int itsGnBcForwardingPacketBufferSize = 1024;
        public static GUCForwardAlgorithm itsGnGeoUnicastForwardingAlgorithm
            = GUCForwardAlgorithm.GREEDY;
        public static GBCForwardAlgorithm itsGnGeoBroadcastForwardingAlgorithm
            = GBCForwardAlgorithm.SIMPLE;
        public static int itsGnCbfPacketBufferSize = 256;
        public static int itsGnGeoUnicastCbfMinTime = 1;
        public static int itsGnGeoUnicastCbfMaxTime = 100;

        public static int itsGnDefaultMaxCommunicationRange = 1000;
        public static int itsGnMaxSduSize = 1398;
        public static int itsGnMaxGeoNetworkingHeaderSize = 88;

        /// <summary>
        /// In InitialTrafficClass only the low 2 bits of reliability and latency are used, so each
        /// default of 10 contributes 2. Relevance is shifted by 4 with no mask.
        /// </summary>
        public static byte itsGnTrafficClassRelevance = 3;
        public static byte itsGnTrafficClassReliability = 10;
        public static byte itsGnTrafficClassLatency = 10;

        public static GAreaLineForwarding itsGnGeoAreaLineForwarding
            = GAreaLineForwarding.ENABLED;
    }



    

	/// <summary>
	/// GeoNetworking Packet
	/// </summary>
    public class GNPacketPool
    {
        /// <summary>
        /// Five prebuilt location-service requests. Each of them sets soughtAddr and leaves
        /// destLPV, areaInfo and payload at their defaults.
        /// </summary>
        public static GNPacket lsReq1;
        public static GNPacket lsReq2;
        public static GNPacket lsReq3;
        public static GNPacket lsReq4;
        public static GNPacket lsReq5;

        /// <summary>
        /// Five prebuilt location-service replies. Each of them sets destLPV's address and position
        /// and leaves soughtAddr, areaInfo and payload at their defaults.
        /// </summary>
        public static GNPacket lsRep1;
        public static GNPacket lsRep2;
        public static GNPacket lsRep3;
        public static GNPacket lsRep4;
        public static GNPacket lsRep5;

        /// <summary>
        /// Reading GNAddressPool, PositionDataPool and GNPacket.InitialTrafficClass here runs their
        /// static setup first. The address and position structs are copied by value, so changing
        /// those pools afterwards leaves these packets unchanged.
        /// </summary>
        static GNPacketPool()
        {
            lsReq1 = new GNPacket();
            lsReq2 = new GNPacket();
            lsReq3 = new GNPacket();
            lsReq4 = new GNPacket();
            lsReq5 = new GNPacket();

            lsRep1 = new GNPacket();
            lsRep2 = new GNPacket();
            lsRep3 = new GNPacket();
            lsRep4 = new GNPacket();
            lsRep5 = new GNPacket();


            // All ten packets get version 0, so none of them isNull. At the default MIB settings,
            // every trafficClass here is 58.
            lsReq1.comHeader.version = 0;       //协议版本
            lsReq1.comHeader.embPType = EmbeddedPacketType.ANY;     //嵌入的包类型：0-ANY；1-BTP-A ；2-BTP-B;3-IPv6。
            lsReq1.comHeader.hdType = HeaderType.LS_REQUEST;        //报头类型
            lsReq1.comHeader.stationType = GNStationType.VEHICLE; //车辆类型
            lsReq1.comHeader.payloadlength = 0;     //负载长度
            lsReq1.comHeader.trafficClass = GNPacket.InitialTrafficClass;     // （第6-7位）优先级
            lsReq1.comHeader.hopLimit = 2;          //跳数限制（最大跳数）
            // The sender and source addresses are set separately and differ in some entries:
            // lsReq2, for instance, has sender a3 and source a2. ToString prints both.
            lsReq1.comHeader.senderLPV.gnAddr = GNAddressPool.a3;         //GNAddress类型    sender的基于网络的GeoNetworkingAddress
            lsReq1.comHeader.senderLPV.posData = PositionDataPool.mpd1;    //MinimumPositionData类型   sender的最小的位置数据：纬度、经度
            lsReq1.comHeader.senderLPV.addData = PositionDataPool.apd1;    //AdditionalPositionData类型    sender的附加位置信息：速度、加速度、航迹、高度等
            // Sequence numbers repeat across entries; lsReq1 and lsReq3 both use 1, and they are
            // told apart by source, sender and sought address.
            lsReq1.seqNumber = 1;       //单跳传输中此字段消息种类区分；多跳传输中此字段用于区分重复报头
            lsReq1.lifeTime = 1000;     //有效时间，若为0则报废
            lsReq1.soughtAddr = GNAddressPool.a4;       //查找车辆的基于网络的GeoNetworkingAddress
            lsReq1.sourceLPV.gnAddr = GNAddressPool.a3;       //【源Long位置点类型】GNAddress类型  源车辆的基于网络的GeoNetworkingAddress
            lsReq1.sourceLPV.posData = PositionDataPool.mpd1; //【源Long位置点类型】MinimumPositionData类型 源车辆的最小的位置数据：纬度、经度
            lsReq1.sourceLPV.addData = PositionDataPool.apd1; //【源Long位置点类型】AdditionalPositionData类型源车辆的附加位置信息：速度、加速度、航迹、高度等

            lsReq2.comHeader.version = 0;       //协议版本
            lsReq2.comHeader.embPType = EmbeddedPacketType.ANY;     //嵌入的包类型：0-ANY；1-BTP-A ；2-BTP-B;3-IPv6。
            lsReq2.comHeader.hdType = HeaderType.LS_REQUEST;        //报头类型
            lsReq2.comHeader.stationType = GNStationType.VEHICLE; //车辆类型
            lsReq2.comHeader.payloadlength = 0;     //负载长度
            lsReq2.comHeader.trafficClass = GNPacket.InitialTrafficClass;     // （第6-7位）优先级
            lsReq2.comHeader.hopLimit = 3;          //跳数限制（最大跳数）
            lsReq2.comHeader.senderLPV.gnAddr = GNAddressPool.a3;         //GNAddress类型    sender的基于网络的GeoNetworkingAddress
            lsReq2.comHeader.senderLPV.posData = PositionDataPool.mpd2;    //MinimumPositionData类型   sender的最小的位置数据：纬度、经度
            lsReq2.comHeader.senderLPV.addData = PositionDataPool.apd2;    //AdditionalPositionData类型    sender的附加位置信息：速度、加速度、航迹、高度等
            lsReq2.seqNumber = 2;       //单跳传输中此字段消息种类区分；多跳传输中此字段用于区分重复报头
            lsReq2.lifeTime = 1000;     //有效时间，若为0则报废
            lsReq2.soughtAddr = GNAddressPool.a1;       //查找车辆的基于网络的GeoNetworkingAddress
            lsReq2.sourceLPV.gnAddr = GNAddressPool.a2;       //【源Long位置点类型】GNAddress类型  源车辆的基于网络的GeoNetworkingAddress
            lsReq2.sourceLPV.posData = PositionDataPool.mpd2; //【源Long位置点类型】MinimumPositionData类型 源车辆的最小的位置数据：纬度、经度
            lsReq2.sourceLPV.addData = PositionDataPool.apd2; //【源Long位置点类型】AdditionalPositionData类型源车辆的附加位置信息：速度、加速度、航迹、高度等
            
            lsReq3.comHeader.version = 0;       //协议版本
            lsReq3.comHeader.embPType = EmbeddedPacketType.ANY;     //嵌入的包类型：0-ANY；1-BTP-A ；2-BTP-B;3-IPv6。
            lsReq3.comHeader.hdType = HeaderType.LS_REQUEST;        //报头类型
            lsReq3.comHeader.stationType = GNStationType.VEHICLE; //车辆类型
            lsReq3.comHeader.payloadlength = 0;     //负载长度
            lsReq3.comHeader.trafficClass = GNPacket.InitialTrafficClass;     // （第6-7位）优先级
            lsReq3.comHeader.hopLimit = 5;          //跳数限制（最大跳数）
            lsReq3.comHeader.senderLPV.gnAddr = GNAddressPool.a2;         //GNAddress类型    sender的基于网络的GeoNetworkingAddress
            lsReq3.comHeader.senderLPV.posData = PositionDataPool.mpd3;    //MinimumPositionData类型   sender的最小的位置数据：纬度、经度
            lsReq3.comHeader.senderLPV.addData = PositionDataPool.apd3;    //AdditionalPositionData类型    sender的附加位置信息：速度、加速度、航迹、高度等
            lsReq3.seqNumber = 1;       //单跳传输中此字段消息种类区分；多跳传输中此字段用于区分重复报头
            lsReq3.lifeTime = 1000;     //有效时间，若为0则报废
            lsReq3.soughtAddr = GNAddressPool.a3;       //查找车辆的基于网络的GeoNetworkingAddress
            lsReq3.sourceLPV.gnAddr = GNAddressPool.a2;       //【源Long位置点类型】GNAddress类型  源车辆的基于网络的GeoNetworkingAddress
            lsReq3.sourceLPV.posData = PositionDataPool.mpd3; //【源Long位置点类型】MinimumPositionData类型 源车辆的最小的位置数据：纬度、经度
            lsReq3.sourceLPV.addData = PositionDataPool.apd3; //【源Long位置点类型】AdditionalPositionData类型源车辆的附加位置信息：速度、加速度、航迹、高度等
            
            lsReq4.comHeader.version = 0;       //协议版本
            lsReq4.comHeader.embPType = EmbeddedPacketType.ANY;     //嵌入的包类型：0-ANY；1-BTP-A ；2-BTP-B;3-IPv6。
            lsReq4.comHeader.hdType = HeaderType.LS_REQUEST;        //报头类型
            lsReq4.comHeader.stationType = GNStationType.VEHICLE; //车辆类型
            lsReq4.comHeader.payloadlength = 0;     //负载长度
            lsReq4.comHeader.trafficClass = GNPacket.InitialTrafficClass;     // （第6-7位）优先级
            lsReq4.comHeader.hopLimit = 1;          //跳数限制（最大跳数）
            lsReq4.comHeader.senderLPV.gnAddr = GNAddressPool.a3;         //GNAddress类型    sender的基于网络的GeoNetworkingAddress
            lsReq4.comHeader.senderLPV.posData = PositionDataPool.mpd3;    //MinimumPositionData类型   sender的最小的位置数据：纬度、经度
            lsReq4.comHeader.senderLPV.addData = PositionDataPool.apd3;    //AdditionalPositionData类型    sender的附加位置信息：速度、加速度、航迹、高度等
            lsReq4.seqNumber = 3;       //单跳传输中此字段消息种类区分；多跳传输中此字段用于区分重复报头
            lsReq4.lifeTime = 1000;     //有效时间，若为0则报废
            lsReq4.soughtAddr = GNAddressPool.a4;       //查找车辆的基于网络的GeoNetworkingAddress
            lsReq4.sourceLPV.gnAddr = GNAddressPool.a2;       //【源Long位置点类型】GNAddress类型  源车辆的基于网络的GeoNetworkingAddress
            lsReq4.sourceLPV.posData = PositionDataPool.mpd3; //【源Long位置点类型】MinimumPositionData类型 源车辆的最小的位置数据：纬度、经度
            lsReq4.sourceLPV.addData = PositionDataPool.apd3; //【源Long位置点类型】AdditionalPositionData类型源车辆的附加位置信息：速度、加速度、航迹、高度等
            
            lsReq5.comHeader.version = 0;       //协议版本
            lsReq5.comHeader.embPType = EmbeddedPacketType.ANY;     //嵌入的包类型：0-ANY；1-BTP-A ；2-BTP-B;3-IPv6。
            lsReq5.comHeader.hdType = HeaderType.LS_REQUEST;        //报头类型
            lsReq5.comHeader.stationType = GNStationType.VEHICLE; //车辆类型
            lsReq5.comHeader.payloadlength = 0;     //负载长度
            lsReq5.comHeader.trafficClass = GNPacket.InitialTrafficClass;     // （第6-7位）优先级
            lsReq5.comHeader.hopLimit = 1;          //跳数限制（最大跳数）
            lsReq5.comHeader.senderLPV.gnAddr = GNAddressPool.a3;         //GNAddress类型    sender的基于网络的GeoNetworkingAddress
            lsReq5.comHeader.senderLPV.posData = PositionDataPool.mpd3;    //MinimumPositionData类型   sender的最小的位置数据：纬度、经度
            lsReq5.comHeader.senderLPV.addData = PositionDataPool.apd3;    //AdditionalPositionData类型    sender的附加位置信息：速度、加速度、航迹、高度等
            lsReq5.seqNumber = 4;       //单跳传输中此字段消息种类区分；多跳传输中此字段用于区分重复报头
            lsReq5.lifeTime = 1000;     //有效时间，若为0则报废
            lsReq5.soughtAddr = GNAddressPool.a1;       //查找车辆的基于网络的GeoNetworkingAddress
            lsReq5.sourceLPV.gnAddr = GNAddressPool.a2;       //【源Long位置点类型】GNAddress类型  源车辆的基于网络的GeoNetworkingAddress
            lsReq5.sourceLPV.posData = PositionDataPool.mpd3; //【源Long位置点类型】MinimumPositionData类型 源车辆的最小的位置数据：纬度、经度
            lsReq5.sourceLPV.addData = PositionDataPool.apd3; //【源Long位置点类型】AdditionalPositionData类型源车辆的附加位置信息：速度、加速度、航迹、高度等
            
            lsRep1.comHeader.version = 0;       //协议版本
            lsRep1.comHeader.embPType = EmbeddedPacketType.ANY;     //嵌入的包类型：0-ANY；1-BTP-A ；2-BTP-B;3-IPv6。
            lsRep1.comHeader.hdType = HeaderType.LS_REPLY;        //报头类型
            lsRep1.comHeader.stationType = GNStationType.VEHICLE; //车辆类型
            lsRep1.comHeader.payloadlength = 0;     //负载长度
            lsRep1.comHeader.trafficClass = GNPacket.InitialTrafficClass;     // （第6-7位）优先级
            lsRep1.comHeader.hopLimit = 5;          //跳数限制（最大跳数）
            lsRep1.comHeader.senderLPV.gnAddr = GNAddressPool.a3;         //GNAddress类型    sender的基于网络的GeoNetworkingAddress
            lsRep1.comHeader.senderLPV.posData = PositionDataPool.mpd1;    //MinimumPositionData类型   sender的最小的位置数据：纬度、经度
            lsRep1.comHeader.senderLPV.addData = PositionDataPool.apd1;    //AdditionalPositionData类型    sender的附加位置信息：速度、加速度、航迹、高度等
            lsRep1.seqNumber = 2;       //单跳传输中此字段消息种类区分；多跳传输中此字段用于区分重复报头
            lsRep1.lifeTime = 1000;     //有效时间，若为0则报废
            lsRep1.sourceLPV.gnAddr = GNAddressPool.a3;       //【源Long位置点类型】GNAddress类型  源车辆的基于网络的GeoNetworkingAddress
            lsRep1.sourceLPV.posData = PositionDataPool.mpd1; //【源Long位置点类型】MinimumPositionData类型 源车辆的最小的位置数据：纬度、经度
            lsRep1.sourceLPV.addData = PositionDataPool.apd1; //【源Long位置点类型】AdditionalPositionData类型源车辆的附加位置信息：速度、加速度、航迹、高度等
            // Only the address and minimum position of the destination are set, and these are the
            // only pool packets whose destLPV is not zero. lsRep1 prints
            // "LS_REPLY-000000000003-000000000003-000000000004".
            lsRep1.destLPV.gnAddr = GNAddressPool.a4; //GNAddress类型
            lsRep1.destLPV.posData = PositionDataPool.mpd1;    //MinimumPositionData类型

            lsRep2.comHeader.version = 0;       //协议版本
            lsRep2.comHeader.embPType = EmbeddedPacketType.ANY;     //嵌入的包类型：0-ANY；1-BTP-A ；2-BTP-B;3-IPv6。
            lsRep2.comHeader.hdType = HeaderType.LS_REPLY;        //报头类型
            lsRep2.comHeader.stationType = GNStationType.VEHICLE; //车辆类型
            lsRep2.comHeader.payloadlength = 0;     //负载长度
            lsRep2.comHeader.trafficClass = GNPacket.InitialTrafficClass;     // （第6-7位）优先级
            lsRep2.comHeader.hopLimit = 2;          //跳数限制（最大跳数）
            lsRep2.comHeader.senderLPV.gnAddr = GNAddressPool.a3;         //GNAddress类型    sender的基于网络的GeoNetworkingAddress
            lsRep2.comHeader.senderLPV.posData = PositionDataPool.mpd2;    //MinimumPositionData类型   sender的最小的位置数据：纬度、经度
            lsRep2.comHeader.senderLPV.addData = PositionDataPool.apd2;    //AdditionalPositionData类型    sender的附加位置信息：速度、加速度、航迹、高度等
            lsRep2.seqNumber = 1;       //单跳传输中此字段消息种类区分；多跳传输中此字段用于区分重复报头
            lsRep2.lifeTime = 1000;     //有效时间，若为0则报废
            lsRep2.sourceLPV.gnAddr = GNAddressPool.a2;       //【源Long位置点类型】GNAddress类型  源车辆的基于网络的GeoNetworkingAddress
            lsRep2.sourceLPV.posData = PositionDataPool.mpd1; //【源Long位置点类型】MinimumPositionData类型 源车辆的最小的位置数据：纬度、经度
            lsRep2.sourceLPV.addData = PositionDataPool.apd1; //【源Long位置点类型】AdditionalPositionData类型源车辆的附加位置信息：速度、加速度、航迹、高度等
            lsRep2.destLPV.gnAddr = GNAddressPool.a1; //GNAddress类型
            lsRep2.destLPV.posData = PositionDataPool.mpd1;    //MinimumPositionData类型

            lsRep3.comHeader.version = 0;       //协议版本
            lsRep3.comHeader.embPType = EmbeddedPacketType.ANY;     //嵌入的包类型：0-ANY；1-BTP-A ；2-BTP-B;3-IPv6。
            lsRep3.comHeader.hdType = HeaderType.LS_REPLY;        //报头类型
            lsRep3.comHeader.stationType = GNStationType.VEHICLE; //车辆类型
            lsRep3.comHeader.payloadlength = 0;     //负载长度
            lsRep3.comHeader.trafficClass = GNPacket.InitialTrafficClass;     // （第6-7位）优先级
            lsRep3.comHeader.hopLimit = 2;          //跳数限制（最大跳数）
            lsRep3.comHeader.senderLPV.gnAddr = GNAddressPool.a2;         //GNAddress类型    sender的基于网络的GeoNetworkingAddress
            lsRep3.comHeader.senderLPV.posData = PositionDataPool.mpd1;    //MinimumPositionData类型   sender的最小的位置数据：纬度、经度
            lsRep3.comHeader.senderLPV.addData = PositionDataPool.apd1;    //AdditionalPositionData类型    sender的附加位置信息：速度、加速度、航迹、高度等
            lsRep3.seqNumber = 1;       //单跳传输中此字段消息种类区分；多跳传输中此字段用于区分重复报头
            lsRep3.lifeTime = 1000;     //有效时间，若为0则报废
            lsRep3.sourceLPV.gnAddr = GNAddressPool.a2;       //【源Long位置点类型】GNAddress类型  源车辆的基于网络的GeoNetworkingAddress
            lsRep3.sourceLPV.posData = PositionDataPool.mpd1; //【源Long位置点类型】MinimumPositionData类型 源车辆的最小的位置数据：纬度、经度
            lsRep3.sourceLPV.addData = PositionDataPool.apd1; //【源Long位置点类型】AdditionalPositionData类型源车辆的附加位置信息：速度、加速度、航迹、高度等
            lsRep3.destLPV.gnAddr = GNAddressPool.a3; //GNAddress类型
            lsRep3.destLPV.posData = PositionDataPool.mpd1;    //MinimumPositionData类型
            
            lsRep4.comHeader.version = 0;       //协议版本
            lsRep4.comHeader.embPType = EmbeddedPacketType.ANY;     //嵌入的包类型：0-ANY；1-BTP-A ；2-BTP-B;3-IPv6。
            lsRep4.comHeader.hdType = HeaderType.LS_REPLY;        //报头类型
            lsRep4.comHeader.stationType = GNStationType.VEHICLE; //车辆类型
            lsRep4.comHeader.payloadlength = 0;     //负载长度
            lsRep4.comHeader.trafficClass = GNPacket.InitialTrafficClass;     // （第6-7位）优先级
            lsRep4.comHeader.hopLimit = 1;          //跳数限制（最大跳数）
            lsRep4.comHeader.senderLPV.gnAddr = GNAddressPool.a3;         //GNAddress类型    sender的基于网络的GeoNetworkingAddress
            lsRep4.comHeader.senderLPV.posData = PositionDataPool.mpd1;    //MinimumPositionData类型   sender的最小的位置数据：纬度、经度
            lsRep4.comHeader.senderLPV.addData = PositionDataPool.apd1;    //AdditionalPositionData类型    sender的附加位置信息：速度、加速度、航迹、高度等
            lsRep4.seqNumber = 1;       //单跳传输中此字段消息种类区分；多跳传输中此字段用于区分重复报头
            lsRep4.lifeTime = 1000;     //有效时间，若为0则报废
            lsRep4.sourceLPV.gnAddr = GNAddressPool.a2;       //【源Long位置点类型】GNAddress类型  源车辆的基于网络的GeoNetworkingAddress
            lsRep4.sourceLPV.posData = PositionDataPool.mpd1; //【源Long位置点类型】MinimumPositionData类型 源车辆的最小的位置数据：纬度、经度
            lsRep4.sourceLPV.addData = PositionDataPool.apd1; //【源Long位置点类型】AdditionalPositionData类型源车辆的附加位置信息：速度、加速度、航迹、高度等
            lsRep4.destLPV.gnAddr = GNAddressPool.a4; //GNAddress类型
            lsRep4.destLPV.posData = PositionDataPool.mpd1;    //MinimumPositionData类型
            
            lsRep5.comHeader.version = 0;       //协议版本
            lsRep5.comHeader.embPType = EmbeddedPacketType.ANY;     //嵌入的包类型：0-ANY；1-BTP-A ；2-BTP-B;3-IPv6。
            lsRep5.comHeader.hdType = HeaderType.LS_REPLY;        //报头类型
            lsRep5.comHeader.stationType = GNStationType.VEHICLE; //车辆类型
            lsRep5.comHeader.payloadlength = 0;     //负载长度
            lsRep5.comHeader.trafficClass = GNPacket.InitialTrafficClass;     // （第6-7位）优先级
            lsRep5.comHeader.hopLimit = 1;          //跳数限制（最大跳数）
            lsRep5.comHeader.senderLPV.gnAddr = GNAddressPool.a3;         //GNAddress类型    sender的基于网络的GeoNetworkingAddress
            lsRep5.comHeader.senderLPV.posData = PositionDataPool.mpd1;    //MinimumPositionData类型   sender的最小的位置数据：纬度、经度
            lsRep5.comHeader.senderLPV.addData = PositionDataPool.apd1;    //AdditionalPositionData类型    sender的附加位置信息：速度、加速度、航迹、高度等
            lsRep5.seqNumber = 1;       //单跳传输中此字段消息种类区分；多跳传输中此字段用于区分重复报头
            lsRep5.lifeTime = 1000;     //有效时间，若为0则报废
            lsRep5.sourceLPV.gnAddr = GNAddressPool.a3;       //【源Long位置点类型】GNAddress类型  源车辆的基于网络的GeoNetworkingAddress
            lsRep5.sourceLPV.posData = PositionDataPool.mpd1; //【源Long位置点类型】MinimumPositionData类型 源车辆的最小的位置数据：纬度、经度
            lsRep5.sourceLPV.addData = PositionDataPool.apd1; //【源Long位置点类型】AdditionalPositionData类型源车辆的附加位置信息：速度、加速度、航迹、高度等
            lsRep5.destLPV.gnAddr = GNAddressPool.a4; //GNAddress类型
            lsRep5.destLPV.posData = PositionDataPool.mpd1;    //MinimumPositionData类型
        }
    }

    

    /// <summary>
    /// Four pairs of minimum and additional position data. Their fields are filled in by the static
    /// constructor below.
    /// </summary>
    public class PositionDataPool
    {
        public static MinPositionData mpd1;
        public static AddPositionData apd1;

        public static MinPositionData mpd2;
        public static AddPositionData apd2;

        public static MinPositionData mpd3;
        public static AddPositionData apd3;

        public static MinPositionData mpd4;
        public static AddPositionData apd4;

        /// <summary>
        /// Static struct fields are variables, so each assignment writes into the stored value
        /// directly. mpd1's three zeros match its default state.
        /// </summary>
        static PositionDataPool()
        {
            mpd1.timestamp = 0;
            mpd1.lattitude = 0;
            mpd1.longitude = 0;

            mpd2.timestamp = 1;
            mpd2.lattitude = 2;
            mpd2.longitude = 5;

            // This value is larger than int.MaxValue, so the (int) cast in
            // MinPositionData.GetHashCode wraps it to a negative number.
            mpd3.timestamp = 0x80000001;
            mpd3.lattitude = 3;
            mpd3.longitude = 1;

            mpd4.timestamp = 5;
            mpd4.lattitude = 7;
            mpd4.longitude = 3;

            // apd1 differs from the others only in heading, which is 0 here and 1 in the rest.
            // apd2, apd3 and apd4 are equal field by field, so Equals returns true between any two
            // of them.
            apd1.altitude = 0;
            apd1.altAccuracy = 1;
            apd1.posAccuracy = 1;
            apd1.heading = 0;
            apd1.headingAccuracy = 1;
            apd1.speed = 1;
            apd1.speedAccuracy = 1;
            apd1.tstAccuracy = 1;

            apd2.altitude = 0;
            apd2.altAccuracy = 1;
            apd2.posAccuracy = 1;
            apd2.heading = 1;
            apd2.headingAccuracy = 1;
            apd2.speed = 1;
            apd2.speedAccuracy = 1;
            apd2.tstAccuracy = 1;

            apd3.altitude = 0;
            apd3.altAccuracy = 1;
            apd3.posAccuracy = 1;
            apd3.heading = 1;
            apd3.headingAccuracy = 1;
            apd3.speed = 1;
            apd3.speedAccuracy = 1;
            apd3.tstAccuracy = 1;

            apd4.altitude = 0;
            apd4.altAccuracy = 1;
            apd4.posAccuracy = 1;
            apd4.heading = 1;
            apd4.headingAccuracy = 1;
            apd4.speed = 1;
            apd4.speedAccuracy = 1;
            apd4.tstAccuracy = 1;
        }
    }


	/// <summary>
	/// used for control in simulation
	/// </summary>
	public struct SentPacket
    {
        /// <summary>
        /// Pairs a packet with a link-layer address. The packet struct is held by value, and only
        /// its payload string is shared with the source.
        /// </summary>
        public GNPacket packet;
        public LLAddress laddr;

        /// <summary>
        /// Both arguments arrive as copies, so changing p or addr after construction does not
        /// affect this instance.
        /// </summary>
        public SentPacket(GNPacket p, LLAddress addr)
        {
            this.packet = p;
            this.laddr = addr;
        }

        public override int GetHashCode()
        {
            // Adds the packet hash and the address hash, wrapping on overflow.
            return this.packet.GetHashCode() + this.laddr.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SentPacket))
                return false;

            SentPacket sp = (SentPacket)obj;

            // The packet and the address must both match; the packet comparison covers every
            // packet field, including the payload.
            return this.packet.Equals(sp.packet) && this.laddr.Equals(sp.laddr);
        }
        public void Assign(SentPacket r)
        {
            // Copies the packet and the address in place through their own Assign methods.
            this.packet.Assign(r.packet);
            this.laddr.Assign(r.laddr);
        }
        /// <summary>
        /// Prints the packet text, a dash, then the 12 hex digits of the link-layer address. For
        /// example, lsRep1 sent to address hAddr 0, lAddr 2 gives
        /// "LS_REPLY-000000000003-000000000003-000000000004-000000000002".
        /// </summary>
        public override string ToString()
        {
            return this.packet.ToString() + '-' + this.laddr.ToString();
        }
    }


}
